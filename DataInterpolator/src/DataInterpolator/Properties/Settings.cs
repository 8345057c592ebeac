/*
 * Keeps the user's choices between runs through ApplicationSettingsBase. Every property reads and
 * writes the base indexer under a key equal to its own name, and each carries UserScopedSetting,
 * so its value is stored per user. When no stored value exists, the DefaultSettingValue text is
 * converted to the property's type. All callers share the one instance exposed by Default. Changes
 * last beyond the run only once the base class's Save is called.
 */
using System;
using System.Configuration;
using DataInterpolator.Utility;

namespace DataInterpolator.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a SettingsBase wrapper that serializes access from several threads,
        /// so the cast is needed. The instance is built once, when the type is first used.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The key comes from nameof, so renaming a property also renames its stored key, and
        /// values saved under the old name would no longer be read.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("LogStart")]
        public string ZeroReference { get { return (string)this[nameof(ZeroReference)]; } set { this[nameof(ZeroReference)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TopFormationTitle { get { return (string)this[nameof(TopFormationTitle)]; } set { this[nameof(TopFormationTitle)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BotFormationTitle { get { return (string)this[nameof(BotFormationTitle)]; } set { this[nameof(BotFormationTitle)] = value; } }

        /// <summary>
        /// Together with WindowEnd this gives a default window from -100000 to 100000, with the
        /// start below the end; nothing here keeps that order once either value is changed.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("-100000")]
        public double WindowStart { get { return (double)this[nameof(WindowStart)]; } set { this[nameof(WindowStart)] = value; } }

        [UserScopedSetting, DefaultSettingValue("100000")]
        public double WindowEnd { get { return (double)this[nameof(WindowEnd)]; } set { this[nameof(WindowEnd)] = value; } }

        /// <summary>
        /// The default x-axis range runs from 0 to 4000; as with the window, nothing here checks
        /// the order of the start and end.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double XAxisStart { get { return (double)this[nameof(XAxisStart)]; } set { this[nameof(XAxisStart)] = value; } }

        [UserScopedSetting, DefaultSettingValue("4000")]
        public double XAxisEnd { get { return (double)this[nameof(XAxisEnd)]; } set { this[nameof(XAxisEnd)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PrevDatabaseFile { get { return (string)this[nameof(PrevDatabaseFile)]; } set { this[nameof(PrevDatabaseFile)] = value; } }

        /// <summary>
        /// The text "False" is converted to a bool, so the window starts hidden until a true value
        /// is saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DatabaseWindowVisible { get { return (bool)this[nameof(DatabaseWindowVisible)]; } set { this[nameof(DatabaseWindowVisible)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PrevLogFolder { get { return (string)this[nameof(PrevLogFolder)]; } set { this[nameof(PrevLogFolder)] = value; } }

        /// <summary>
        /// The text "3" becomes the int 3 when no level count has been stored.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("3")]
        public int InterpolationLevels { get { return (int)this[nameof(InterpolationLevels)]; } set { this[nameof(InterpolationLevels)] = value; } }

        /// <summary>
        /// The stored key is exactly "SampingDistance", so values are saved and found under that
        /// spelling.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1")]
        public double SampingDistance { get { return (double)this[nameof(SampingDistance)]; } set { this[nameof(SampingDistance)] = value; } }

        /// <summary>
        /// The four comma-separated numbers are converted to WindowSizeSettings when no value is
        /// stored, so this text has to be in a form that type accepts.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("100,100,1200,800")]
        public WindowSizeSettings MainWindowSettings { get { return (WindowSizeSettings)this[nameof(MainWindowSettings)]; } set { this[nameof(MainWindowSettings)] = value; } }

        /// <summary>
        /// The Export_ values are plain strings, each stored separately under its own key, and each
        /// starts out empty.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_Filename { get { return (string)this[nameof(Export_Filename)]; } set { this[nameof(Export_Filename)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_Company { get { return (string)this[nameof(Export_Company)]; } set { this[nameof(Export_Company)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_WellTitle { get { return (string)this[nameof(Export_WellTitle)]; } set { this[nameof(Export_WellTitle)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_Field { get { return (string)this[nameof(Export_Field)]; } set { this[nameof(Export_Field)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_Location { get { return (string)this[nameof(Export_Location)]; } set { this[nameof(Export_Location)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_API { get { return (string)this[nameof(Export_API)]; } set { this[nameof(Export_API)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_Country { get { return (string)this[nameof(Export_Country)]; } set { this[nameof(Export_Country)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_County { get { return (string)this[nameof(Export_County)]; } set { this[nameof(Export_County)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_State { get { return (string)this[nameof(Export_State)]; } set { this[nameof(Export_State)] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Export_ServiceCompany { get { return (string)this[nameof(Export_ServiceCompany)]; } set { this[nameof(Export_ServiceCompany)] = value; } }

        /// <summary>
        /// The default text is parsed into a fixed DateTime, not the current date, so it stays the
        /// same until the user saves a new one.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public DateTime Export_LogDate { get { return (DateTime)this[nameof(Export_LogDate)]; } set { this[nameof(Export_LogDate)] = value; } }
    }
}
