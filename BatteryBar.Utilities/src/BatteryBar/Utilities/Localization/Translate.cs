/*
 * Serves the program's user-interface text through one static class backed by a single
 * LanguageManager held in a static field. The field initializer creates the manager first, and
 * then the static constructor will not finish unless the manager reports a selection, so the first
 * use of any member either finds a usable selection or fails. The management methods pass loading,
 * culture switching and path queries straight to that manager. Each text property calls GetText
 * with a key and an English default, and the lookup runs through the manager's current selection
 * at the moment of the read. A few properties instead choose between a Free and a Pro variant by
 * reading the license type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using BatteryBar.Utilities;
using BatteryBar.Utilities.Licensing;

namespace BatteryBar.Utilities.Localization
{
    /// <summary>
    /// Public interface for loading, managing, and using fresh BatteryBar translations.
    /// </summary>
    public static partial class Translate
    {
        /// <summary>
        /// Globally available instance of the backing language manager.
        /// </summary>
        static LanguageManager _translationsInstance = new LanguageManager();

       

        /// <summary>
        /// Static constructor checks whether the active localizer is available.
        /// </summary>
        static Translate()
        {
            // The static field initializer has already run when this body starts, so the manager
            // exists here. A null selection would make every GetText and TranslateBase call
            // dereference null, so the check stops that before any string can be requested.
            if (_translationsInstance.GetSelection() == null)
            {
                // An exception thrown from a static constructor reaches the first caller wrapped
                // in a TypeInitializationException. The runtime then leaves the type
                // uninitialized, so every later access to any Translate member throws again. That
                // includes LoadTranslations and SetActiveTranslation, so the program cannot reload
                // its way out of this state through this class.
                throw new Exception("The language resources were not accessible.  Check that the languages folder is in the same directory as the executable.");
            }
        }

        #region Public Properties


        /// <summary>
        /// Accessor for the list of available translations.
        /// </summary>
        public static List<CultureInfo> AvailableTranslations
        {
            // Nothing is cached on this side: each read asks the manager again, so the list
            // reflects whatever cultures the manager holds at that moment, for example after one
            // of the LoadTranslations overloads has run.
            get { return _translationsInstance.GetCultures(); }
        }
        #endregion
        #region Public Methods

     
        /// <summary>
        /// Sets the active translation.
        /// </summary>
        /// <param name="culture">The new active translation</param>
        public static void SetActiveTranslation(CultureInfo culture)
        {
            // The culture goes to the manager unchanged. The string accessors below look up
            // through the manager on every read, so text read after this call goes through the
            // manager's updated state. Text already copied into controls keeps the old language
            // until it is read again.
            _translationsInstance.SetCurrentCulture(culture);
        }

        /// <summary>
        /// Forces translations to load from the default location
        /// </summary>
        public static void LoadTranslations()
        {
            // Unlike the boolean overload below, this calls the manager's Reload rather than
            // LoadCultures. This class adds no logic around either call, so how the two differ is
            // decided entirely by the manager.
            _translationsInstance.Reload();
        }
        /// <summary>
        /// Forces translations to load from the default location
        /// </summary>
        public static void LoadTranslations(bool reload)
        {
            // The flag is passed straight to LoadCultures, and no check or fallback is added here,
            // so what true and false change depends only on the manager.
            _translationsInstance.LoadCultures(reload);
        }

        /// <summary>
        /// Accessor for getting the current language/culture settings
        /// </summary>
        public static CultureInfo GetCurrentTranslation()
        {
            // The culture is returned directly from the manager on each call with no local copy,
            // so it follows any change the manager records, such as one made through
            // SetActiveTranslation.
            return _translationsInstance.GetCurrentCulture();
        }

        /// <summary>
        /// Accessor for the file of the active translation
        /// </summary>
        public static string GetXMLFilename()
        {
            // The active file name comes from the manager on each call. This class neither stores
            // it nor checks that the file exists.
            return _translationsInstance.GetActiveFile();
        }

        /// <summary>
        /// Accessor for the directory holding the translations
        /// </summary>
        public static string GetTranslationsPath()
        {
            // The directory comes from the manager unchanged. The error text in the static
            // constructor expects the languages folder to sit beside the executable.
            return _translationsInstance.GetDirectory();
        }

        #endregion
        /// <summary>
        /// Looks a key up with no fallback text, through the selection's Translate method. GetText,
        /// by contrast, always supplies an English default alongside the key.
        /// </summary>
        private static string TranslateBase(string key)
        {
            // GetSelection is called again for every lookup, so this reaches whichever selection
            // the manager holds at that moment rather than one captured earlier.
            return _translationsInstance.GetSelection().Translate(key);
        }

        /// <summary>
        /// Internal rather than private, so other types in the same assembly can look up keys that
        /// have no property here by supplying their own key and default text.
        /// </summary>
        internal static string GetText(string key , string defaultText)
        {
            // Nothing is cached. For example, reading Button_Save before and after a
            // SetActiveTranslation call performs two separate lookups, each against the selection
            // current at that time. The English literal is always passed along as the default.
            return _translationsInstance.GetSelection().LookupOrDefault(key, defaultText);
        }
        /// <summary>
        /// Despite its parameter names, this chooses by license type, not by a beta flag. The
        /// callers below pass the Free variant first and the Pro variant second. Both arguments are
        /// evaluated before the call, so both keys are looked up on every read even though only one
        /// result is returned.
        /// </summary>
        private static string BetaText(string productVersion, string betaVersion)
        {
            // LicenseManager.Instance is read on every call, so a license change shows on the next
            // read of a composed property without any reload. With the defaults, a Free license
            // gives "About BatteryBar" for the context-menu entry, and any other LicenseType gives
            // "About BatteryBar Pro".
            if (LicenseManager.Instance.LicenseType == LicenseType.Free)
                return productVersion;
            else
                return betaVersion;
        }

        #region Propery Accessors
        /// <summary>
        /// Keyed accessors like this one pass a string literal matching their own property name as
        /// the key. The literal, not the property name, is what gets looked up, so renaming the
        /// property leaves lookups unchanged, while editing the literal changes which key is
        /// requested.
        /// </summary>
        public static string BatteryBar_SingleInstance
        {
            get { return GetText("BatteryBar_SingleInstance", @"The application is already running on this computer."); }
        }

        /// <summary>
        /// Read fresh on each access, so a caption built from it after a culture change shows the
        /// new selection's text.
        /// </summary>
        public static string MessageBox_Error
        {
            get { return GetText("MessageBox_Error", @"BatteryBar Error"); }
        }

        public static string Unknown
        {
            // Shares its English default with AboutForm_UnknownUser, but the two use separate
            // keys, so a translation can word them differently.
            get { return GetText("Unknown", @"Unknown"); }
        }

        // Settings ============================================================
        public static string Settings_LoadError
        {
            // The settings load and save errors are separate keys, so profile save failures and
            // general save failures can be told apart in any language.
            get { return GetText("Settings_LoadError", @"Unable to load settings."); }
        }

        public static string Settings_SaveProfilesError
        {
            get { return GetText("Settings_SaveProfilesError", @"Unable to save battery profile settings."); }
        }

        public static string Settings_SaveError
        {
            get { return GetText("Settings_SaveError", @"Unable to save settings."); }
        }

        public static string ErrorNotification_Title
        {
            // Title, message and button text of the error notification are three independent keys,
            // and each falls back to its own English default on its own.
            get { return GetText("ErrorNotification_Title", @"BatteryBar Has Experience a Critical Error"); }
        }

        public static string ErrorNotification_Message
        {
            get { return GetText("ErrorNotification_Message", @"Details :"); }
        }

        public static string ErrorNotification_SubmitErrorReport
        {
            get { return GetText("ErrorNotification_SubmitErrorReport", @"Submit Error Details"); }
        }

        public static string BatteryManager_GetSystemBatteriesError
        {
            // A plain message with no placeholder; any detail about the failure has to be added by
            // the caller around this text.
            get { return GetText("BatteryManager_GetSystemBatteriesError", @"Could not get system batteries."); }
        }

        // BatteryBar ==========================================================
        public static string BatteryBar_OnAC
        {
            // The AC and no-battery status words are short and separate keys, so a translation can
            // choose wording that fits a narrow bar.
            get { return GetText("BatteryBar_OnAC", @"Plugged in"); }
        }

        public static string BatteryBar_NoBattery
        {
            get { return GetText("BatteryBar_NoBattery", @"No battery"); }
        }

        /// <summary>
        /// Composed accessor: it carries DoNotTranslate and has no key of its own. Its text always
        /// comes from one of the two keyed properties that follow, chosen by BetaText.
        /// </summary>
        [DoNotTranslate]
        public static string BatteryBar_ContextMenu_About
        {
            get { return BetaText(BatteryBar_ContextMenu_AboutFree, BatteryBar_ContextMenu_AboutPro)
                ; }
        }
        public static string BatteryBar_ContextMenu_AboutFree
        {
            // Read by BatteryBar_ContextMenu_About above when the license type is Free. It is also
            // looked up there in the Pro case, because both arguments are evaluated.
            get { return GetText("BatteryBar_ContextMenu_AboutFree", @"About BatteryBar"); }
        }

        public static string BatteryBar_ContextMenu_AboutPro
        {
            // Read by BatteryBar_ContextMenu_About above for any license type other than Free.
            get { return GetText("BatteryBar_ContextMenu_AboutPro", @"About BatteryBar Pro"); }
        }

        public static string BatteryBar_ContextMenu_Preferences
        {
            get { return GetText("BatteryBar_ContextMenu_Preferences", @"Preferences"); }
        }

        public static string BatteryBar_ContextMenu_BatteryProfile
        {
            get { return GetText("BatteryBar_ContextMenu_BatteryProfile", @"Calibrate Battery Profile"); }
        }

        public static string BatteryBar_ContextMenu_UpgradeToPro
        {
            get { return GetText("BatteryBar_ContextMenu_UpgradeToPro", @"Upgrade to Pro"); }
        }

        public static string BatteryBar_ContextMenu_ActivateTrial
        {
            // Offers the trial, while UpgradeToPro offers the purchase. These are different keys
            // with different defaults.
            get { return GetText("BatteryBar_ContextMenu_ActivateTrial", @"Activate Free Pro Version"); }
        }

        public static string BatteryBar_ContextMenu_TrialDaysRemaining
        {
            // Holds a {0} placeholder for the caller's value; formatting with 14 gives "Pro
            // Version: 14 days remaining". A translation that drops {0} just loses the number,
            // while one that adds {1} makes string.Format throw a FormatException when given one
            // argument.
            get { return GetText("BatteryBar_ContextMenu_TrialDaysRemaining", @"Pro Version: {0} days remaining"); }
        }

        public static string BatteryBar_ContextMenu_EnableLogging
        {
            get { return GetText("BatteryBar_ContextMenu_EnableLogging", @"Enable Logging"); }
        }

        public static string BatteryBar_ContextMenu_AlwaysOnTop
        {
            get { return GetText("BatteryBar_ContextMenu_AlwaysOnTop", @"Always On Top"); }
        }

        public static string BatteryBar_ContextMenu_Exit
        {
            get { return GetText("BatteryBar_ContextMenu_Exit", @"Exit BatteryBar"); }
        }

        public static string BatteryBar_ContextMenu_CloseToolbar
        {
            get { return GetText("BatteryBar_ContextMenu_CloseToolbar", @"Close Toolbar"); }
        }

        public static string BatteryBar_ContextMenu_ChangePowerSchemeError
        {
            // Shown when switching the power scheme fails. It has no placeholder, so the scheme
            // name is not part of the message.
            get { return GetText("BatteryBar_ContextMenu_ChangePowerSchemeError", @"Unable to set power scheme."); }
        }

        // PopupStatus Window ==================================================
        [DoNotTranslate]
        public static string PopupStatus_Title
        {
            get { return BetaText(PopupStatus_TitleFree, PopupStatus_TitlePro);  }
        }

        public static string PopupStatus_TitleFree
        {
            // With the defaults, the popup title reads "BatteryBar" for a Free license and
            // "BatteryBar Pro" otherwise; translations can change each variant separately.
            get { return GetText("PopupStatus_TitleFree", @"BatteryBar"); }
        }
        public static string PopupStatus_TitlePro
        {
            get { return GetText("PopupStatus_TitlePro", @"BatteryBar Pro"); }
        }
        public static string PopupStatus_FullRuntime
        {
            get { return GetText("PopupStatus_FullRuntime", @"full runtime"); }
        }

        public static string PopupStatus_Percent
        {
            get { return GetText("PopupStatus_Percent", @"Percent Full"); }
        }

        public static string PopupStatus_Capacity
        {
            get { return GetText("PopupStatus_Capacity", @"Capacity"); }
        }

        public static string PopupStatus_CapacityData
        {
            // Two placeholders: formatting with 45000 and 60000 gives "45000 mWh / 60000 mWh". The
            // indices pick arguments, not positions, so a translation may reorder them. Braces
            // meant to appear literally must be doubled as {{ and }} in any translated format
            // string, or formatting fails.
            get { return GetText("PopupStatus_CapacityData", @"{0} mWh / {1} mWh"); }
        }

        public static string PopupStatus_DischargeRate
        {
            get { return GetText("PopupStatus_DischargeRate", @"Discharge rate"); }
        }

        public static string PopupStatus_ChargeRate
        {
            get { return GetText("PopupStatus_ChargeRate", @"Charge rate"); }
        }

        public static string PopupStatus_Estimated
        {
            // The parentheses are part of the default text, so a translation supplies its own
            // brackets or none.
            get { return GetText("PopupStatus_Estimated", @"(estimated)"); }
        }

        public static string PopupStatus_AC
        {
            get { return GetText("PopupStatus_AC", @"AC"); }
        }

        public static string PopupStatus_Battery
        {
            get { return GetText("PopupStatus_Battery", @"Battery"); }
        }

        public static string PopupStatus_TimeRemaining
        {
            get { return GetText("PopupStatus_TimeRemaining", @"Time remaining"); }
        }

        public static string PopupStatus_BatteryWear
        {
            get { return GetText("PopupStatus_BatteryWear", @"Battery wear"); }
        }

        public static string PopupStatus_BatteryWearData
        {
            // The default is only the placeholder, so formatting with "12%" returns exactly "12%".
            // A translation can wrap the value in words of its own, as long as it keeps {0}.
            get { return GetText("PopupStatus_BatteryWearData", @"{0}"); }
        }

        public static string PopupStatus_ElapsedTime
        {
            get { return GetText("PopupStatus_ElapsedTime", @"Time elapsed since last charge"); }
        }

        public static string PopupStatus_ElapsedTimeData
        {
            // Formatting with 3 gives "3 hours ago". The plural is fixed in the text, so 1 still
            // reads "1 hours ago" unless the caller chooses another string.
            get { return GetText("PopupStatus_ElapsedTimeData", @"{0} hours ago"); }
        }

        public static string PopupStatus_Calculating
        {
            get { return GetText("PopupStatus_Calculating", @"calculating..."); }
        }

        public static string PopupStatus_Charging
        {
            get { return GetText("PopupStatus_Charging", @"Charging"); }
        }

        public static string PopupStatus_Charged
        {
            // The percent sign is literal text. In composite format strings only braces are
            // special, so this default would pass through string.Format unchanged.
            get { return GetText("PopupStatus_Charged", @"100% Charged"); }
        }

        public static string PopupStatus_Discharging
        {
            get { return GetText("PopupStatus_Discharging", @"Discharging"); }
        }

        public static string PopupStatus_Connected
        {
            get { return GetText("PopupStatus_Connected", @"Connected"); }
        }

        public static string PopupStatus_Disconnected
        {
            get { return GetText("PopupStatus_Disconnected", @"Disconnected"); }
        }		

        public static string PopupStatus_NoBatteriesDetected
        {
            // The angle-bracket markers are part of the returned text and should be kept or
            // replaced by the translation.
            get { return GetText("PopupStatus_NoBatteriesDetected", @"<< No batteries detected >>"); }
        }

        // Updater strings
        public static string Update_BatteryBarUpdate
        {
            // Formatting with "BatteryBar Pro" gives "BatteryBar Pro Update"; the product name is
            // supplied by the caller rather than fixed in the text.
            get { return GetText("Update_BatteryBarUpdate", @"{0} Update"); }
        }

        public static string Update_NoUpdateAvailable
        {
            // A regular literal rather than a verbatim @ literal, so \n is a real newline and the
            // message shows as two lines. Written with @, the backslash and n would appear as
            // text.
            get { return GetText("Update_NoUpdateAvailable", "BatteryBar is up-to-date.\nYou are using the latest version."); }
        }

        /// <summary>
        /// The \n\n pair leaves a blank line before the notes. Formatting with "2.1" and "Fixes"
        /// ends the text with "Release notes:" followed by "Fixes" on the next line.
        /// </summary>
        public static string Update_ReleaseVersionAvailable
        {
            // {0} is the version and {1} the release notes. A translation should keep both indices,
            // because a placeholder number beyond the supplied arguments makes string.Format throw
            // a FormatException.
            get { return GetText("Update_ReleaseVersionAvailable", "A new release is available.\nVersion {0} is ready to download!\n\nRelease notes:\n{1}"); }
        }

        public static string Update_BetaVersionAvailable
        {
            // This follows the same rules as the release text above: {0} and {1} must survive
            // translation.
            get { return GetText("Update_BetaVersionAvailable", "A new beta release is available!\nVersion {0} is ready to download!\n\nRelease notes:\n{1}"); }
        }

        public static string Update_ErrorDownloading
        {
            // Returned exactly as written; any further wording the caller wants must be added
            // around it.
            get { return GetText("Update_ErrorDownloading", @"There was an error downloading the"); }
        }

        public static string Update_NotificationTitle
        {
            get { return GetText("Update_NotificationTitle", @"BatteryBar Update Available!"); }
        }

        public static string Update_NotificationBetaWarning
        {
            // The beta warning, install hint and read-more hint are separate keys, so a
            // notification can combine whichever of them apply.
            get { return GetText("Update_NotificationBetaWarning", @"Please use caution."); }
        }

        public static string Update_NotificationInstallUpdate
        {
            get { return GetText("Update_NotificationInstallUpdate", @"Double-click to install update."); }
        }

        public static string Update_NotificationReadMore
        {
            get { return GetText("Update_NotificationReadMore", @"Double-click to read more."); }
        }

        public static string Update_NotificationErrorOpeningLink
        {
            get { return GetText("Update_NotificationErrorOpeningLink", @"Error opening release notes."); }
        }

        public static string Update_InstallInProgress
        {
            // The install and download progress texts each end with three dots inside the default
            // string, not added by code.
            get { return GetText("Update_InstallInProgress", @"Installation in progress..."); }
        }
        public static string Update_Downloading
        {
            get { return GetText("Update_Downloading", @"Downloading update..."); }
        }


        // LowBatteryPopup Window =============================================
        public static string LowBatteryPopup_Title
        {
            // The low, critical and full popups each use their own title and message key pair,
            // read fresh when a popup asks for them.
            get { return GetText("LowBatteryPopup_Title", @"Low Battery"); }
        }

        public static string LowBatteryPopup_Message
        {
            get { return GetText("LowBatteryPopup_Message", @"Warning, battery is low."); }
        }

        // CriticalBatteryPopup Window ========================================
        public static string CriticalBatteryPopup_Title
        {
            get { return GetText("CriticalBatteryPopup_Title", @"Critical Battery"); }
        }

        public static string CriticalBatteryPopup_Message
        {
            get { return GetText("CriticalBatteryPopup_Message", @"Warning, battery is critically low."); }
        }

        // FullBatteryPopup Window ============================================
        public static string FullBatteryPopup_Title
        {
            get { return GetText("FullBatteryPopup_Title", @"Fully Charged"); }
        }

        public static string FullBatteryPopup_Message
        {
            get { return GetText("FullBatteryPopup_Message", @"Battery is fully charged."); }
        }

        // Others ============================================
        public static string Button_Close
        {
            // The shared button labels are keyed by their own names, so one translation entry
            // covers every form that reads it.
            get { return GetText("Button_Close", @"Close"); }
        }

        public static string Button_Save
        {
            get { return GetText("Button_Save", @"Save"); }
        }

        public static string Button_Cancel
        {
            get { return GetText("Button_Cancel", @"Cancel"); }
        }

        public static string Button_Choose
        {
            get { return GetText("Button_Choose", @"Choose"); }
        }

        public static string Button_CheckForUpdates
        {
            get { return GetText("Button_CheckForUpdates", @"Check for Updates"); }
        }

        // AboutForm Window ============================================
        [DoNotTranslate]
        public static string AboutForm_FormTitle
        {
            get { return BetaText(AboutForm_FormTitleFree , AboutForm_FormTitlePro)  ; }
        }

        public static string AboutForm_FormTitleFree 
        {
            get { return GetText("AboutForm_FormTitleFree", @"About BatteryBar "); }
        }
        public static string AboutForm_FormTitlePro
        {
            get { return GetText("AboutForm_FormTitlePro", @"About BatteryBar Pro"); }
        }
        /// <summary>
        /// Composed accessor: a Free license yields the BatteryBarTitleFree text, "BatteryBar" by
        /// default, and any other type yields the Pro text, "BatteryBar Pro" by default.
        /// </summary>
        [DoNotTranslate]
        public static string AboutForm_BatteryBarTitle
        {
            get {return BetaText(AboutForm_BatteryBarTitleFree, AboutForm_BatteryBarTitlePro) ; }
        }
        public static string AboutForm_BatteryBarTitleFree
        {
            get { return GetText("AboutForm_BatteryBarTitleFree", @"BatteryBar"); }
        }
        public static string AboutForm_BatteryBarTitlePro
        {
            get { return GetText("AboutForm_BatteryBarTitlePro", @"BatteryBar Pro"); }
        }

        public static string AboutForm_Version
        {
            // Only the label; the version number itself is not part of this string and must be
            // placed next to it by the caller.
            get { return GetText("AboutForm_Version", @"Version"); }
        }

        public static string AboutForm_Author
        {
            get { return GetText("AboutForm_Author", @"Alex Morgan"); }
        }

        public static string AboutForm_Description
        {
            // A regular literal with single quotes inside, which need no escaping in C#. It has no
            // placeholders, so braces never need doubling here.
            get { return GetText("AboutForm_Description", "Evolved from the now retired 'Power Bar' battery utility application, BatteryBar is a 100% open source application which brings the functionality of Power Bar to Windows Vista and Windows 7 users."); }
        }

        public static string AboutForm_LinkHomepage
        {
            get { return GetText("AboutForm_LinkHomepage", @"Homepage"); }
        }

        public static string AboutForm_LinkForum
        {
            get { return GetText("AboutForm_LinkForum", @"Forum"); }
        }
        public static string AboutForm_LinkUservoice
        {
            get { return GetText("AboutForm_LinkUservoice", @"Make a Suggestion"); }
        }

        /// <summary>
        /// AboutForm_Pro_UpgradeToPro shares its English default with
        /// UpgradeForm_PurchaseBatteryBarPro, but the keys differ, so each can be translated
        /// separately.
        /// </summary>
        public static string AboutForm_Pro_UpgradeToPro
        {
            get { return GetText("AboutForm_Pro_UpgradeToPro", @"Upgrade to BatteryBar Pro"); }
        }

        public static string AboutForm_Pro_BulletNotifications
        {
            get { return GetText("AboutForm_Pro_BulletNotifications", @"Enable battery notifications"); }
        }

        public static string AboutForm_Pro_BulletPreferences
        {
            get { return GetText("AboutForm_Pro_BulletPreferences", @"Open preferences window"); }
        }

        public static string AboutForm_Pro_BulletMoreFeatures
        {
            get { return GetText("AboutForm_Pro_BulletMoreFeatures", @"Unlock more features in full version"); }
        }

        public static string AboutForm_Pro_UpgradeNow
        {
            get { return GetText("AboutForm_Pro_UpgradeNow", @"Upgrade Now"); }
        }

        public static string AboutForm_Pro_DeactivateLicense
        {
            get { return GetText("AboutForm_Pro_DeactivateLicense", @"Deactivate License"); }
        }

        public static string AboutForm_Pro_LicensedTo
        {
            get { return GetText("AboutForm_Pro_LicensedTo", @"Licensed to"); }
        }

        public static string AboutForm_Pro_LicenseExpires
        {
            // Label only; the expiry value or the lifetime text is chosen and placed by the
            // caller.
            get { return GetText("AboutForm_Pro_LicenseExpires", @"License expires"); }
        }

        public static string AboutForm_Pro_LifetimeLicense
        {
            get { return GetText("AboutForm_Pro_LifetimeLicense", @"Lifetime License"); }
        }

        public static string AboutForm_UnknownUser
        {
            // Same default as Unknown above, under a separate key, so it can be worded for a user
            // name specifically.
            get { return GetText("AboutForm_UnknownUser", @"Unknown"); }
        }

        // SettingsForm Window =========================================
        public static string SettingsForm_FormTitle
        {
            // From here on most defaults are regular literals without @; none of these contain
            // escapes, so the text is the same either way.
            get { return GetText("SettingsForm_FormTitle", "BatteryBar - Preferences"); }
        }

        public static string SettingsForm_Header
        {
            // The closing brace on the next line is only layout; the getter still returns the
            // GetText result.
            get { return GetText("SettingsForm_Header", "Set Your Preferences"); 
                }
        }

        public static string SettingsForm_TabGeneral
        {
            get { return GetText("SettingsForm_TabGeneral", "General"); }
        }
		
        public static string SettingsForm_TabDisplay
        {
            get { return GetText("SettingsForm_TabDisplay", "Display"); }
        }

        public static string SettingsForm_TabNotifications
        {
            get { return GetText("SettingsForm_TabNotifications", "Notifications"); }
        }

        public static string SettingsForm_TabLevels
        {
            get { return GetText("SettingsForm_TabLevels", "Levels"); }
        }

        public static string SettingsForm_TabPowerSaving
        {
            get { return GetText("SettingsForm_TabPowerSaving", "Power Saving"); }
        }

        public static string SettingsForm_TabTools
        {
            get { return GetText("SettingsForm_TabTools", "Tools"); }
        }

        public static string SettingsForm_GeneralGroup
        {
            get { return GetText("SettingsForm_GeneralGroup", "General Properties"); }
        }

        public static string SettingsForm_GeneralLanguage
        {
            get { return GetText("SettingsForm_GeneralLanguage", "Language"); }
        }

        public static string SettingsForm_GeneralTooltip
        {
            get { return GetText("SettingsForm_GeneralTooltip", "BatteryBar menubar text:"); }
        }

        public static string SettingsForm_GeneralStatisticalTime
        {
            // Two placeholders: formatting with 5 and 1 gives "...a 5-minute rolling statistic
            // based on the last 1 minute(s) the battery was in use." Both indices must survive
            // translation.
            get { return GetText("SettingsForm_GeneralStatisticalTime", "BatteryBar estimated time remaining is calculated using a {0}-minute rolling statistic based on the last {1} minute(s) the battery was in use."); }
        }

        public static string SettingsForm_GeneralUseSeparateProfiles
        {
            get { return GetText("SettingsForm_GeneralUseSeparateProfiles", "Use separate battery profiles for each AC and DC mode."); }
        }

        public static string SettingsForm_GeneralUseAlternateBatteryID
        {
            get { return GetText("SettingsForm_GeneralUseAlternateBatteryID", "Identify battery by model and serial number. (restart required)"); }
        }

        public static string SettingsForm_GeneralHideBatteryBarWhenCharged
        {
            get { return GetText("SettingsForm_GeneralHideBatteryBarWhenCharged", "Hide BatteryBar when battery is charged and machine is plugged in."); }
        }

        public static string SettingsForm_GeneralForceRateEstimation
        {
            // The single quotes frame the placeholder; formatting with "Discharge rate" gives
            // "Manually estimate 'Discharge rate' when the system isn't reporting it."
            get { return GetText("SettingsForm_GeneralForceRateEstimation", "Manually estimate '{0}' when the system isn't reporting it."); }
        }

        public static string SettingsForm_DisplayGroup
        {
            get { return GetText("SettingsForm_DisplayGroup", "Display Properties"); }
        }

        public static string SettingsForm_DisplayAlternate
        {
            // The text describes hiding the charge indicator, which differs from the property
            // name; only the key literal matters for lookups.
            get { return GetText("SettingsForm_DisplayAlternate", "Hide charge indicator."); }
        }

        public static string SettingsForm_DisplayShowPercentRemainingWhenCharged
        {
            get { return GetText("SettingsForm_DisplayShowPercentRemainingWhenCharged", "Display percent full when battery is charged."); }
        }

        public static string SettingsForm_DisplayShowDualBatteryStatusPopup
        {
            get { return GetText("SettingsForm_DisplayShowDualBatteryStatusPopup", "Show status of both batteries when using dual batteries."); }
        }

        public static string SettingsForm_DisplayBatteryIDInStatusPopup
        {
            get { return GetText("SettingsForm_DisplayBatteryIDInStatusPopup", "Use battery name in the status popup."); }
        }

        public static string SettingsForm_DisplayBatteryBarFontLabel
        {
            get { return GetText("SettingsForm_DisplayBatteryBarFontLabel", "BatteryBar Font:"); }
        }

        public static string SettingsForm_DisplayPercentagePrecision
        {
            get { return GetText("SettingsForm_DisplayPercentagePrecision", "Round percentages to the nearest:"); }
        }

        public static string SettingsForm_DisplayPercentagePrecisionDigits
        {
            // Formatting with 5 gives "(Rounds up to next whole percentage when less than
            // 5/100th)". The slash is literal, and only the braces form a format item.
            get { return GetText("SettingsForm_DisplayPercentagePrecisionDigits", "(Rounds up to next whole percentage when less than {0}/100th)"); }
        }

        public static string SettingsForm_DisplayInformationGroup
        {
            get { return GetText("SettingsForm_DisplayInformationGroup", "Status Window Content"); }
        }

        public static string SettingsForm_DisplayInformationTimeRemaining
        {
            // Same English default as PopupStatus_TimeRemaining but a separate key, so settings
            // labels and popup labels can be translated differently.
            get { return GetText("SettingsForm_DisplayInformationTimeRemaining", "Time remaining"); }
        }

        public static string SettingsForm_DisplayInformationTimeFinished
        {
            // Shares its default with PopupStatus_ElapsedTime under a different key.
            get { return GetText("SettingsForm_DisplayInformationTimeFinished", "Time elapsed since last charge"); }
        }

        public static string SettingsForm_DisplayInformationPercentRemaining
        {
            get { return GetText("SettingsForm_DisplayInformationPercentRemaining", "Percent remaining"); }
        }

        public static string SettingsForm_DisplayInformationDischargeRate
        {
            // Another repeated default, matching PopupStatus_DischargeRate; the capacity label
            // below likewise repeats PopupStatus_Capacity.
            get { return GetText("SettingsForm_DisplayInformationDischargeRate", "Discharge rate"); }
        }

        public static string SettingsForm_DisplayInformationCapacity
        {
            get { return GetText("SettingsForm_DisplayInformationCapacity", "Capacity"); }
        }

        public static string SettingsForm_NotificationsGroup
        {
            get { return GetText("SettingsForm_NotificationsGroup", "Notification Properties"); }
        }

        public static string SettingsForm_NotificationsShowPopup
        {
            get { return GetText("SettingsForm_NotificationsShowPopup", "Popup on alert"); }
        }

        public static string SettingsForm_NotificationsAudioAlert
        {
            get { return GetText("SettingsForm_NotificationsAudioAlert", "Play sound on alert"); }
        }

        public static string SettingsForm_NotificationsCustomAudioAlert
        {
            // The list of extensions in parentheses is plain text inside the default and is not
            // used here to filter files.
            get { return GetText("SettingsForm_NotificationsCustomAudioAlert", "Audio alert sound file (WMA,MP3,WAV):"); }
        }

        public static string SettingsForm_NotificationsCustomScript
        {
            // The "(*.bat)" pattern is plain text in the label; nothing in this class enforces the
            // file type.
            get { return GetText("SettingsForm_NotificationsCustomScript", "When battery level falls below critical, run this script (*.bat):"); }
        }

        public static string SettingsForm_NotificationsAudioAlertBeep
        {
            get { return GetText("SettingsForm_NotificationsAudioAlertBeep", "Beep"); }
        }

        public static string SettingsForm_NotificationsCriticalBattery
        {
            get { return GetText("SettingsForm_NotificationsCriticalBattery", "Critical Battery"); }
        }

        public static string SettingsForm_NotificationsLowBattery
        {
            // Same default as LowBatteryPopup_Title under a different key; the critical and full
            // labels nearby mirror their popup titles the same way.
            get { return GetText("SettingsForm_NotificationsLowBattery", "Low Battery"); }
        }

        public static string SettingsForm_NotificationsFullBattery 
        {
            get { return GetText("SettingsForm_NotificationsFullBattery", "Full Battery"); }
        }

        public static string SettingsForm_NotificationsAutoClose
        {
            get { return GetText("SettingsForm_NotificationsAutoClose", "Close popup when condition is resolved"); }
        }

        public static string SettingsForm_NotificationsAutoCloseSeconds
        {
            // A label ending in a colon, with no placeholder; the number of seconds is shown by a
            // separate control, not formatted into this string.
            get { return GetText("SettingsForm_NotificationsAutoCloseSeconds", "Close popup automatically after:"); }
        }

        public static string SettingsForm_LevelsOnPercent
        {
            get { return GetText("SettingsForm_LevelsOnPercent", "Levels On Percent"); }
        }

        public static string SettingsForm_LevelsOnTime
        {
            get { return GetText("SettingsForm_LevelsOnTime", "Levels On Time"); }
        }

        public static string SettingsForm_LevelsGroup
        {
            get { return GetText("SettingsForm_LevelsGroup", "Low/Critical Notification Levels"); }
        }

        public static string SettingsForm_LevelsLowCriticalLevels
        {
            // The quoted level names inside the default are plain text, not references to other
            // keys.
            get { return GetText("SettingsForm_LevelsLowCriticalLevels", "Your battery percentage level settings for 'Low' and 'Critical' battery alerts"); }
        }

        public static string SettingsForm_LevelsLowBattery 
        {
            get { return GetText("SettingsForm_LevelsLowBattery", "Low:"); }
        }

        public static string SettingsForm_LevelsCriticalBattery
        {
            get { return GetText("SettingsForm_LevelsCriticalBattery", "Critical:"); }
        }

        public static string SettingsForm_LevelsMinimumBattery
        {
            get { return GetText("SettingsForm_LevelsMinimumBattery", "Minimum:"); }
        }

        public static string SettingsForm_LevelsFullBattery
        {
            // The default "Maximum:" differs from the word in the property name; lookups depend
            // only on the key literal, not on how the text reads.
            get { return GetText("SettingsForm_LevelsFullBattery", "Maximum:"); }
        }

        public static string SettingsForm_LevelsMinutesRemaining
        {
            // Formatting with 30 gives "30 minutes remaining".
            get { return GetText("SettingsForm_LevelsMinutesRemaining", "{0} minutes remaining"); }
        }

        public static string SettingsForm_PowerSavingOnBatteryGroup
        {
            get { return GetText("SettingsForm_PowerSavingOnBatteryGroup", "On Battery Power Saver"); }
        }

        public static string SettingsForm_PowerSavingPluggedInGroup
        {
            get { return GetText("SettingsForm_PowerSavingPluggedInGroup", "On AC (Plugged in) Power Saver"); }
        }

        public static string SettingsForm_PowerSavingChangeScheme
        {
            // Formatting with "Balanced" gives "Change to Balanced Power Plan"; the plan name
            // comes from the caller, so a translation only needs to position {0}.
            get { return GetText("SettingsForm_PowerSavingChangeScheme", "Change to {0} Power Plan"); }
        }

        public static string SettingsForm_PowerSavingDisableAero
        {
            get { return GetText("SettingsForm_PowerSavingDisableAero", "Disable Aero when power level is low"); }
        }

        public static string SettingsForm_PowerSavingDisableAeroBelowPercent
        {
            // Label only; the percentage threshold appears in a separate control next to it.
            get { return GetText("SettingsForm_PowerSavingDisableAeroBelowPercent", "Disable Aero when battery is below"); }
        }

        public static string SettingsForm_ToolsGroup
        {
            get { return GetText("SettingsForm_ToolsGroup", "Additional Tools"); }
        }

        public static string SettingsForm_ToolsResetSettings
        {
            // The default ends with a space, and it is returned as part of the text.
            get { return GetText("SettingsForm_ToolsResetSettings", "Reset BatteryBar settings to default. "); }
        }

        public static string SettingsForm_ToolsResetProfiles
        {
            get { return GetText("SettingsForm_ToolsResetProfiles", "Reset battery profiles (clear debugging history)."); }
        }

        public static string SettingsForm_ToolsAutoUpdate
        {
            get { return GetText("SettingsForm_ToolsAutoUpdate", "Check for updates automatically."); }
        }

        public static string SettingsForm_ToolsUpdateBeta
        {
            get { return GetText("SettingsForm_ToolsUpdateBeta", "Update me to beta versions."); }
        }

        public static string SettingsForm_ToolsLogBatteryStatus
        {
            get { return GetText("SettingsForm_ToolsLogBatteryStatus", "Write a log of battery information to disk."); }
        }

        public static string SettingsForm_ToolsOpenLogFileFolder
        {
            get { return GetText("SettingsForm_ToolsOpenLogFileFolder", "Open BatteryBar event and error log folder."); }
        }

        public static string SettingsForm_ToolsOpenLogFileFolderError
        {
            get { return GetText("SettingsForm_ToolsOpenLogFileFolderError", "Could not open BatteryBar event and error log folder."); }
        }

        public static string SettingsForm_ToolsTheme
        {
            get { return GetText("SettingsForm_ToolsTheme", "Theme:"); }
        }

        public static string SettingsForm_UpdateResetSettings
        {
            // The reset confirmations are phrased as yes/no questions; the dialog buttons come
            // from elsewhere.
            get { return GetText("SettingsForm_UpdateResetSettings", "Do you really want to reset all your settings to default?"); }
        }

        public static string SettingsForm_UpdateResetProfiles
        {
            get { return GetText("SettingsForm_UpdateResetProfiles", "The debugging history for each battery will be cleared. Do you really want to do this?"); }
        }

        public static string SettingsForm_FontSelectionError
        {
            // A plain message; it does not include the font size or limit.
            get { return GetText("SettingsForm_FontSelectionError", "Selected font is too tall."); }
        }
		
        // UpgradeForm Window =========================================
        public static string UpgradeForm_Title
        {
            get { return GetText("UpgradeForm_Title", "BatteryBar Product License"); }
        }

        public static string UpgradeForm_LicenseKey
        {
            // Label only; the key value itself is never formatted into this string.
            get { return GetText("UpgradeForm_LicenseKey", "License Key"); }
        }

        public static string UpgradeForm_VerifyingLicense
        {
            get { return GetText("UpgradeForm_VerifyingLicense", "Verifying Product License..."); }
        }

        public static string UpgradeForm_UpgradeSuccess
        {
            get { return GetText("UpgradeForm_UpgradeSuccess", "Your BatteryBar product license has been successfully verified."); }
        }

        public static string UpgradeForm_ThankYou
        {
            get { return GetText("UpgradeForm_ThankYou", "Thank you for trying BatteryBar."); }
        }

        public static string UpgradeForm_RegisterBatteryBarPro
        {
            get { return GetText("UpgradeForm_RegisterBatteryBarPro", "Register BatteryBar Pro for Free Trial"); }
        }

        public static string UpgradeForm_PurchaseBatteryBarPro
        {
            get { return GetText("UpgradeForm_PurchaseBatteryBarPro", "Upgrade to BatteryBar Pro"); }
        }

        public static string UpgradeForm_RequestOfflineCode
        {
            get { return GetText("UpgradeForm_RequestOfflineCode", "Request Offline activation code"); }
        }

        public static string UpgradeForm_RequestOfflineCodeError
        {
            // One message covers both connection failures and invalid keys; it carries no
            // placeholder to say which one happened.
            get { return GetText("UpgradeForm_RequestOfflineCodeError", "The Offline activation code could not be generated due to internet connection error or invalid license key."); }
        }
		
        public static string UpgradeForm_RequiresInternet
        {
            get { return GetText("UpgradeForm_RequiresInternet", "This feature requires internet connection."); }
        }
        public static string OfflineActivationForm_Title
		{
            get { return GetText("OfflineActivationForm_Title", "BatteryBar Offline Activation"); }
        }

        public static string OfflineActivationForm_Instructions
		{
            // A regular literal, so each \n\n puts a blank line between the numbered steps. The
            // step numbers are inside the text, so a translation must keep its own numbering in
            // line with the steps.
            get { return GetText("OfflineActivationForm_Instructions", "1. Copy offline code to clipboard by clicking button below. \n\n2. Go to offline activation page: http://activation.example/offline-activation. \n\n3. Paste offline code in the client (already in your browser clipboard), check Captcha and press the Send button. \n\n4. Copy new Offline Activation Code (KEY) and return to software. \n\n5. Paste activation code below."); }
        }
		
        public static string License_Success
        {
            get { return GetText("License_Success", "License successfully verified."); }
        }

        public static string License_Unknown
        {
            // Shown when the server reply matches no known case; it has no placeholder for the raw
            // response.
            get { return GetText("License_Unknown", "Unexpected response from server"); }
        }

        public static string License_ConnectionError
        {
            get { return GetText("License_ConnectionError", "An error occurred while attempting to verify your license. Possibly due to internet connection error."); }
        }

        public static string License_Deactivated
        {
            get { return GetText("License_Deactivated", "License successfully deactivated."); }
        }

        public static string License_DeactivatedError
        {
            // The licensing errors below are separate keys, one per failure case, so each case can
            // be translated on its own.
            get { return GetText("License_DeactivatedError", "Your license cannot be deactivated, please contact tech support."); }
        }

        public static string License_LicensingError
        {
            get { return GetText("License_LicensingError", "Oops... looks like your license key is not valid. Please try downloading the BatteryBar software through your purchase receipt."); }
        }

        public static string License_Error_InvalidKey
        {
            get { return GetText("License_Error_InvalidKey", "License Key Could Not Be Found"); }
        }

        public static string License_Error_InvalidMachine
        {
            get { return GetText("License_Error_InvalidMachine", "License key machine identifier mismatch."); }
        }

        public static string License_Error_ResetLicenseKey
        {
            // The default contains two spaces after the first sentence, and they are returned as
            // written.
            get { return GetText("License_Error_ResetLicenseKey", "The maximum number of times that this key can be activated has been reached.  Please contact customer support to reset your license key."); }
        }

        public static string License_Error_InvalidProduct
        {
            get { return GetText("License_Error_InvalidProduct", "License key is not valid for this product or version."); }
        }

        public static string License_Error_MaxCount
        {
            get { return GetText("License_Error_MaxCount", "This license key has exceeded the maximum number of total activations allowed."); }
        }

        public static string License_Error_MinDays
        {
            get { return GetText("License_Error_MinDays", "The minimum period of time that must pass between checking in the offline code was not satisfied."); }
        }

        public static string License_Error_ExpiredKey
        {
            get { return GetText("License_Error_ExpiredKey", "This software update requires a BatteryBar Pro License Key with Software Download and Updates through the date you bought this software update. Please upgrade your license if you need software updates."); }
        }

        public static string License_Error_LicenseExpiredTitle
        {
            // A short title meant to pair with a longer message such as TrialExpired or
            // ExpiredKey.
            get { return GetText("License_Error_LicenseExpiredTitle", "License Expired"); }
        }

        public static string License_Error_TrialExpired
        {
            get { return GetText("License_Error_TrialExpired", "This BatteryBar Pro Trial has expired, and must be renewed."); }
        }

        public static string License_Error_InvalidSignature
        {
            get { return GetText("License_Error_InvalidSignature", "Your key is legitimate, however some of the information was not passed encrypted as expected."); }
        }

        public static string License_Error_DomainBlocked
        {
            get { return GetText("License_Error_DomainBlocked", "License activation has been blocked for this domain and/or computer."); }
        }


        // Free Trial Notificiation
        public static string TrialNotification_ActivatedTitle
        {
            get { return GetText("TrialNotification_ActivatedTitle", "BatteryBar Pro Trial Activated!"); }
        }

        public static string TrialNotification_ActivatedMessage
        {
            // The \n puts the expiry on a second line. {0} receives whatever the caller passes,
            // converted by its ToString. A translation may add a format specifier such as {0:d} if
            // the argument supports it, but must keep index 0.
            get { return GetText("TrialNotification_ActivatedMessage", "Your trial period has begun.\nIt will expire on {0}."); }
        }

        public static string TrialNotification_ErrorTitle
        {
            // The default is all capitals in the literal itself; no casing is applied by code.
            get { return GetText("TrialNotification_ErrorTitle", "TRIAL ERROR"); }
        }

        public static string TrialNotification_LearnMoreButton
        {
            get { return GetText("TrialNotification_LearnMoreButton", "Learn More"); }
        }

        public static string TrialNotification_ExpiredMessage
        {
            get { return GetText("TrialNotification_ExpiredMessage", "Your trial period has expired."); }
        }

        public static string TrialNotification_ExceptionOccurred
        {
            // Regular literal, so \n splits the message into two lines.
            get { return GetText("TrialNotification_ExceptionOccurred", "There was a problem activating your Pro version trial.\nPlease try again later."); }
        }


        public static string TrialNotification_AboutPro
        {
            get { return GetText("TrialNotification_AboutPro", "Get the full version of BatteryBar now and get everything you need to save time and maximize battery life."); }
        }

        public static string TrialNotification_InProgress
        {
            get { return GetText("TrialNotification_InProgress", "Please wait while your BatteryBar Pro (Free Trial) is registered."); }
        }		

        public static string Themes_ErrorLoadingTheme
        {
            // A plain message with no placeholder for which theme failed.
            get { return GetText("Themes_ErrorLoadingTheme", "Error loading theme."); }
        }

        // FeedbackForm ==============================================
        public static string FeedbackForm_Title
        {
            get { return GetText("FeedbackForm_Title", "Submit Error Information"); }
        }

        public static string FeedbackForm_Name
        {
            get { return GetText("FeedbackForm_Name", "Name:"); }
        }

        public static string FeedbackForm_Email
        {
            get { return GetText("FeedbackForm_Email", "Email:"); }
        }

        public static string FeedbackForm_Comments
        {
            get { return GetText("FeedbackForm_Comments", "Comments:"); }
        }

        public static string FeedbackForm_FeedbackType
        {
            get { return GetText("FeedbackForm_FeedbackType", "Crash Severity:"); }
        }

        public static string FeedbackForm_UserNote
        {
            // Guidance text only; whether name and email are required is not decided here.
            get { return GetText("FeedbackForm_UserNote", "If possible, include your name and email address so a BatteryBar staff member can reply."); }
        }

        public static string FeedbackForm_SubmitFeedbackButton
        {
            get { return GetText("FeedbackForm_SubmitFeedbackButton", "Submit Feedback"); }
        }

        public static string FeedbackForm_Type_Critical
        {
            // The five severity labels have independent keys, so a list built from them follows
            // the order the caller adds them, not anything defined here.
            get { return GetText("FeedbackForm_Type_Critical", "Critical"); }
        }
        public static string FeedbackForm_Type_Major
        {
            get { return GetText("FeedbackForm_Type_Major", "Major"); }
        }
        public static string FeedbackForm_Type_Minor
        {
            get { return GetText("FeedbackForm_Type_Minor", "Minor"); }
        }
        public static string FeedbackForm_Type_Trivial
        {
            get { return GetText("FeedbackForm_Type_Trivial", "Trivial"); }
        }
        public static string FeedbackForm_Type_Enhancement
        {
            get { return GetText("FeedbackForm_Type_Enhancement", "Enhancement Request"); }
        }

        // BatteryProfileDetails Profile Analysis
        public static string BatteryProfileDetailsForm_Title
        {
            get { return GetText("BatteryProfileDetailsForm_Title", "Battery Profile Calibration"); }
        }

        public static string BatteryProfileDetailsForm_ChooseProfileGroup
        {
            get { return GetText("BatteryProfileDetailsForm_ChooseProfileGroup", "Select Profile or Power Plan to Analyze"); }
        }

        public static string BatteryProfileDetailsForm_ChooseProfile
        {
            get { return GetText("BatteryProfileDetailsForm_ChooseProfile", "Battery:"); }
        }
        public static string BatteryProfileDetailsForm_ChoosePowerScheme
        {
            get { return GetText("BatteryProfileDetailsForm_ChoosePowerScheme", "Power Plan:"); }
        }

        public static string BatteryProfileDetailsForm_DischargeButton
        {
            get { return GetText("BatteryProfileDetailsForm_DischargeButton", "View Discharge Graph"); }
        }
        public static string BatteryProfileDetailsForm_RechargeButton
        {
            get { return GetText("BatteryProfileDetailsForm_RechargeButton", "View Recharge Graph"); }
        }
        public static string BatteryProfileDetailsForm_EnableBrowsePercentages
        {
            get { return GetText("BatteryProfileDetailsForm_EnableBrowsePercentages", "Hide outlier graph lines"); }
        }
        public static string BatteryProfileDetailsForm_GraphAxisLabelDischargeTime
        {
            // The axis labels include their units, minutes and percent, inside the text, so a
            // translation should keep or localize those units itself.
            get { return GetText("BatteryProfileDetailsForm_GraphAxisLabelDischargeTime", "Discharge Time (m)"); }
        }
        public static string BatteryProfileDetailsForm_GraphAxisLabelRechargeTime
        {
            get { return GetText("BatteryProfileDetailsForm_GraphAxisLabelRechargeTime", "Recharge Time (m)"); }
        }
        public static string BatteryProfileDetailsForm_GraphAxisLabelBatteryCharge
        {
            get { return GetText("BatteryProfileDetailsForm_GraphAxisLabelBatteryCharge", "Battery Charge (%)"); }
        }
        public static string BatteryProfileDetailsForm_LegendCurrentBatteryLevel
        {
            get { return GetText("BatteryProfileDetailsForm_LegendCurrentBatteryLevel", "Current Battery Level"); }
        }
        public static string BatteryProfileDetailsForm_LegendAverageTimeRemaining
        {
            // The three legend entries are separate keys: average discharge time, average recharge
            // time and average full battery life.
            get { return GetText("BatteryProfileDetailsForm_LegendAverageTimeRemaining", "Average discharge time"); }
        } 

        public static string BatteryProfileDetailsForm_LegendAverageTimeToCharge
        {
            get { return GetText("BatteryProfileDetailsForm_LegendAverageTimeToCharge", "Average recharge time"); }
        }

        public static string BatteryProfileDetailsForm_LegendAverageBatteryLife
        {
            // As with every keyed accessor in this region, the English literal is passed along as
            // the default on each read.
            get { return GetText("BatteryProfileDetailsForm_LegendAverageBatteryLife", "Average full battery life"); }
        }
        #endregion
    }
}
