/*
 * Finds the largest output sample, then walks forward from it. On the way it records zero
 * crossings and the first four local peaks and troughs, each with the frequency implied by its lag
 * from that maximum.
 */
using System.Collections.Generic;
using OxyPlot;
using AutoCorrelatorGUI.Properties;

namespace AutoCorrelatorGUI.Model {
    public class Well_Analysis {

        /// <summary>
        /// Index 0 of the peak value array holds the maximum itself, and slots 1 to 4 hold later
        /// peaks and troughs. The trough slots 0 and the peak Hz slot 0 are reset but never filled
        /// by Calc.
        /// </summary>
        double[] _PeakValArr = new double[5];
        double[] _PeakHzArr = new double[5];
        double[] _TroughsValArr = new double[5];
        double[] _TroughsHzArr = new double[5];

        public int ZeroCrossings { get; set; }
        public double Peak0Val { get { return _PeakValArr[0]; } set { _PeakValArr[0] = value; } }
        public double Peak1Val { get { return _PeakValArr[1]; } set { _PeakValArr[1] = value; } }
        public double Peak1Hz { get { return _PeakHzArr[1]; } set { _PeakHzArr[1] = value; } }
        public double Peak2Val { get { return _PeakValArr[2]; } set { _PeakValArr[2] = value; } }
        public double Peak2Hz { get { return _PeakHzArr[2]; } set { _PeakHzArr[2] = value; } }
        public double Peak3Val { get { return _PeakValArr[3]; } set { _PeakValArr[3] = value; } }
        public double Peak3Hz { get { return _PeakHzArr[3]; } set { _PeakHzArr[3] = value; } }
        public double Peak4Val { get { return _PeakValArr[4]; } set { _PeakValArr[4] = value; } }
        public double Peak4Hz { get { return _PeakHzArr[4]; } set { _PeakHzArr[4] = value; } }

        public double Trough1Val { get { return _TroughsValArr[1]; } set { _TroughsValArr[1] = value; } }
        public double Trough1Hz { get { return _TroughsHzArr[1]; } set { _TroughsHzArr[1] = value; } }
        public double Trough2Val { get { return _TroughsValArr[2]; } set { _TroughsValArr[2] = value; } }
        public double Trough2Hz { get { return _TroughsHzArr[2]; } set { _TroughsHzArr[2] = value; } }
        public double Trough3Val { get { return _TroughsValArr[3]; } set { _TroughsValArr[3] = value; } }
        public double Trough3Hz { get { return _TroughsHzArr[3]; } set { _TroughsHzArr[3] = value; } }
        public double Trough4Val { get { return _TroughsValArr[4]; } set { _TroughsValArr[4] = value; } }
        public double Trough4Hz { get { return _TroughsHzArr[4]; } set { _TroughsHzArr[4] = value; } }

        /// <summary>
        /// Hands out the backing arrays themselves, so writes through them show in the properties,
        /// and the next Calc overwrites them.
        /// </summary>
        internal void GetPeakTroughArr(out double[] peakVal, out double[] peakHz, out double[] troughVal, out double[] troughHz)
        {
            peakVal = _PeakValArr;
		    peakHz = _PeakHzArr;
		    troughVal = _TroughsValArr;
		    troughHz = _TroughsHzArr;
        }

        internal void Calc(Well_Output output, double intervalTimeMS)
        {
            IList<DataPoint> outputData = output.Data;
            ZeroCrossings = 0;

            for (int i = 0; i < 5; i++ )
            {
                _PeakValArr[i] = 0;
                _PeakHzArr[i] = 0;
                _TroughsValArr[i] = 0;
                _TroughsHzArr[i] = 0;
            }

            // On an empty output the maximum stays at negative infinity and the walk below does
            // not run.
            int maxAmplitude = 0;
            Peak0Val = double.NegativeInfinity;
            for(int i = 0;i < outputData.Count;i++)
            {
                if(outputData[i].Y > Peak0Val)
                {
                    Peak0Val = outputData[i].Y;
                    maxAmplitude = i;
                }
            }

            // Because prev_diff starts at 0, no extremum can be reported at the first step after
            // the maximum.
            double prev_val = Peak0Val, prev_diff = 0;
            int count_peak = 1, count_trough = 1;
            double intervaltime = intervalTimeMS / 1000; //Sample Interval in seconds

            for (int i = maxAmplitude + 1; i < outputData.Count; i++)
            {
                // A crossing is either a sign change between neighbours or a step from a nonzero
                // value onto exactly zero. Each crossing adds 2.
                if (prev_val*outputData[i].Y < 0)
                    ZeroCrossings += 2;
                else if (prev_val * outputData[i].Y == 0 && prev_val != 0)
                    ZeroCrossings += 2;

                double diff = outputData[i].Y - prev_val;

                // An extremum lies at i - 1 when the slope changes sign, and a zero slope on
                // either side never counts. Detection of both peaks and troughs stops once four
                // peaks are stored.
                if (count_peak < 5 && diff*prev_diff < 0)
                {
                    if (diff > 0 && count_trough < 5)
                    {
                        _TroughsValArr[count_trough] = prev_val;
                        // The lag to the maximum is treated as half a period. With a 10 ms
                        // interval and a trough five samples after the maximum, 1 / (2 * 5 * 0.01)
                        // gives 10 Hz.
                        _TroughsHzArr[count_trough] = 1/(2*(i - 1 - maxAmplitude) * intervaltime);
                        count_trough++;
                    }
                    else if (diff < 0)
                    {
                        _PeakValArr[count_peak] = prev_val;
                        _PeakHzArr[count_peak] = 1/(2*(i - 1 - maxAmplitude) * intervaltime);
                        count_peak++;
                    }
                }
                prev_diff = diff;

                prev_val = outputData[i].Y;
            }
        }
    }
}
