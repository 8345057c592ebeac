/*
 * Drives DataService end to end through temporary CSV files. xUnit creates a new instance for each
 * test, so the service and the lists of captured messages and update types start empty. Load
 * writes the lines, hands the file to SetInputFile, deletes it, and then reads the wells back
 * through GetWellData. Each test then changes one setting and checks the recomputed values and the
 * last update type raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Utility;
using Xunit;

namespace AutoCorrelatorGUI.Tests
{
    public class DataServiceTests
    {
        private readonly DataService _Service = new DataService();
        private readonly List<string> _Messages = new List<string>();
        private readonly List<UpdateTypes> _Updates = new List<UpdateTypes>();

        public DataServiceTests()
        {
            _Service.StatusMessage += _Messages.Add;
            _Service.WellDataUpdated += _Updates.Add;
        }

        private IList<Well> Load(bool autoCorrelate, params string[] lines)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            File.WriteAllLines(file, lines);
            _Service.SetInputFile(file, autoCorrelate);
            // The file is deleted right after SetInputFile, so the service must read it during
            // that call.
            File.Delete(file);

            IList<Well> wells = null;
            // wells stays null unless GetWellData calls back before returning.
            _Service.GetWellData(w => wells = w);
            return wells;
        }

        /// <summary>
        /// Rounding to nine decimals lets floating-point noise compare equal to the exact expected
        /// values.
        /// </summary>
        private static double[] Y(IEnumerable<OxyPlot.DataPoint> points) => points.Select(p => Math.Round(p.Y, 9)).ToArray();

        [Fact]
        public void InputFileLoadsEachWellAndReportsBadLinesByNumber()
        {
            var wells = Load(true, "W1,1,2,3", "", ",4,5", "W2,1,x,3", "W3,1,,3", "W4, 2.5 ,1e1");

            Assert.Equal(new[] { "W1", "W4" }, wells.Select(w => w.Title));
            Assert.Equal(new[] { 2.5, 10 }, Y(wells[1].Input.Data));
            Assert.Equal(UpdateTypes.Full, _Updates.Last());
            var message = Assert.Single(_Messages);
            Assert.Contains("Line 3:", message);
            Assert.Contains("Line 4:", message);
            Assert.Contains("Line 5:", message);
            Assert.DoesNotContain("Line 6:", message);

            // A missing file is reported with its name.
            _Service.SetInputFile(Path.Combine(Path.GetTempPath(), "missing-input.csv"), true);
            Assert.Contains("missing-input.csv", _Messages.Last());
        }

        [Fact]
        public void OutputIsTheAutocorrelationAtEveryLag()
        {
            var well = Load(true, "W,1,2,3,4").Single();

            // Deviations -1.5 -0.5 0.5 1.5, their squares sum to 5
            Assert.Equal(new[] { -3.0, -2, -1, 0, 1, 2, 3 }, well.Output.Data.Select(p => p.X));
            // Lag 1 traced: (-1.5·-0.5 + -0.5·0.5 + 0.5·1.5)/5 = 1.25/5 = 0.25. Lag 3 gives
            // -1.5·1.5/5 = -0.45.
            Assert.Equal(new[] { -0.45, -0.3, 0.25, 1, 0.25, -0.3, -0.45 }, Y(well.Output.Data));
            // DataStore is keyed by lag, so [-1] reads the value at lag -1, not a position.
            Assert.Equal(0.25, well.Output.DataStore[-1], 9);

            _Service.SetNormalization(NormalizationTypes.VarianceFunction);
            // Each value becomes 1 minus the autocorrelation, for example 1 - 0.25 = 0.75 and 1 -
            // (-0.45) = 1.45.
            Assert.Equal(new[] { 1.45, 1.3, 0.75, 0, 0.75, 1.3, 1.45 }, Y(well.Output.Data));
            Assert.Equal(UpdateTypes.Output, _Updates.Last());
        }

        [Fact]
        public void WithoutAutocorrelationTheOutputIsTheSeriesOrItsDifferences()
        {
            var well = Load(false, "W,1,4,9,16").Single();
            Assert.Equal(new[] { 1.0, 4, 9, 16 }, Y(well.Output.Data));

            _Service.SetCalcDerivative(true);
            Assert.Equal(UpdateTypes.Full, _Updates.Last());
            // Differences 4-1, 9-4 and 16-9. X restarts at 0, Input still has 4 stats values, and
            // the output mean is (3+5+7)/3 = 5.
            Assert.Equal(new[] { 3.0, 5, 7 }, Y(well.Output.Data));
            Assert.Equal(new[] { 0.0, 1, 2 }, well.Output.Data.Select(p => p.X));
            Assert.Equal(4, well.Input.Stats.Count);
            Assert.Equal(5, well.Output.Stats.Mean, 9);
        }

        [Fact]
        public void TransformsGiveThePowerOfEachFrequency()
        {
            // Four cycles in 16 samples: all the power is at bin 4
            var values = Enumerable.Range(0, 16).Select(i => Math.Cos(2 * Math.PI * 4 * i / 16).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            var well = Load(false, "W," + string.Join(",", values)).Single();
            _Service.SetIntervalTime(2);
            Assert.Equal(UpdateTypes.Full, _Updates.Last());

            var power = well.Transform.PowerData;
            // 16 samples give bins 0 to 8, which is 16/2 + 1 = 9 bins.
            Assert.Equal(9, power.Count);
            // The interval of 2 is read as 0.002 s, so bin 4 of 16 samples lies at 4/(16·0.002) =
            // 125 Hz.
            Assert.Equal(4 / (16 * 0.002), power[4].X, 9);
            // The DFT of this cosine has magnitude 8 at bin 4; 8² divided by 16 samples is 4.
            Assert.Equal(64 / 16.0, power[4].Y, 3);
            Assert.True(power.Where((p, k) => k != 4).All(p => p.Y < 1e-6));
            // FourierData holds the same power in decibels.
            Assert.Equal(10 * Math.Log10(power[4].Y), well.Transform.FourierData[4].Y, 9);
        }

        [Fact]
        public void WaveletCoefficientsFollowTheMotherWavelet()
        {
            var well = Load(false, "W,1,2,3,4,5,6,7,8").Single();
            Assert.Equal(8, well.Transform.WaveletData.Count);
            // 1+…+8 = 36, and scaling by 1/√8 gives the first Haar coefficient.
            Assert.Equal(36 / Math.Sqrt(8), well.Transform.WaveletData[0].Y, 4);

            var haar = Y(well.Transform.WaveletData);
            _Service.SetMotherWavelet(MotherWaveletTypes.Db4);
            Assert.NotEqual(haar, Y(well.Transform.WaveletData));
            // With Db4 the same 8 samples are expected to give 16 coefficients.
            Assert.Equal(16, well.Transform.WaveletData.Count);
            Assert.Equal(UpdateTypes.Output, _Updates.Last());
        }

        [Fact]
        public void PeaksAndTroughsAfterTheMaximumWithTheirFrequencies()
        {
            var well = Load(false, "W,5,2,-1,2,3,1,-2,1,2").Single();
            _Service.SetIntervalTime(2);

            var analysis = well.Analysis;
            Assert.Equal(8, analysis.ZeroCrossings);
            Assert.Equal(5, analysis.Peak0Val);
            // A frequency is 1/(2·index·0.002 s). The trough at index 2 gives 1/0.008 = 125 Hz,
            // the peak at index 4 gives 62.5 Hz, and the trough at index 6 gives 1000/24 Hz.
            Assert.Equal(new[] { -1.0, 125 }, new[] { analysis.Trough1Val, analysis.Trough1Hz });
            Assert.Equal(new[] { 3.0, 62.5 }, new[] { analysis.Peak1Val, analysis.Peak1Hz });
            Assert.Equal(-2, analysis.Trough2Val);
            Assert.Equal(1000 / 24.0, analysis.Trough2Hz, 9);
            // No peak follows, so Peak2Val stays 0.
            Assert.Equal(0, analysis.Peak2Val);

            // Flat peaks are no turning points, so troughs follow troughs: the first four are kept
            well = Load(false, "W,9,0,5,5,1,5,5,2,5,5,3,5,5,4,5,5,6,7").Single();
            Assert.Empty(_Messages);
            Assert.Equal(new[] { 0.0, 1, 2, 3 }, new[] { well.Analysis.Trough1Val, well.Analysis.Trough2Val, well.Analysis.Trough3Val, well.Analysis.Trough4Val });
        }

        [Fact]
        public void WellsAreComparedWithTheChosenWellElseTheFirst()
        {
            var wells = Load(false, "A,1,2,3,4", "B,2,3,4,5", "C,4,3,2,1");
            // By default each well is compared with the first. B is A plus 1, so the correlation
            // is 1, the RMS difference is 1 and the area is 4·1.
            Assert.Equal(1, wells[1].Comparison.OutputCorrelation, 9);
            Assert.Equal(1, wells[1].Comparison.OutputRMSTotal, 9);
            Assert.Equal(4, wells[1].Comparison.OutputArea, 9);
            Assert.Equal(0, wells[0].Comparison.OutputMaxDiff);

            _Service.SetCompareWell("C");
            Assert.Equal(-1, wells[0].Comparison.OutputCorrelation, 9);
            // A minus C is -3, -1, 1, 3, so the largest difference is 3 and the RMS is √(20/4) =
            // √5.
            Assert.Equal(3, wells[0].Comparison.OutputMaxDiff, 9);
            Assert.Equal(Math.Sqrt(5), wells[0].Comparison.OutputRMSTotal, 9);
            // C compared with itself gives 0.
            Assert.Equal(0, wells[2].Comparison.FFTRMSTotal, 9);
            Assert.Equal(UpdateTypes.Output, _Updates.Last());
        }

        [Fact]
        public void ComparisonLeavesOutPowerOfMinusInfinityDecibels()
        {
            var wells = Load(true, "W-1,0.12,0.35,0.41,0.20,-0.05,-0.22,-0.18,0.04,0.15,0.30", "W-2,1,2,3,2,2,0,-1,-2,-1,0");
            // A zero-power bin gives -∞ dB, and the comparison must leave it out so that no NaN or
            // infinity appears.
            Assert.Equal(double.NegativeInfinity, wells[1].Transform.FourierData[0].Y);

            var comparison = wells[1].Comparison;
            var fft = new[] { comparison.FFTCorrelation, comparison.FFTRMSTotal, comparison.FFTArea, comparison.FFTMaxDiff };
            Assert.All(fft, value => Assert.False(double.IsNaN(value) || double.IsInfinity(value)));
            Assert.InRange(comparison.FFTCorrelation, -1, 1);
        }

        [Fact]
        public void StatisticsModeIsTheMostFrequentValue()
        {
            var well = Load(false, "W,3,1,2,2,9").Single();
            var stats = well.Input.Stats;
            // 2 occurs twice. The sorted values 1,2,2,3,9 give a median of 2, a mean of 17/5 and a
            // range of 9-1.
            Assert.Equal(2, stats.Mode);
            Assert.Equal(2, stats.Median);
            Assert.Equal(3.4, stats.Mean, 9);
            Assert.Equal(8, stats.Range);
        }

        [Fact]
        public void GridColumnsSortWellsByTheirValueAtTheColumn()
        {
            var wells = Load(true, "A,1,5,2,7", "B,3,1,4", "C,9,2,1,1,3").ToList();
            var comparer = new WellVMComparer { SortMemberPath = "Input.Data[1].Y", SortDirection = ListSortDirection.Ascending };
            wells.Sort(comparer.Compare);
            // Input Y at index 1 is 5 for A, 1 for B and 2 for C.
            Assert.Equal("BCA", string.Concat(wells.Select(w => w.Title)));

            comparer.SortMemberPath = "Output.DataStore[-2]";
            comparer.SortDirection = ListSortDirection.Descending;
            wells.Sort(comparer.Compare);
            Assert.Equal("ABC", string.Concat(wells.Select(w => w.Title)));

            // Only C has a lag of -4: the others sort before it
            comparer.SortMemberPath = "Output.DataStore[-4]";
            comparer.SortDirection = ListSortDirection.Ascending;
            wells.Sort(comparer.Compare);
            // A and B both read NaN and compare equal, and List.Sort is unstable, so only C's
            // position is checked.
            Assert.Equal("C", wells[2].Title);
        }
    }
}
