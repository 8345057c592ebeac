/*
 * Holds two fixed lists, ten OxyPlot colours and four marker shapes, which the class comment says
 * are given to wells in turn.
 */
using System.Collections.Generic;
using OxyPlot;

namespace Common.Utility
{
    /// <summary>
    /// The colours and markers given to the wells, in turn.
    /// </summary>
    public static class DefaultPalettes
    {
        /// <summary>
        /// Readonly fixes only the reference; entries can still be added, removed or replaced
        /// through it.
        /// </summary>
        public static readonly List<OxyColor> Color = new List<OxyColor>
        {
            OxyColors.Blue, OxyColors.Red, OxyColors.Green, OxyColors.Orange, OxyColors.Purple,
            OxyColors.Teal, OxyColors.Brown, OxyColors.Magenta, OxyColors.Olive, OxyColors.SteelBlue
        };

        public static readonly MarkerType[] Marker =
        {
            MarkerType.Circle, MarkerType.Square, MarkerType.Diamond, MarkerType.Triangle
        };
    }
}
