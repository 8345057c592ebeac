/*
 * Keeps the user's options between runs through ApplicationSettingsBase, with each property
 * reading and writing the settings store under its own name. Default is the single shared
 * instance. The default values match DataService's initial fields: autocorrelation on, no
 * normalization, no derivative, a 1 ms interval, the Haar wavelet and an empty comparison well
 * title.
 */
using System.Configuration;
using AutoCorrelatorGUI.Model;

namespace AutoCorrelatorGUI.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is serialized.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("")]
        public string InputFile { get { return (string)this[nameof(InputFile)]; } set { this[nameof(InputFile)] = value; } }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool PerformAutoCorrelation { get { return (bool)this[nameof(PerformAutoCorrelation)]; } set { this[nameof(PerformAutoCorrelation)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ComparisonWellStr { get { return (string)this[nameof(ComparisonWellStr)]; } set { this[nameof(ComparisonWellStr)] = value; } }

        /// <summary>
        /// Enum defaults are written as member names and converted to the enum when read, so
        /// renaming a member breaks both this default and any saved value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("None")]
        public NormalizationTypes NormalizationMethod { get { return (NormalizationTypes)this[nameof(NormalizationMethod)]; } set { this[nameof(NormalizationMethod)] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CalcFirstDerivative { get { return (bool)this[nameof(CalcFirstDerivative)]; } set { this[nameof(CalcFirstDerivative)] = value; } }

        /// <summary>
        /// Milliseconds between samples, parsed from the default string as a double. Well_Transform
        /// divides it by 1000 to place the Fourier bins in Hz.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public double IntervalTimeMS { get { return (double)this[nameof(IntervalTimeMS)]; } set { this[nameof(IntervalTimeMS)] = value; } }

        [UserScopedSetting, DefaultSettingValue("Haar")]
        public MotherWaveletTypes MotherWavelet { get { return (MotherWaveletTypes)this[nameof(MotherWavelet)]; } set { this[nameof(MotherWavelet)] = value; } }

        /// <summary>
        /// The statistics columns and which of them are checked.
        /// </summary>
        [UserScopedSetting]
        public StatsColumnManager StatsColumns { get { return (StatsColumnManager)this[nameof(StatsColumns)]; } set { this[nameof(StatsColumns)] = value; } }
    }
}
