using System.ComponentModel;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// How the Fourier plot draws its series.
    /// </summary>
    public enum FourierLineStyles
    {
        /// <summary>
        /// Description holds the readable label, separate from the member name.
        /// </summary>
        [Description("Line")]
        Line,

        [Description("Line and Marker")]
        LineAndMarker,

        [Description("Stair Step")]
        StairStep,

        [Description("Stair Step and Marker")]
        StairStepAndMarker
    }
}
