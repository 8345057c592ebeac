// Stand-in for WaveletStudio.Functions.WaveMath (WaveletStudio, not served by any registry here):
// only RespacePoints, the linear resampling that DataInterpolator calls, done by MathNet.Numerics.
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Interpolation;

namespace WaveletStudio.Functions
{
    public static class WaveMath
    {
        /// <summary>
        /// Resamples y(x) linearly at each of the desired x values;
        /// a desired x outside the range of x gives NaN.
        /// </summary>
        public static void RespacePoints(IList<double> x, IList<double> y, IList<double> desiredX, ref IList<double> result)
        {
            var spline = LinearSpline.Interpolate(x, y);
            double min = x.Min(), max = x.Max();
            result = desiredX.Select(t => t < min || t > max ? double.NaN : spline.Interpolate(t)).ToList();
        }
    }
}
