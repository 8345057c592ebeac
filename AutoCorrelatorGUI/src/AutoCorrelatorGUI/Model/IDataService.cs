using System;
using System.Collections.Generic;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// Specifies what the service has updated
    /// </summary>
    public enum UpdateTypes
    {
        /// <summary>
        /// A new set of wells was loaded
        /// </summary>
        Full,

        /// <summary>
        /// The wells' computed values changed
        /// </summary>
        Output
    }

    /// <summary>
    /// Interface to the underlying service
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// Fired when a status message is released
        /// </summary>
        event Action<string> StatusMessage;

        /// <summary>
        /// Fired when the well data is updated
        /// </summary>
        event Action<UpdateTypes> WellDataUpdated;

        /// <summary>
        /// Loads the wells of an input file and computes them.
        /// </summary>
        /// <param name="filename">The input file, one well a line: ID,value,value,...</param>
        /// <param name="performAutoCorrelation">Whether the output is the autocorrelation of the series or the series itself.</param>
        void SetInputFile(string filename, bool performAutoCorrelation);

        /// <summary>
        /// Sets the well that every well is compared with.
        /// </summary>
        /// <param name="wellTitle">The title of the comparison well.</param>
        void SetCompareWell(string wellTitle);

        /// <summary>
        /// Sets how the autocorrelation is normalized.
        /// </summary>
        void SetNormalization(NormalizationTypes normalization);

        /// <summary>
        /// Sets whether the series is the first differences of the input values.
        /// </summary>
        void SetCalcDerivative(bool calcDerivative);

        /// <summary>
        /// Sets the time between two samples.
        /// </summary>
        /// <param name="intervalTimeMS">The sample interval in milliseconds.</param>
        void SetIntervalTime(double intervalTimeMS);

        /// <summary>
        /// Sets the mother wavelet of the discrete wavelet transform.
        /// </summary>
        void SetMotherWavelet(MotherWaveletTypes motherWavelet);

        /// <summary>
        /// Gets the loaded wells.
        /// </summary>
        /// <param name="callback">The method to send the wells to.</param>
        void GetWellData(Action<IList<Well>> callback);
    }
}
