/*
 * Builds a time–depth curve for one well. It starts with the log's own points, then extrapolates
 * upward from the first log sample to the KB point at depth 0 and, when configured, on to a
 * seismic datum above it. Calc also records named reference points (LogStart, KB, SeismicDatum and
 * each formation top), whose times are read from the curve or interpolated along it. Extrapolated
 * points are inserted at the front, so Data runs from the shallowest point down.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OxyPlot;

namespace DataInterpolator.Model
{
    public class Well_ExtrapolatedData
    {
        public Well_ExtrapolatedData()
        {
            Data = new List<DataPoint>();
            RefValues = new Dictionary<string, ZeroRef>();
        }

        /// <summary>
        /// List containing time and depth values 
        /// that make up the extrapolated log.
        /// </summary>
        public List<DataPoint> Data { get; private set; }

        /// <summary>
        /// Dictionary containing the time and depth
        /// values for key reference values.  i.e.
        /// top formations, zeros, etc.
        /// </summary>
        public Dictionary<string, ZeroRef> RefValues { get; private set; }

        /// <summary>
        /// Throws when the list is empty or holds only NaN.
        /// </summary>
        private double FindFirstValue(IList<double> values)
        {
            return values.First(d => !double.IsNaN(d));
        }

        public void Calc(Well well)
        {
            RefValues.Clear();
            Data.Clear();

            // Add the original log data to the Extrappolated data
            for (int i = 0; i < well.LogData.Count; ++i)
            {
                Data.Add(new DataPoint(well.LogData[i].Time, well.LogData[i].Depth));
            }

            // Set the "Log Start" ref point
            RefValues["LogStart"] = new ZeroRef(well.LogData[0].Time, well.LogData[0].Depth);

            double depth = 0.0;
            double time = 0.0;

            // Find the first valid velocity value
            double velocity = well.LogData.Velocity.FirstOrDefault(d => !double.IsNaN(d));

            // FirstOrDefault yields 0 when no non-NaN velocity exists, and this check turns that
            // into an exception.
            if (velocity <= 0.0)
            {
                throw new Exception(
                    "Unable to find first velocity value for well: " + well.Title);
            }

            // Convert from feet*micro-seconds to feet/second
            velocity = velocity / 1000.0;
            // Make it One-Way travel
            velocity = velocity / 2.0;

            // Find the first depth value in the Depth list
            double firstDepth = FindFirstValue(well.LogData.Depth);

            if (firstDepth <= 0.0)
            {
                throw new Exception();
            }

            double firstLogTime = FindFirstValue(well.LogData.Time);

            depth = 0.0;
            // KB sits at depth 0 at a negative time; e.g. a first depth of 500 with a one-way
            // velocity of 5 gives time -100.
            time = -firstDepth / velocity;

            RefValues["KB"] = new ZeroRef(time, depth);

            double currentTime = 0.0;

            currentTime = firstLogTime - well.SampleRate;

            // Steps back one sample at a time, each point extending from the point inserted just
            // before it, and stops before reaching KB depth. Example with sample rate 2, first log
            // time 0 and depth 500: -2 gives 490, and so on until -98 gives 10; then -100 would
            // give 0, so the loop breaks.
            for (; currentTime >= time; currentTime -= well.SampleRate)
            {
                double timeDiff = currentTime - Data[0].X;

                double newDepth = Data[0].Y + timeDiff * velocity;

                if (newDepth <= depth) break;

                Data.Insert(0, new DataPoint(currentTime, newDepth));
            }

            Data.Insert(0, new DataPoint(time, depth));

            // A segment is added only when the datum is at least KB and the velocity is positive.
            // Depth becomes KB - SeismicDatum (zero or negative) and the time moves earlier.
            // Example: KB 1000, datum 1100 and velocity 10000 give depth -100 and time -100 - 20 =
            // -120.
            if (well.SeismicDatum >= well.KB && well.SeismicVelocity > 0.0)
            {
                depth = well.KB - well.SeismicDatum;
                time += depth / (well.SeismicVelocity / 2000.0);

                RefValues["SeismicDatum"] = new ZeroRef(time, depth);

                // currentTime resumes from where the previous loop stopped, now measured from the
                // inserted KB point.
                for (; currentTime >= time; currentTime -= well.SampleRate)
                {
                    double timeDiff = currentTime - Data[0].X;

                    double newDepth = Data[0].Y + timeDiff * (well.SeismicVelocity / 2000.0);

                    if (newDepth <= depth) break;

                    Data.Insert(0, new DataPoint(currentTime, newDepth));
                }

                Data.Insert(0, new DataPoint(time, depth));
            }
            else
            {
                // Both keys then refer to the same ZeroRef instance.
                RefValues["SeismicDatum"] = RefValues["KB"];
            }

            // Loop through each formation in the database
            #region Formation Tops
            foreach (var form in well.Tops.Formations)
            {
                double formDepth = form.Depth;
                double formTime = form.Time * 1000.0;

                // Relies on Data being sorted by increasing depth. Interpolation needs a point
                // shallower than the top and one after it; otherwise the stored time scaled by
                // 1000 is kept. Example: prev (10, 100), next (12, 120) and a top at 110 give 11.
                int index = Data.FindLastIndex(p => p.Y < formDepth);

                if (index >= 0 && index + 1 < Data.Count)
                {
                    DataPoint prev = Data[index];
                    DataPoint next = Data[index + 1];

                    formTime = prev.X + (next.X - prev.X) * ((formDepth - prev.Y) / (next.Y - prev.Y));
                }

                // A formation with the same name as an existing key, such as KB, replaces that
                // entry.
                RefValues[form.Name] = new ZeroRef(formTime, formDepth);
            }
            #endregion
        }
    }
}
