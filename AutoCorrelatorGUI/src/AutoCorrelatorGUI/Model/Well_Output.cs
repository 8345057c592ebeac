using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;

namespace AutoCorrelatorGUI.Model
{
    public class Well_Output
    {
        public Well_Output()
        {
            Data = new List<DataPoint>();
            DataStore = new Dictionary<int, double>();
            Stats = new WellStats();
        }

        /// <summary>
        /// The output as (lag, coefficient), or (sample index, value)
        /// when there is no autocorrelation.
        /// </summary>
        public List<DataPoint> Data { get; private set; }

        /// <summary>
        /// The output values by their integer X, for the grid columns.
        /// </summary>
        public Dictionary<int, double> DataStore { get; private set; }

        public WellStats Stats { get; private set; }

        /// <summary>
        /// Computes the output of a series.
        /// </summary>
        /// <param name="series">The working series.</param>
        /// <param name="autoCorrelate">Whether the output is the series' autocorrelation.</param>
        /// <param name="normalization">VarianceFunction gives 1 - r instead of r.</param>
        public void Calc(IList<double> series, bool autoCorrelate, NormalizationTypes normalization)
        {
            Data.Clear();
            DataStore.Clear();

            if (!autoCorrelate)
            {
                for (int i = 0; i < series.Count; i++)
                    Add(i, series[i]);
                return;
            }

            int n = series.Count;
            // Average throws on an empty series, hence the guard.
            double mean = n > 0 ? series.Average() : 0;
            // A plain sum of squares, not divided by n, so r at lag 0 is exactly 1. A constant
            // series makes it 0 and every r NaN.
            double variance = series.Sum(s => (s - mean) * (s - mean));
            // Both signs of lag are produced: n = 3 gives lags -2 to 2, five points, with r(-k)
            // equal to r(k).
            for (int lag = -(n - 1); lag <= n - 1; lag++)
            {
                int shift = Math.Abs(lag);
                double sum = 0;
                // Only n - |lag| products are summed, with no rescaling, so r shrinks towards 0 at
                // large lags.
                for (int i = 0; i + shift < n; i++)
                    sum += (series[i] - mean) * (series[i + shift] - mean);

                double r = sum / variance;
                Add(lag, normalization == NormalizationTypes.VarianceFunction ? 1 - r : r);
            }
        }

        /// <summary>
        /// Data and DataStore are written together so the plot and the grid columns show the same
        /// values.
        /// </summary>
        private void Add(int x, double y)
        {
            Data.Add(new DataPoint(x, y));
            DataStore[x] = y;
        }
    }
}
