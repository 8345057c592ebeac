/*
 * Holds the tool tip texts of the analysis and comparison statistics columns as fixed English
 * strings.
 */
namespace AutoCorrelatorGUI.Properties
{
    /// <summary>
    /// The tool tips of the statistics columns.
    /// </summary>
    internal static class Resources
    {
        internal static string TT_Analysis_ZeroCrossings => "Number of times the output crosses zero after its maximum amplitude, counted on both sides of the maximum";
        internal static string TT_Analysis_PeakVal => "Output value of the peak (local maximum) after the maximum amplitude";
        /// <summary>
        /// The distance from the maximum is treated as half a period, hence the factor 2. A peak 5
        /// samples away at a 1 ms interval gives 1 / (2 × 5 × 0.001) = 100 Hz.
        /// </summary>
        internal static string TT_Analysis_PeakHz => "Frequency of the peak: 1 / (2 x its distance in samples from the maximum x the sample interval)";
        internal static string TT_Analysis_TroughVal => "Output value of the trough (local minimum) after the maximum amplitude";
        internal static string TT_Analysis_TroughHz => "Frequency of the trough: 1 / (2 x its distance in samples from the maximum x the sample interval)";
        internal static string TT_Diff_Correlation => "Pearson correlation with the comparison well, over the points with equal X";
        internal static string TT_Diff_RMS => "Root mean square of the differences from the comparison well";
        /// <summary>
        /// Matches Well_Comparison.Compare, where the X step is taken from the first two matched
        /// points.
        /// </summary>
        internal static string TT_Diff_Area => "Area between this well and the comparison well: the sum of the absolute differences times the X step";
        internal static string TT_Diff_Max => "Largest absolute difference from the comparison well";
    }
}
