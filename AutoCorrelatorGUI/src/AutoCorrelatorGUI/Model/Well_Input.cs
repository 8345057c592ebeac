using System.Collections.Generic;
using OxyPlot;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// The raw series and its statistics. Data and Stats are assigned only in the constructor, so
    /// the same instances last as long as the object.
    /// </summary>
    public class Well_Input
    {
        public Well_Input()
        {
            Data = new List<DataPoint>();
            Stats = new WellStats();
        }

        /// <summary>
        /// The input values as (sample index, value).
        /// </summary>
        public List<DataPoint> Data { get; private set; }

        public WellStats Stats { get; private set; }
    }
}
