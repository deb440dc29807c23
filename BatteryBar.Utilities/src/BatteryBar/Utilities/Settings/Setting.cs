using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace BatteryBar.Utilities.Settings
{
    /// <summary>
    /// The kinds of text the meter shows, in the order a click moves through them.
    /// </summary>
    public enum ToolbarTextDisplayState { TimeRemaining, TimeFinished, PercentRemaining, DischargeRate, CapacityRemaining, None }

    /// <summary>
    /// Whether the low and critical warnings are measured in percent or in minutes remaining.
    /// </summary>
    public enum BatteryWarningType { Percent, Time }

    /// <summary>
    /// The program's settings, kept in config.xml in SettingsPath. Setters only change the values
    /// in memory until Save; Load reads the file again. The store loads itself on first use.
    /// Everything the Preferences form edits lives under "Preferences", which RemoveProSettings
    /// resets to the defaults written here.
    /// </summary>
    public static class Setting
    {
        private const string Pro = "Preferences/";
        private const string General = "General/";
        private static readonly AppSettings _store;
        private static Control _batteryBar;

        static Setting()
        {
            SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BatteryBar");
            Directory.CreateDirectory(SettingsPath);
            _store = new AppSettings(Path.Combine(SettingsPath, "config.xml"));
        }

        /// <summary>
        /// The folder of the settings, the battery profiles and the log.
        /// </summary>
        public static string SettingsPath { get; private set; }

        /// <summary>
        /// The running meter, owner of the windows the menu opens.
        /// </summary>
        public static Control BatteryBar
        {
            get { return _batteryBar; }
            set { _batteryBar = value; }
        }

        public static void Load() { _store.Load(); }

        public static void Save() { _store.Save(); }

        public static T GetSetting<T>(string path, T defaultValue) { return _store.GetSetting(path, defaultValue); }

        public static void SaveSetting<T>(string path, T value) { _store.SaveSetting(path, value); }

        /// <summary>
        /// Returns every preference to its default. Values not yet saved are kept: the store is
        /// saved before it is read back without the preferences.
        /// </summary>
        public static void RemoveProSettings()
        {
            XmlNode preferences = _store.SelectXmlNode("/" + Pro.TrimEnd('/'));
            if (preferences != null)
                preferences.ParentNode.RemoveChild(preferences);
            _store.Save();
            _store.Load();
        }

        /// <summary>
        /// The stored licence; written to disk at once so an activation is never lost.
        /// </summary>
        public static string License
        {
            get { return _store.GetSetting(General + "License", string.Empty); }
            set
            {
                _store.SaveSetting(General + "License", value);
                _store.Save();
            }
        }

        public static bool EnableDebugLogging { get { return Get(General, "EnableDebugLogging", false); } set { Set(General, "EnableDebugLogging", value); } }

        public static ToolbarTextDisplayState ToolbarTextDisplayOnStartup { get { return Get(General, "ToolbarTextDisplayOnStartup", ToolbarTextDisplayState.TimeRemaining); } set { Set(General, "ToolbarTextDisplayOnStartup", value); } }

        /// <summary>
        /// Kept as text: there is no type converter for Version.
        /// </summary>
        public static Version Update_LastVersionCheck
        {
            get
            {
                Version version;
                return Version.TryParse(Get(General, "Update_LastVersionCheck", "0.0"), out version) ? version : new Version();
            }
            set { Set(General, "Update_LastVersionCheck", value.ToString()); }
        }

        public static CultureInfo Translation { get { return Get(Pro, "Translation", new CultureInfo("en-US")); } set { Set(Pro, "Translation", value); } }

        public static Font Font { get { return Get(Pro, "Font", SystemFonts.DefaultFont); } set { Set(Pro, "Font", value); } }

        /// <summary>
        /// The text displays to cycle through, stored as XML (a list has no type converter).
        /// </summary>
        public static List<ToolbarTextDisplayState> ToolbarTextDisplay
        {
            get
            {
                List<ToolbarTextDisplayState> list = _store.GetSerializedSetting<List<ToolbarTextDisplayState>>(Pro + "ToolbarTextDisplay");
                if (list.Count == 0)
                {
                    list.AddRange(new[] { ToolbarTextDisplayState.TimeRemaining, ToolbarTextDisplayState.PercentRemaining, ToolbarTextDisplayState.DischargeRate,
                        ToolbarTextDisplayState.CapacityRemaining, ToolbarTextDisplayState.TimeFinished });
                }
                return list;
            }
            set { _store.SaveSerializedSetting(Pro + "ToolbarTextDisplay", value); }
        }

        public static bool ShowTooltip { get { return Get(Pro, "ShowTooltip", true); } set { Set(Pro, "ShowTooltip", value); } }
        public static bool UseStatisticalBatteryTime { get { return Get(Pro, "UseStatisticalBatteryTime", true); } set { Set(Pro, "UseStatisticalBatteryTime", value); } }
        public static bool UseSeparateBatteryProfilesPerPowerScheme { get { return Get(Pro, "UseSeparateBatteryProfilesPerPowerScheme", false); } set { Set(Pro, "UseSeparateBatteryProfilesPerPowerScheme", value); } }
        public static bool UseAlternateBatteryUniqueID { get { return Get(Pro, "UseAlternateBatteryUniqueID", false); } set { Set(Pro, "UseAlternateBatteryUniqueID", value); } }
        public static bool HideBatteryBarOnFullBattery { get { return Get(Pro, "HideBatteryBarOnFullBattery", false); } set { Set(Pro, "HideBatteryBarOnFullBattery", value); } }
        public static bool ForceChargeRateEstimation { get { return Get(Pro, "ForceChargeRateEstimation", false); } set { Set(Pro, "ForceChargeRateEstimation", value); } }
        public static bool AlternateTimeAndPercent { get { return Get(Pro, "AlternateTimeAndPercent", false); } set { Set(Pro, "AlternateTimeAndPercent", value); } }
        public static bool ShowPercentRemainingWhenCharged { get { return Get(Pro, "ShowPercentRemainingWhenCharged", false); } set { Set(Pro, "ShowPercentRemainingWhenCharged", value); } }
        public static bool DisplayDualBatteryStatusPopup { get { return Get(Pro, "DisplayDualBatteryStatusPopup", false); } set { Set(Pro, "DisplayDualBatteryStatusPopup", value); } }
        public static bool DisplayBatteryIDInPopupStatus { get { return Get(Pro, "DisplayBatteryIDInPopupStatus", false); } set { Set(Pro, "DisplayBatteryIDInPopupStatus", value); } }
        public static byte DigitsInPercent { get { return Get(Pro, "DigitsInPercent", (byte)1); } set { Set(Pro, "DigitsInPercent", value); } }

        public static bool ShowCriticalBatteryWarning { get { return Get(Pro, "ShowCriticalBatteryWarning", true); } set { Set(Pro, "ShowCriticalBatteryWarning", value); } }
        public static bool ShowLowBatteryWarning { get { return Get(Pro, "ShowLowBatteryWarning", true); } set { Set(Pro, "ShowLowBatteryWarning", value); } }
        public static bool ShowFullBatteryNotification { get { return Get(Pro, "ShowFullBatteryNotification", false); } set { Set(Pro, "ShowFullBatteryNotification", value); } }
        public static bool PlayCriticalBatteryAlarm { get { return Get(Pro, "PlayCriticalBatteryAlarm", false); } set { Set(Pro, "PlayCriticalBatteryAlarm", value); } }
        public static bool PlayLowBatteryAlarm { get { return Get(Pro, "PlayLowBatteryAlarm", false); } set { Set(Pro, "PlayLowBatteryAlarm", value); } }
        public static bool PlayFullBatteryAlarm { get { return Get(Pro, "PlayFullBatteryAlarm", false); } set { Set(Pro, "PlayFullBatteryAlarm", value); } }
        public static bool PlayCriticalBatterySpeakerBeep { get { return Get(Pro, "PlayCriticalBatterySpeakerBeep", false); } set { Set(Pro, "PlayCriticalBatterySpeakerBeep", value); } }
        public static bool PlayLowBatterySpeakerBeep { get { return Get(Pro, "PlayLowBatterySpeakerBeep", false); } set { Set(Pro, "PlayLowBatterySpeakerBeep", value); } }
        public static bool PlayFullBatterySpeakerBeep { get { return Get(Pro, "PlayFullBatterySpeakerBeep", false); } set { Set(Pro, "PlayFullBatterySpeakerBeep", value); } }
        public static string CustomCriticalBatteryAlarm { get { return Get(Pro, "CustomCriticalBatteryAlarm", string.Empty); } set { Set(Pro, "CustomCriticalBatteryAlarm", value); } }
        public static string CustomLowBatteryAlarm { get { return Get(Pro, "CustomLowBatteryAlarm", string.Empty); } set { Set(Pro, "CustomLowBatteryAlarm", value); } }
        public static string CustomFullBatteryAlarm { get { return Get(Pro, "CustomFullBatteryAlarm", string.Empty); } set { Set(Pro, "CustomFullBatteryAlarm", value); } }
        public static string CriticalBatteryCustomScript { get { return Get(Pro, "CriticalBatteryCustomScript", string.Empty); } set { Set(Pro, "CriticalBatteryCustomScript", value); } }
        public static string LowBatteryCustomScript { get { return Get(Pro, "LowBatteryCustomScript", string.Empty); } set { Set(Pro, "LowBatteryCustomScript", value); } }
        public static string FullBatteryCustomScript { get { return Get(Pro, "FullBatteryCustomScript", string.Empty); } set { Set(Pro, "FullBatteryCustomScript", value); } }
        public static bool AutoCloseNotification { get { return Get(Pro, "AutoCloseNotification", true); } set { Set(Pro, "AutoCloseNotification", value); } }
        public static uint AutoCloseNotificationTimeout { get { return Get(Pro, "AutoCloseNotificationTimeout", 300u); } set { Set(Pro, "AutoCloseNotificationTimeout", value); } }

        public static BatteryWarningType BatteryWarningType { get { return Get(Pro, "BatteryWarningType", BatteryWarningType.Percent); } set { Set(Pro, "BatteryWarningType", value); } }
        public static byte BatteryLowPercent { get { return Get(Pro, "BatteryLowPercent", (byte)30); } set { Set(Pro, "BatteryLowPercent", value); } }
        public static byte BatteryCriticalPercent { get { return Get(Pro, "BatteryCriticalPercent", (byte)15); } set { Set(Pro, "BatteryCriticalPercent", value); } }
        public static byte SoftMinimumPercent { get { return Get(Pro, "SoftMinimumPercent", (byte)5); } set { Set(Pro, "SoftMinimumPercent", value); } }
        public static byte BatteryFullPercent { get { return Get(Pro, "BatteryFullPercent", (byte)100); } set { Set(Pro, "BatteryFullPercent", value); } }
        public static ushort BatteryLowMinutes { get { return Get(Pro, "BatteryLowMinutes", (ushort)30); } set { Set(Pro, "BatteryLowMinutes", value); } }
        public static ushort BatteryCriticalMinutes { get { return Get(Pro, "BatteryCriticalMinutes", (ushort)15); } set { Set(Pro, "BatteryCriticalMinutes", value); } }

        public static string PowerSaving_SwitchPowerProfileOnBattery { get { return Get(Pro, "PowerSaving_SwitchPowerProfileOnBattery", string.Empty); } set { Set(Pro, "PowerSaving_SwitchPowerProfileOnBattery", value); } }
        public static string PowerSaving_SwitchPowerProfileOnPluggedIn { get { return Get(Pro, "PowerSaving_SwitchPowerProfileOnPluggedIn", string.Empty); } set { Set(Pro, "PowerSaving_SwitchPowerProfileOnPluggedIn", value); } }
        public static bool PowerSaving_DisableAero { get { return Get(Pro, "PowerSaving_DisableAero", false); } set { Set(Pro, "PowerSaving_DisableAero", value); } }
        public static bool PowerSaving_DisableAeroBelowAPercentage { get { return Get(Pro, "PowerSaving_DisableAeroBelowAPercentage", false); } set { Set(Pro, "PowerSaving_DisableAeroBelowAPercentage", value); } }
        public static byte PowerSaving_DisableAeroBelowPercent { get { return Get(Pro, "PowerSaving_DisableAeroBelowPercent", (byte)50); } set { Set(Pro, "PowerSaving_DisableAeroBelowPercent", value); } }

        public static bool Update_AutoUpdateEnabled { get { return Get(Pro, "Update_AutoUpdateEnabled", true); } set { Set(Pro, "Update_AutoUpdateEnabled", value); } }
        public static bool Update_CheckForBetaReleases { get { return Get(Pro, "Update_CheckForBetaReleases", false); } set { Set(Pro, "Update_CheckForBetaReleases", value); } }
        public static bool LogBatteryStatus { get { return Get(Pro, "LogBatteryStatus", false); } set { Set(Pro, "LogBatteryStatus", value); } }

        private static T Get<T>(string section, string name, T defaultValue) { return _store.GetSetting(section + name, defaultValue); }

        private static void Set<T>(string section, string name, T value) { _store.SaveSetting(section + name, value); }
    }
}
