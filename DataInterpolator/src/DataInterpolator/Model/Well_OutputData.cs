/*
 * Re-expresses a well's extrapolated curve relative to one chosen reference point and keeps only
 * the part inside a depth window. Calc reads ExtrapolatedData, so that object's Calc must run
 * first for the reference names to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using OxyPlot;

namespace DataInterpolator.Model
{
    public class Well_OutputData
    {
         public Well_OutputData()
         {
             Data = new List<DataPoint>();
         }

        [XmlIgnore]
         public double XOffset { get; private set; }
        [XmlIgnore]
        public double YOffset { get; private set; }

        /// <summary>
        /// List containing time and depth values 
        /// that make up the extrapolated log.
        /// </summary>
        public List<DataPoint> Data { get; private set; }

        private double FindFirstValue(IList<double> values)
        {
            return values.First(d => !double.IsNaN(d));
        }

        public void Calc(Well well, string zeroRef, double windowMin, double windowMax)
        {
            Data.Clear();

            double depth = 0.0;
            double time = 0.0;

            // Get the current zero reference
            if (well.ExtrapolatedData.RefValues.ContainsKey(zeroRef))
            {
                depth = well.ExtrapolatedData.RefValues[zeroRef].Depth;
                time = well.ExtrapolatedData.RefValues[zeroRef].Time;
            }
            else
            {
                // By this point Data has already been cleared, while XOffset and YOffset keep
                // their earlier values.
                throw new Exception("Zero reference: " + zeroRef + ", not found.");
            }

            for (int i = 0; i < well.ExtrapolatedData.Data.Count; ++i)
            {
                var pt = new DataPoint(
                        well.ExtrapolatedData.Data[i].X - time,
                        well.ExtrapolatedData.Data[i].Y - depth);

                // The window bounds are inclusive. Comparisons with NaN are false, so NaN depths
                // pass these two checks and need the explicit test. Example: ref (-100, 0), point
                // (10, 550) and window [0, 1000] give (110, 550), which is kept.
                if (pt.Y < windowMin) continue;
                if (pt.Y > windowMax) continue;
                if (double.IsNaN(pt.Y)) continue;

                Data.Add(pt);
            }

            XOffset = time;
            YOffset = depth;
        }
    }
}
