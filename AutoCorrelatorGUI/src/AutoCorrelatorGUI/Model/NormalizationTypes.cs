using System.ComponentModel;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// How the autocorrelation coefficients are shown.
    /// </summary>
    public enum NormalizationTypes
    {
        [Description("None (r)")]
        None,

        /// <summary>
        /// Shown as 1 - r, so a perfect correlation, r = 1, shows 0.
        /// </summary>
        [Description("Variance Function (1 - r)")]
        VarianceFunction
    }
}
