/*
 * Unit tests of self-contained rules: the regression fit and iso statistics, the input-file
 * reader's handling of blank cells, and the text form of a window's place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DataInterpolator.Model;
using DataInterpolator.Utility;
using DataInterpolator.ViewModel;
using Xunit;

namespace DataInterpolator.Tests
{
    public class ModelRuleTests
    {
        [Fact]
        public void RegressionLineFitsThePointsWithItsRSquared()
        {
            // Worked: y = 2x + 1 exactly, so r² is 1, the intercept 1 and the slope 2. For (1,1),
            // (2,3), (3,2), Sxy = 1, Sxx = 2 and Syy = 2, so the slope is 1/2 and r² = 1² / (2 ×
            // 2) = 0.25.
            IsoPlotsViewModel.LinearRegression(new[] { 1.0, 2, 3, 4 }, new[] { 3.0, 5, 7, 9 }, 0, 4, out var r2, out var intercept, out var slope);
            Assert.Equal(new[] { 1.0, 1, 2 }, new[] { r2, intercept, slope });

            IsoPlotsViewModel.LinearRegression(new[] { 1.0, 2, 3 }, new[] { 1.0, 3, 2 }, 0, 3, out r2, out intercept, out slope);
            Assert.Equal(0.25, r2, 1e-9);
            Assert.Equal(0.5, slope, 1e-9);
        }

        [Fact]
        public void StatisticsOfTheIsoValues()
        {
            var stats = new IsoPlotStatsVMO.InternalStats();
            // Worked: for 4, 1, 4, 3 the mean is 3; sorted as 1, 3, 4, 4 the median is 3.5 and the
            // mode 4; the squared deviations sum to 6, and 6 / (4 − 1) = 2, an n − 1 variance; the
            // range is 4 − 1 = 3.
            stats.Update(new List<double> { 4, 1, 4, 3 });
            Assert.Equal(3, stats.Mean);
            Assert.Equal(3.5, stats.Median);
            Assert.Equal(4, stats.Mode);
            Assert.Equal(2, stats.Variance);
            Assert.Equal(3, stats.Range);
            Assert.Equal(4, stats.Count);

            // An empty list resets the mean to 0 rather than throwing.
            stats.Update(new List<double>());
            Assert.Equal(0, stats.Mean);

            // Kurtosis needs four values, skewness three, variance two: below that they stay 0
            stats.Update(new List<double> { 1, 2, 6 });
            // Worked: 1, 2, 6 have mean 3 and squared deviations 4 + 1 + 9 = 14, and 14 / 2 = 7.
            Assert.Equal(new[] { 7.0, 0 }, new[] { stats.Variance, stats.Kurtosis });
            Assert.Equal(1.4579, stats.Skewness, 4);
            stats.Update(new List<double> { 5, 7 });
            Assert.Equal(new[] { 2.0, 0, 0 }, new[] { stats.Variance, stats.Skewness, stats.Kurtosis });
            stats.Update(new List<double> { 5 });
            Assert.Equal(new[] { 0.0, 0, 0 }, new[] { stats.StdDev, stats.StdError, stats.Kurtosis });
        }

        [Fact]
        public void InputFileReadsABlankOrUnreadableCellAsUnknown()
        {
            var file = Path.Combine(TestLogs.Folder, "input.txt");
            // Fixed-width cells of 10, 15 and 15 characters, with the header on the seventh line
            // followed by three blank lines.
            string Row(string time, string depth, string dt) => time.PadLeft(10) + depth.PadLeft(15) + dt.PadLeft(15);
            File.WriteAllLines(file, new[] { "", "", "", "", "", "", "TIME".PadRight(10) + "DEPTH".PadRight(15) + "DT1".PadRight(15), "", "", "",
                Row("100", "1000", "90"), Row("102", "1005", ""), Row("104", "1010", "n/a"), Row("106", "1015", "93") });
            var input = new InputFile(file);
            input.ParseFile();
            // Depths come back negated as RowData, and both the blank cell and "n/a" read as NaN.
            Assert.Equal(new[] { -1000.0, -1005, -1010, -1015 }, input.RowData);
            Assert.Equal(new[] { 90, double.NaN, double.NaN, 93 }, input.ColumnData[0]);
        }

        [Fact]
        public void WindowPlaceIsKeptAsText()
        {
            var converter = TypeDescriptor.GetConverter(typeof(WindowSizeSettings));
            // Goes through TypeDescriptor, so this checks whichever converter is registered for
            // WindowSizeSettings; 10.5 keeps its decimal point, and the text comes back unchanged.
            var size = (WindowSizeSettings)converter.ConvertFromInvariantString("10.5,20,800,600");
            Assert.Equal(new[] { 10.5, 20, 800, 600 }, new[] { size.Left, size.Top, size.Width, size.Height });
            Assert.Equal("10.5,20,800,600", converter.ConvertToInvariantString(size));
        }
    }
}
