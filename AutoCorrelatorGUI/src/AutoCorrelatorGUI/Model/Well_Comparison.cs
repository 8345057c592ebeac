/*
 * Measures how far one well's output, Fourier dB spectrum and wavelet coefficients lie from those
 * of the comparison well. Calc runs the same Compare on each of the three point lists and unpacks
 * its four results, in the order correlation, RMS, area and largest difference, into the matching
 * properties. Points are paired by equal X, and pairs where either value is NaN or infinite are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// How a well's output, Fourier data and wavelet data differ
    /// from those of the comparison well, over the points with equal X.
    /// </summary>
    public class Well_Comparison
    {
        public double OutputCorrelation { get; set; }
        public double OutputRMSTotal { get; set; }
        public double OutputArea { get; set; }
        public double OutputMaxDiff { get; set; }

        public double FFTCorrelation { get; set; }
        public double FFTRMSTotal { get; set; }
        public double FFTArea { get; set; }
        public double FFTMaxDiff { get; set; }

        public double WaveletCorrelation { get; set; }
        public double WaveletRMSTotal { get; set; }
        public double WaveletArea { get; set; }
        public double WaveletMaxDiff { get; set; }

        /// <summary>
        /// A well compared with itself gets 0 for RMS, area and largest difference, and a
        /// correlation of 1 unless its values have no spread.
        /// </summary>
        public void Calc(Well well, Well compareWell)
        {
            var values = Compare(well.Output.Data, compareWell.Output.Data);
            OutputCorrelation = values[0];
            OutputRMSTotal = values[1];
            OutputArea = values[2];
            OutputMaxDiff = values[3];

            values = Compare(well.Transform.FourierData, compareWell.Transform.FourierData);
            FFTCorrelation = values[0];
            FFTRMSTotal = values[1];
            FFTArea = values[2];
            FFTMaxDiff = values[3];

            values = Compare(well.Transform.WaveletData, compareWell.Transform.WaveletData);
            WaveletCorrelation = values[0];
            WaveletRMSTotal = values[1];
            WaveletArea = values[2];
            WaveletMaxDiff = values[3];
        }

        /// <summary>
        /// Returns the Pearson correlation, the root mean square of the differences,
        /// the sum of |difference| times the X step and the largest |difference|,
        /// over the points where both values are finite numbers.
        /// </summary>
        private static double[] Compare(IList<DataPoint> data, IList<DataPoint> compareData)
        {
            // When X repeats in the comparison data, the later point overwrites the earlier one,
            // so the last Y for that X is used.
            var compareByX = new Dictionary<double, double>();
            foreach (var point in compareData)
                compareByX[point.X] = point.Y;

            var matched = data.Where(p => compareByX.ContainsKey(p.X) && IsNumber(p.Y) && IsNumber(compareByX[p.X])).ToList();
            // With no usable pair, all four results are NaN rather than zero.
            if (matched.Count == 0)
                return new[] { double.NaN, double.NaN, double.NaN, double.NaN };

            var y = matched.Select(p => p.Y).ToList();
            var compareY = matched.Select(p => compareByX[p.X]).ToList();
            var diffs = y.Zip(compareY, (a, b) => Math.Abs(a - b)).ToList();
            // The X step comes from the first two matched points only, so evenly spaced X is
            // assumed. With a single point the step is 1. For example, lags -2..2 give a step of
            // 1, and Fourier bins at 0, 62.5 and 125 Hz give 62.5.
            double step = matched.Count > 1 ? matched[1].X - matched[0].X : 1;

            double meanY = y.Average(), meanCompare = compareY.Average();
            double covariance = y.Zip(compareY, (a, b) => (a - meanY) * (b - meanCompare)).Sum();
            // If either series has no spread, the denominator is zero and the correlation is not a
            // finite number.
            double correlation = covariance / Math.Sqrt(y.Sum(a => (a - meanY) * (a - meanY)) * compareY.Sum(b => (b - meanCompare) * (b - meanCompare)));

            // Worked example: y = 1, 3, 5 against 2, 3, 7 at X 0, 1, 2 gives differences 1, 0, 2,
            // so RMS = sqrt(5/3) ≈ 1.29, area = 3 × 1 = 3 and the largest difference is 2.
            return new[] { correlation, Math.Sqrt(diffs.Average(d => d * d)), diffs.Sum() * step, diffs.Max() };
        }

        /// <summary>
        /// Drops values such as the minus infinity dB that Well_Transform produces for a Fourier
        /// bin with zero power.
        /// </summary>
        private static bool IsNumber(double value) => !double.IsNaN(value) && !double.IsInfinity(value);
    }
}
