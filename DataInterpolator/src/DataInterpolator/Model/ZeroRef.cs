/*
 * Mutable time–depth pair for a named reference point; one instance can sit under two keys.
 */
namespace DataInterpolator.Model
{
    public class ZeroRef
    {
        public ZeroRef(double time, double depth)
        {
            Time = time;
            Depth = depth;
        }

        public double Time { get; set; }

        public double Depth { get; set; }
    }
}
