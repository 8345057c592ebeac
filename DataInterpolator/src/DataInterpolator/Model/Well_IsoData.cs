/*
 * Computes thickness, time span and interval velocity between two named formation tops. All three
 * are zeroed first and stay zero when the tops or either name are missing.
 */
using System;
using System.Linq;

namespace DataInterpolator.Model
{
    public class Well_IsoData
    {
        public double IntervalVelocity { get; set; }
        public double IsoPach { get; set; }
        public double IsoTime { get; set; }

        public void Calc(Well_Tops topsData, string topFormTitle, string botFormTitle)
        {
            IntervalVelocity = 0.0;
            IsoPach = 0.0;
            IsoTime = 0.0;

            if (topsData == null) return;

            if (!topsData.Contains(topFormTitle)) return;
            if (!topsData.Contains(botFormTitle)) return;

            var topForm = topsData[topFormTitle];
            var botForm = topsData[botFormTitle];

            IsoPach = Math.Abs(topForm.Depth - botForm.Depth);

            IsoTime = Math.Abs(topForm.Time - botForm.Time);

            if (IsoTime != 0.0)
            {
                // Example: depths 1000 and 1500 with times 0.2 and 0.3 give 500, 0.1 and 2 × 5000
                // = 10000; equal times leave the velocity at 0.
                IntervalVelocity = 2.0 * Math.Abs(IsoPach / IsoTime);
            }
        }
    }
}
