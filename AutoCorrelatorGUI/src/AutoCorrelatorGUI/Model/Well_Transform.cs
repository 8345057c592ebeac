using System;
using System.Collections.Generic;
using NWaves.Transforms;
using NWaves.Transforms.Wavelets;
using OxyPlot;

namespace AutoCorrelatorGUI.Model
{
    public class Well_Transform
    {
        public Well_Transform()
        {
            FourierData = new List<DataPoint>();
            PowerData = new List<DataPoint>();
            WaveletData = new List<DataPoint>();
        }

        /// <summary>
        /// The power of each frequency bin in dB, as (Hz, dB).
        /// </summary>
        public List<DataPoint> FourierData { get; private set; }

        /// <summary>
        /// The power spectral density, as (Hz, |Y|^2 / N).
        /// </summary>
        public List<DataPoint> PowerData { get; private set; }

        /// <summary>
        /// The discrete wavelet transform's coefficients, as (index, coefficient).
        /// </summary>
        public List<DataPoint> WaveletData { get; private set; }

        /// <summary>
        /// Transforms the output values, zero-padded to a power of two.
        /// </summary>
        /// <param name="output">The well's output.</param>
        /// <param name="intervalTimeMS">The sample interval in milliseconds.</param>
        /// <param name="motherWavelet">The mother wavelet of the wavelet transform.</param>
        public void Calc(IList<DataPoint> output, double intervalTimeMS, MotherWaveletTypes motherWavelet)
        {
            FourierData.Clear();
            PowerData.Clear();
            WaveletData.Clear();

            // The smallest power of two not below the count, and at least 2: 5 points give 8,
            // while 0 or 1 give 2.
            int size = 2;
            while (size < output.Count)
                size *= 2;

            var samples = Pad(output, size);
            var re = new float[size];
            var im = new float[size];
            new RealFft(size).Direct(samples, re, im);

            double intervalSeconds = intervalTimeMS / 1000;
            // Bins 0 to size / 2 inclusive are the non-negative frequencies up to Nyquist: size 8
            // gives 5 points.
            for (int k = 0; k <= size / 2; k++)
            {
                // Bin spacing is 1 / (size x interval): 8 samples at 1 ms give 125 Hz per bin.
                double frequency = k / (size * intervalSeconds);
                // Computed in double. Zero power gives negative infinity dB.
                double power = ((double)re[k] * re[k] + (double)im[k] * im[k]) / size;
                PowerData.Add(new DataPoint(frequency, power));
                FourierData.Add(new DataPoint(frequency, 10 * Math.Log10(power)));
            }

            // Pad further when the series is too short for one level of the wavelet
            var wavelet = new Wavelet(motherWavelet.ToString().ToLowerInvariant());
            var fwt = new Fwt(size, wavelet);
            // size itself grows here, so the padding and coefficient array below use the larger
            // size while FourierData keeps the smaller one.
            while (fwt.MaxLevel(size) < 1)
                fwt = new Fwt(size *= 2, wavelet);

            var coefficients = new float[size];
            fwt.Direct(Pad(output, size), coefficients, fwt.MaxLevel(size));
            for (int i = 0; i < size; i++)
                WaveletData.Add(new DataPoint(i, coefficients[i]));
        }

        /// <summary>
        /// Trailing zeros fill past the output, so size must be at least output.Count.
        /// </summary>
        private static float[] Pad(IList<DataPoint> output, int size)
        {
            var samples = new float[size];
            for (int i = 0; i < output.Count; i++)
                samples[i] = (float)output[i].Y;
            return samples;
        }
    }
}
