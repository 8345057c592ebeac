using System.ComponentModel;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// The mother wavelets of the discrete wavelet transform;
    /// each name, in lower case, is the wavelet's name in NWaves.
    /// </summary>
    public enum MotherWaveletTypes
    {
        /// <summary>
        /// Description is only the label; changing it leaves the member name untouched.
        /// </summary>
        [Description("Haar")]
        Haar,

        [Description("Daubechies 4")]
        Db4,

        [Description("Symlet 4")]
        Sym4,

        [Description("Coiflet 1")]
        Coif1
    }
}
