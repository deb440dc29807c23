namespace BatteryBar.Utilities.Properties
{
    using System.Configuration;

    /// <summary>
    /// The addresses of the licence, update and feedback services. The host program's .exe.config
    /// may override each one in its applicationSettings section.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://melnelin.com:80/license")]
        public string Utilities_Code_MelneLin_License_LicenseManager
        {
            get { return (string)this["Utilities_Code_MelneLin_License_LicenseManager"]; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://melnelin.com:80/license")]
        public string Utilities_Code_MelneLin_Feedback_Feedback
        {
            get { return (string)this["Utilities_Code_MelneLin_Feedback_Feedback"]; }
        }

        [ApplicationScopedSetting]
        [SpecialSetting(SpecialSetting.WebServiceUrl)]
        [DefaultSettingValue("http://melnelin.com:80/license")]
        public string Utilities_Code_MelneLin_LicenseValidator
        {
            get { return (string)this["Utilities_Code_MelneLin_LicenseValidator"]; }
        }

        /// <summary>
        /// Where update files are downloaded from.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://batterybar.codeplex.com/Release/ProjectReleases.aspx?ReleaseId=35625")]
        public string Utilities_Update_DownloadAddress
        {
            get { return (string)this["Utilities_Update_DownloadAddress"]; }
        }
    }
}
