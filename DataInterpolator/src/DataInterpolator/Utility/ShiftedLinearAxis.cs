using OxyPlot.Axes;

namespace DataInterpolator.Utility
{
    /// <summary>
    /// A linear axis whose labels show the plotted value plus Shift,
    /// so that a well's depths can be drawn relative to its zero reference.
    /// </summary>
    public class ShiftedLinearAxis : LinearAxis
    {
        /// <summary>
        /// The value added to the plotted value in the labels.
        /// </summary>
        public double Shift { get; set; }
    }
}
