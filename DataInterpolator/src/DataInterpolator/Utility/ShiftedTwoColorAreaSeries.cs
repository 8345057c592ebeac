using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Series;

namespace DataInterpolator.Utility
{
    /// <summary>
    /// A two-colour area series whose tracker shows the original values:
    /// a plotted X is turned back into its value by XScale and XShift, and YShift
    /// adds the true depth. With UseYAxisLimit false, the colours split at X = Limit.
    /// </summary>
    public class ShiftedTwoColorAreaSeries : TwoColorAreaSeries
    {
        /// <summary>
        /// XScale starts at 1 and XShift at 0, so the tracker shows the plotted X unchanged until
        /// they are set. UseYAxisLimit starts true, so rendering is the base Y split.
        /// </summary>
        public ShiftedTwoColorAreaSeries()
        {
            XScale = 1;
            UseYAxisLimit = true;
            XLabel = "X";
            YLabel = "Y";
        }

        /// <summary>
        /// Multiplies a plotted X in the tracker.
        /// </summary>
        public double XScale { get; set; }

        /// <summary>
        /// Added to a plotted X, after XScale, in the tracker.
        /// </summary>
        public double XShift { get; set; }

        /// <summary>
        /// Added to a plotted Y in the tracker.
        /// </summary>
        public double YShift { get; set; }

        /// <summary>
        /// Whether the colours split at Y = Limit (true) or at X = Limit (false).
        /// </summary>
        public bool UseYAxisLimit { get; set; }

        /// <summary>
        /// Whether the line is drawn as a smooth curve through the points.
        /// </summary>
        public bool Smooth
        {
            get { return InterpolationAlgorithm != null; }
            // The getter reports true for any interpolation algorithm, not only the canonical
            // spline that the setter assigns.
            set { InterpolationAlgorithm = value ? InterpolationAlgorithms.CanonicalSpline : null; }
        }

        /// <summary>
        /// The name of the X value in the tracker.
        /// </summary>
        public string XLabel { get; set; }

        /// <summary>
        /// The name of the Y value in the tracker.
        /// </summary>
        public string YLabel { get; set; }

        /// <summary>
        /// A null result, when no point is found, is passed back untouched.
        /// </summary>
        public override TrackerHitResult GetNearestPoint(ScreenPoint point, bool interpolate)
        {
            var result = base.GetNearestPoint(point, interpolate);
            if (result != null)
            {
                // Each value shows at most three decimals. Example: plotted X 2 with XScale 10 and
                // XShift 5 shows 25; plotted Y 100 with YShift 30 shows 130.
                result.Text = string.Format("{0}\n{1}: {2:0.###}\n{3}: {4:0.###}", Title,
                    XLabel, result.DataPoint.X * XScale + XShift, YLabel, result.DataPoint.Y + YShift);
            }
            return result;
        }

        public override void Render(IRenderContext rc)
        {
            // With the Y split, the base series draws everything.
            if (UseYAxisLimit)
            {
                base.Render(rc);
                return;
            }

            // Split the line into runs on either side of X = Limit and fill
            // each run's area up to that vertical line in its own colour.
            var points = ActualPoints;
            var run = new List<DataPoint>();
            for (int i = 0; i < points.Count; i++)
            {
                // A point exactly at Limit counts as the right side (>=). A crossing needs the two
                // points on different sides, so their X values differ and the division below never
                // divides by zero.
                if (i > 0 && (points[i - 1].X >= Limit) != (points[i].X >= Limit))
                {
                    var prev = points[i - 1];
                    // Linear interpolation to X = Limit. Example: prev (0, 10), next (4, 30),
                    // Limit 1 gives Y = 10 + 20 × 1 / 4 = 15.
                    var cross = new DataPoint(Limit, prev.Y + (points[i].Y - prev.Y) * (Limit - prev.X) / (points[i].X - prev.X));
                    run.Add(cross);
                    RenderRun(rc, run, prev.X >= Limit);
                    // The next run starts at the same crossing point, so the two colours meet
                    // without a gap.
                    run = new List<DataPoint> { cross };
                }
                run.Add(points[i]);
            }
            // With no points, run stays empty and nothing is drawn.
            if (run.Count > 0)
                RenderRun(rc, run, run[run.Count - 1].X >= Limit);
        }

        /// <summary>
        /// Closes the run's line back to the vertical line X = Limit, at the first and last Y.
        /// Right-side runs use Fill and Color; left-side runs use Fill2 and Color2.
        /// </summary>
        private void RenderRun(IRenderContext rc, List<DataPoint> run, bool right)
        {
            var clip = GetClippingRect();
            var line = run.ConvertAll(Transform);
            var area = new List<ScreenPoint>(line)
            {
                Transform(Limit, run[run.Count - 1].Y),
                Transform(Limit, run[0].Y)
            };

            rc.DrawClippedPolygon(clip, area, 1, right ? ActualFill : ActualFill2, OxyColors.Undefined, 0,
                LineStyle.Solid, LineJoin, false);
            rc.DrawClippedLine(clip, line, 1, right ? ActualColor : ActualColor2, StrokeThickness, null, LineJoin, false, null, null);
        }
    }
}
