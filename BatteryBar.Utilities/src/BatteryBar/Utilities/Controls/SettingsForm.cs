/*
 * Presents the application's settings in a tabbed dialog. Load fills every control from the static
 * Setting store, and Save writes them all back. A few choices take effect at once as a live
 * preview: picking a language re-translates and resizes the form, and picking a theme or toolbar
 * font raises ThemeChanged, with the font also written to Setting straight away. Load snapshots
 * the active translation and font so that Cancel can restore them and re-raise ThemeChanged with
 * the current theme. Data bindings added in the constructor tie dependent controls to their parent
 * checkboxes, and Scroll and ValueChanged handlers keep the level sliders and minute boxes in
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Media;
using System.Windows.Forms;

using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Properties;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// Represents the form used to edit various settings.
    /// </summary>
    public class SettingsForm : Form
    {
        /// <summary>
        /// Starts as an empty delegate, so it can be invoked without a null check. It stays safe to
        /// call after every subscriber has removed itself.
        /// </summary>
        private EventHandler<ThemeChangedEventArgs> themeChanged = delegate {};

        /// <summary>
        /// Translation that was active when the form loaded. Cancel restores it, because choosing a
        /// language in the combo box switches the active translation right away.
        /// </summary>
        private CultureInfo persistedTranslation;
        /// <summary>
        /// Toolbar font as it was when the form loaded. Cancel writes it back, because the font
        /// picker stores each new choice in Setting immediately.
        /// </summary>
        private Font persistedToolbarFont;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Low-battery percentage slider with a range of 0 to 100. Its Scroll handler keeps it at
        /// or above the critical slider.
        /// </summary>
        private System.Windows.Forms.TrackBar trackbarLowBatteryLevel;
        private System.Windows.Forms.GroupBox groupboxBatteryWarningLevels;
        private System.Windows.Forms.Label labelLowBatteryPercentage;
        private PaintNotifyLabel titleHeader1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        /// <summary>
        /// Soft-minimum percentage slider. Its Scroll handler keeps it at or below the critical
        /// slider.
        /// </summary>
        private System.Windows.Forms.TrackBar trackbarLowCriticalLevel;
        private System.Windows.Forms.GroupBox groupboxGeneral;
        private System.Windows.Forms.Label labelLanguage;
        /// <summary>
        /// Lists the available translations, or a single fallback culture when none exist. Changing
        /// the selection applies that language at once.
        /// </summary>
        private System.Windows.Forms.ComboBox comboboxTranslations;
        /// <summary>
        /// FontMustExist is set, so the dialog refuses font names that are not installed.
        /// </summary>
        private System.Windows.Forms.FontDialog fontDialogToolbarFont;
        private System.Windows.Forms.CheckBox checkboxShowTooltip;
        private System.Windows.Forms.CheckBox checkboxUseStatisticalBatteryTime;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelBottom;
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// Its click handler is the only path that copies every control into Setting and calls
        /// Setting.Save.
        /// </summary>
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.GroupBox groupboxOther;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        /// <summary>
        /// Its click handler, set up in InitializeComponent, asks for confirmation. It then
        /// replaces the time estimate store with an empty document and saves it.
        /// </summary>
        private System.Windows.Forms.Button buttonResetProfiles;
        private System.Windows.Forms.Button buttonReset;
        /// <summary>
        /// When clicked, it disables itself and then calls the auto update manager's check with
        /// true.
        /// </summary>
        private System.Windows.Forms.Button buttonCheckForUpdates;
        private System.Windows.Forms.CheckBox checkboxAutoUpdateEnabled;
        private System.Windows.Forms.CheckBox checkboxCheckForBetaReleases;
        private System.Windows.Forms.Label labelLowBatteryMinutesLabel;
        private System.Windows.Forms.Label labelCriticalBatteryMinutesLabel;
        /// <summary>
        /// Range 0 to 500 in steps of 5, with a designer default of 30. Its ValueChanged handler
        /// keeps it at or below the low-battery minutes.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownCriticalBatteryMinutes;
        /// <summary>
        /// Same range and default as the critical box. Its ValueChanged handler keeps it at or
        /// above the critical-battery minutes.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownLowBatteryMinutes;
        private System.Windows.Forms.GroupBox groupboxLowBatteryLevels;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel15;
        private System.Windows.Forms.GroupBox groupboxCriticalBatteryLevel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel16;
        /// <summary>
        /// Critical percentage slider. Its Scroll handler keeps it between the soft-minimum and low
        /// sliders.
        /// </summary>
        private System.Windows.Forms.TrackBar trackbarCriticalBatteryLevel;
        private System.Windows.Forms.Label labelCriticalBatteryPercentage;
        private System.Windows.Forms.GroupBox groupboxLowCriticalLevels;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel17;
        private System.Windows.Forms.Label labelLowCriticalLevelsPercentage;
        private System.Windows.Forms.Button buttonSubmitFeedback;
        private System.Windows.Forms.CheckBox checkboxUseSeparateBatteryProfilesPerPowerScheme;
        /// <summary>
        /// Holds six pages in this order: general, display, notifications, levels, power saving and
        /// other. They are drawn as buttons with images from imagelistTabPages.
        /// </summary>
        private CustomTabControl tabControlMain;
        private System.Windows.Forms.TabPage tabpageGeneral;
        private System.Windows.Forms.TabPage tabpageNotifications;
        private System.Windows.Forms.ImageList imagelistTabPages;
        private System.Windows.Forms.TabPage tabpageLevels;
        private System.Windows.Forms.TabPage tabpageOther;
        private System.Windows.Forms.GroupBox groupboxBatteryWarningType;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel14;
        private System.Windows.Forms.RadioButton radiobuttonBatteryWarningOnPercent;
        private System.Windows.Forms.RadioButton radiobuttonBatteryWarningOnTime;
        private System.Windows.Forms.TabPage tabpageDisplay;
        private System.Windows.Forms.GroupBox groupboxAppearance;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.CheckBox checkboxShowPercentRemainingWhenBatteryCharged;
        private System.Windows.Forms.CheckBox checkboxAlternateTimeAndPercent;
        private System.Windows.Forms.Label labelFontSetting;
        private System.Windows.Forms.Label labelFontSettingLabel;
        /// <summary>
        /// Allowed range 0 to 4 with a designer default of 1. Save casts the value to a byte.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownSignificantDigitsInPercent;
        private System.Windows.Forms.Label labelPercentageSignificantDigits;
        private System.Windows.Forms.Label labelPercentageSignificantDigitsExample;
        /// <summary>
        /// Bound to the installed themes. A new selection only previews that theme through
        /// ThemeChanged; only Save makes it the current theme.
        /// </summary>
        private System.Windows.Forms.ComboBox comboboxThemes;
        private System.Windows.Forms.Label labelBatteryBarTheme;
        private System.Windows.Forms.CheckBox checkboxUseAlternateBatteryUniqueID;
        private System.Windows.Forms.CheckBox checkboxHideBatteryBarOnFullBattery;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.GroupBox groupboxFullBattery;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.CheckBox checkboxPlayFullBatteryAlarm;
        private System.Windows.Forms.CheckBox checkboxShowFullBatteryNotification;
        private System.Windows.Forms.CheckBox checkboxCustomFullBatteryAlarm;
        /// <summary>
        /// Save reads FullText rather than the displayed text, so the shortened path drawn with an
        /// ellipsis is never what gets stored.
        /// </summary>
        private LabelEllipsis labelCustomFullBatteryAlarm;
        private System.Windows.Forms.Button buttonChooseCustomFullBatteryAlarm;
        private System.Windows.Forms.GroupBox groupboxLowBattery;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.CheckBox checkboxPlayLowBatteryAlarm;
        private System.Windows.Forms.CheckBox checkboxShowLowBatteryWarning;
        private System.Windows.Forms.CheckBox checkboxCustomLowBatteryAlarm;
        private LabelEllipsis labelCustomLowBatteryAlarm;
        private System.Windows.Forms.Button buttonChooseCustomLowBatteryAlarm;
        private System.Windows.Forms.GroupBox groupboxCriticalBattery;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.CheckBox checkboxPlayCriticalBatteryAlarm;
        private System.Windows.Forms.CheckBox checkboxShowCriticalBatteryWarning;
        private System.Windows.Forms.CheckBox checkboxCustomCriticalBatteryAlarm;
        private LabelEllipsis labelCustomCriticalBatteryAlarm;
        private System.Windows.Forms.Button buttonChooseCustomCriticalBatteryAlarm;
        private System.Windows.Forms.CheckBox checkboxPlayCriticalBatterySpeakerBeep;
        private System.Windows.Forms.CheckBox checkboxPlayLowBatterySpeakerBeep;
        /// <summary>
        /// Gives the bottom button panel a border along its top edge only.
        /// </summary>
        private BorderExtender borderExtender1;
        private System.Windows.Forms.CheckBox checkboxPlayFullBatterySpeakerBeep;
        private System.Windows.Forms.CheckBox checkboxForceChargeRateEstimation;
        private System.Windows.Forms.TabPage tabpagepowersaving;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel18;
        private System.Windows.Forms.GroupBox groupboxWhenPluggedIn;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel19;
        private System.Windows.Forms.CheckBox checkboxPowerSaving_ChangeSchemePluggedIn;
        private System.Windows.Forms.ComboBox comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn;
        private System.Windows.Forms.GroupBox groupboxWhenOnBatteryPower;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel20;
        private System.Windows.Forms.CheckBox checkboxPowerSaving_ChangeSchemeOnBatteryPower;
        private System.Windows.Forms.ComboBox comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower;
        private System.Windows.Forms.CheckBox checkboxPowerSaving_DisableAero;
        private System.Windows.Forms.CheckBox checkboxPowerSaving_DisableAeroBelowPercent;
        /// <summary>
        /// Bound in the constructor to checkboxPowerSaving_DisableAero, like the checkbox and label
        /// beside it.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDownPowerSaving_DisableAeroBelowPercent;
        private System.Windows.Forms.Label labelPowerSaving_DisableAeroBelowPercent;
        private System.Windows.Forms.GroupBox groupboxInformation;
        private System.Windows.Forms.CheckBox checkboxTimeRemaining;
        private System.Windows.Forms.CheckBox checkboxPercentageRemaining;
        private System.Windows.Forms.CheckBox checkboxDischargeRate;
        private System.Windows.Forms.CheckBox checkboxCapacityRemaining;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.CheckBox checkboxEnableBatteryStatusLogging;
        /// <summary>
        /// Only the translated part of its text is a link. Clicking it opens the settings folder.
        /// </summary>
        private System.Windows.Forms.LinkLabel labelOpenLogFileFolder;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelAutoClose;
        /// <summary>
        /// The timeout box beside it is bound to this checkbox in the constructor.
        /// </summary>
        private System.Windows.Forms.CheckBox checkboxAutoCloseNotification;
        /// <summary>
        /// Range 0 to 9999 seconds in steps of 10, with a designer default of 300. Save falls back
        /// to 300 if the value cannot be converted.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericAutoCloseNotificationTimeout;
        private System.Windows.Forms.Label labelAutoCloseNotificationSeconds;
        private System.Windows.Forms.CheckBox checkboxDisplayDualBatteryStatusPopup;
        private System.Windows.Forms.CheckBox checkboxDisplayBatteryIDInPopupStatus;
        private System.Windows.Forms.CheckBox checkboxTimeFinished;
        private System.Windows.Forms.GroupBox groupboxFullBatteryLevel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private System.Windows.Forms.Label labelFullBatteryPercentage;
        /// <summary>
        /// Full-battery percentage slider. Its Scroll handler keeps it at or above the low-battery
        /// slider.
        /// </summary>
        private System.Windows.Forms.TrackBar trackbarFullBatteryLevel;
        private System.Windows.Forms.CheckBox checkboxCustomCriticalBatteryScript;
        private LabelEllipsis labelCustomCriticalBatteryScriptText;
        private System.Windows.Forms.Button buttonCustomCriticalBatteryScript;
        private System.Windows.Forms.CheckBox checkboxCustomFullBatteryScript;
        private LabelEllipsis labelCustomFullBatteryScriptText;
        private System.Windows.Forms.Button buttonCustomFullBatteryScript;
        private System.Windows.Forms.CheckBox checkboxCustomLowBatteryScript;
        private LabelEllipsis labelCustomLowBatteryScriptText;
        private System.Windows.Forms.Button buttonCustomLowBatteryScript;

        /// <summary>
        /// Builds the controls and wires bindings, lists and handlers. No setting value is read
        /// until Load, which lets the reset button rerun Load later.
        /// </summary>
        public SettingsForm()
        {
            // The font is set before InitializeComponent so that child controls created there
            // start from it through ambient font inheritance.
            if (!DesignMode)
            {
                Font = SerializableFont.GetDefaultFont();
                Icon = BatteryBar.Utilities.Properties.Resources.laptopBatteryIcon;
            }

            InitializeComponent();

            // Each binding below ties one property of a dependent control to one property of the
            // control it depends on: alarm choosers and speaker-beep boxes to the play-alarm box,
            // file labels and choose buttons to their custom box, script controls to their script
            // box, and the timeout box to the auto-close box. The binding updates the dependent
            // whenever the source changes, so no handler code is needed.
            checkboxCustomCriticalBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPlayCriticalBatteryAlarm, StringTable.aaa(-1649944838));
            checkboxCustomLowBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPlayLowBatteryAlarm, StringTable.aaa(-1649944838));
            checkboxCustomFullBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPlayFullBatteryAlarm, StringTable.aaa(-1649944838));
            buttonChooseCustomCriticalBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomCriticalBatteryAlarm, StringTable.aaa(-1649944838));
            buttonChooseCustomLowBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomLowBatteryAlarm, StringTable.aaa(-1649944838));
            buttonChooseCustomFullBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomFullBatteryAlarm, StringTable.aaa(-1649944838));
            labelCustomCriticalBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomCriticalBatteryAlarm, StringTable.aaa(-1649944838));
            labelCustomLowBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomLowBatteryAlarm, StringTable.aaa(-1649944838));
            labelCustomFullBatteryAlarm.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomFullBatteryAlarm, StringTable.aaa(-1649944838));
            checkboxPlayCriticalBatterySpeakerBeep.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPlayCriticalBatteryAlarm, StringTable.aaa(-1649944838));
            checkboxPlayLowBatterySpeakerBeep.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPlayLowBatteryAlarm, StringTable.aaa(-1649944838));
            checkboxPlayFullBatterySpeakerBeep.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPlayFullBatteryAlarm, StringTable.aaa(-1649944838));
            buttonCustomCriticalBatteryScript.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomCriticalBatteryScript, StringTable.aaa(-1649944838));
            buttonCustomLowBatteryScript.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomLowBatteryScript, StringTable.aaa(-1649944838));
            buttonCustomFullBatteryScript.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomFullBatteryScript, StringTable.aaa(-1649944838));
            labelCustomCriticalBatteryScriptText.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomCriticalBatteryScript, StringTable.aaa(-1649944838));
            labelCustomLowBatteryScriptText.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomLowBatteryScript, StringTable.aaa(-1649944838));
            labelCustomFullBatteryScriptText.DataBindings.Add(StringTable.aaa(-1649944888), checkboxCustomFullBatteryScript, StringTable.aaa(-1649944838));
            numericAutoCloseNotificationTimeout.DataBindings.Add(StringTable.aaa(-1649944888), checkboxAutoCloseNotification, StringTable.aaa(-1649944838));

            // Mirrors the layout for right-to-left languages. LocalizeForm repeats this check on
            // every language change and can switch it back off.
            if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
            {
                this.RightToLeftLayout = true;
                this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            }


            // ValueChanged handlers only refresh the percentage labels. The Scroll handlers, which
            // fire when the user drags and not when code assigns a value, enforce the order
            // between sliders.
            trackbarLowBatteryLevel.ValueChanged += new System.EventHandler(trackbarBatteryLevelLow_ValueChanged);
            trackbarCriticalBatteryLevel.ValueChanged += new System.EventHandler(trackbarBatteryLevelCritical_ValueChanged);
            trackbarLowCriticalLevel.ValueChanged += new System.EventHandler(trackbarBatteryLevelMinimum_ValueChanged);
            trackbarFullBatteryLevel.ValueChanged += new System.EventHandler(trackbarBatteryLevelDesiredMinimum_ValueChanged);
            trackbarLowBatteryLevel.Scroll += new System.EventHandler(trackbarBatteryLevelLow_Scroll);
            trackbarCriticalBatteryLevel.Scroll += new System.EventHandler(trackbarBatteryLevelCritical_Scroll);
            trackbarLowCriticalLevel.Scroll += new System.EventHandler(trackbarBatteryLevelMinimum_Scroll);
            trackbarFullBatteryLevel.Scroll += new System.EventHandler(trackbarBatteryLevelDesiredMinimum_Scroll);
            // The minute boxes enforce their order in ValueChanged, so assignments from code are
            // clamped too. That is why Load sets them in a particular order.
            numericUpDownLowBatteryMinutes.ValueChanged += new System.EventHandler(numericUpDownLowBatteryMinutes_ValueChanged);
            numericUpDownCriticalBatteryMinutes.ValueChanged += new System.EventHandler(numericUpDownCriticalBatteryMinutes_ValueChanged);

            //list the available translations
            comboboxTranslations.Items.Clear();
            comboboxTranslations.Sorted = true;
            if (Translate.AvailableTranslations.Count > 0)
            {
                comboboxTranslations.DataSource = Translate.AvailableTranslations;
                comboboxTranslations.ValueMember = StringTable.aaa(-1649941080);
                comboboxTranslations.DisplayMember = StringTable.aaa(-1649941027);
            }
            else
            {
                // With no translations available, one fallback culture is added as a plain item
                // instead of a data source. Load selects an equal culture built from the same
                // name.
                comboboxTranslations.Items.Add(new CultureInfo(StringTable.aaa(-1649941044)));
            }
            comboboxTranslations.FormattingEnabled = true;
            // With formatting enabled, each entry's text passes through
            // comboboxTranslations_Format before it is shown.
            comboboxTranslations.Format += new ListControlConvertEventHandler(comboboxTranslations_Format);
            // Attached only after the list is filled, so filling it does not call
            // SetActiveTranslation.
            comboboxTranslations.SelectedValueChanged += new System.EventHandler(comboboxTranslations_SelectedValueChanged);

            //add the list of themes
            comboboxThemes.Items.Clear();
            comboboxThemes.Sorted = true;
            comboboxThemes.DataSource = ThemeManager.GetInstalledThemes();
            comboboxThemes.ValueMember = StringTable.aaa(-1649941053);
            comboboxThemes.DisplayMember = StringTable.aaa(-1649941080);
            // Attached after the data source is set, so binding the list raises no theme preview.
            comboboxThemes.SelectedValueChanged += new System.EventHandler(comboboxThemes_SelectedValueChanged);

            //add the list of power schemes
            List<ItemIdentity> pluggedInSchemes = new List<ItemIdentity>(PowerSchemeNative.EnumerateSchemes());
            List<ItemIdentity> batterySchemes = new List<ItemIdentity>(PowerSchemeNative.EnumerateSchemes());
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.Items.Clear();
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.DataSource = pluggedInSchemes;
            // Load assigns scheme names to SelectedValue, so the value member has to yield each
            // scheme's name.
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.ValueMember = StringTable.aaa(-1649941080);
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.DisplayMember = StringTable.aaa(-1649941080);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.Items.Clear();
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.DataSource = batterySchemes;
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.ValueMember = StringTable.aaa(-1649941080);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.DisplayMember = StringTable.aaa(-1649941080);

            // The three below-a-percentage controls follow the disable-Aero checkbox through these
            // bindings, so the state Load gives that box carries over to them.
            checkboxPowerSaving_DisableAeroBelowPercent.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPowerSaving_DisableAero, StringTable.aaa(-1649944838));
            numericUpDownPowerSaving_DisableAeroBelowPercent.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPowerSaving_DisableAero, StringTable.aaa(-1649944838));
            labelPowerSaving_DisableAeroBelowPercent.DataBindings.Add(StringTable.aaa(-1649944888), checkboxPowerSaving_DisableAero, StringTable.aaa(-1649944838));

            labelFontSetting.FontChanged += new System.EventHandler(labelFontSetting_FontChanged);
            labelFontSetting.Click += new System.EventHandler(labelFontSetting_Click);
            // The header's paint handler draws a vertical gradient behind its content.
            titleHeader1.AddPaintHandler(new PaintEventHandler(tabpagelistpanel_Paint));
            Load += new System.EventHandler(SettingsForm_Load);
        }

        /// <summary>
        /// Raised with the theme to preview when a theme or font is chosen, and with
        /// ThemeManager.CurrentTheme when Cancel reverts. Subscribers use the theme carried in the
        /// event arguments.
        /// </summary>
        public event EventHandler<ThemeChangedEventArgs> ThemeChanged
        {
            add { themeChanged += value; }
            remove { themeChanged -= value; }
        }

        private CultureInfo PersistedTranslation
        {
            get 
            {
                return this.persistedTranslation;
            }
            set
            {
                this.persistedTranslation = value;
            }
        }

        private Font PersistedToolbarFont 
        {
            get
            {
                return this.persistedToolbarFont;
            }

            set
            {
                this.persistedToolbarFont = value;
            }
        }

        /// <summary>
        /// Localizes the form.
        /// </summary>
        private void LocalizeForm()
        {
            try
            {
                // Layout is suspended while every caption is replaced, so the form lays out once
                // at ResumeLayout rather than after each text change.
                this.SuspendLayout();
                                                                                                        
                #region Localize the user interface
                // Called from Load and again on each language change, so every caption must be set
                // here and not only in the designer.
                this.Text = Translate.SettingsForm_FormTitle;
                titleHeader1.Text = StringTable.aaa(-1649943812) + Translate.SettingsForm_Header;

                tabpageGeneral.Text = Translate.SettingsForm_TabGeneral;
                tabpageDisplay.Text = Translate.SettingsForm_TabDisplay;
                tabpageNotifications.Text = Translate.SettingsForm_TabNotifications;
                tabpageLevels.Text = Translate.SettingsForm_TabLevels;
                tabpagepowersaving.Text = Translate.SettingsForm_TabPowerSaving;
                tabpageOther.Text = Translate.SettingsForm_TabTools;

                groupboxGeneral.Text = Translate.SettingsForm_GeneralGroup;
                groupboxAppearance.Text = Translate.SettingsForm_DisplayGroup;
                groupboxBatteryWarningLevels.Text = Translate.SettingsForm_LevelsGroup;
                groupboxOther.Text = Translate.SettingsForm_ToolsGroup;
	        
                labelLanguage.Text = Translate.SettingsForm_GeneralLanguage;
                checkboxShowTooltip.Text = Translate.SettingsForm_GeneralTooltip;
                checkboxUseStatisticalBatteryTime.Text = Translate.SettingsForm_GeneralStatisticalTime;
                checkboxUseSeparateBatteryProfilesPerPowerScheme.Text = Translate.SettingsForm_GeneralUseSeparateProfiles;
                checkboxUseAlternateBatteryUniqueID.Text = Translate.SettingsForm_GeneralUseAlternateBatteryID;
                checkboxHideBatteryBarOnFullBattery.Text = Translate.SettingsForm_GeneralHideBatteryBarWhenCharged;
                checkboxForceChargeRateEstimation.Text = Translate.SettingsForm_GeneralForceRateEstimation;

                checkboxAlternateTimeAndPercent.Text = Translate.SettingsForm_DisplayAlternate;
                checkboxShowPercentRemainingWhenBatteryCharged.Text = Translate.SettingsForm_DisplayShowPercentRemainingWhenCharged;
                checkboxDisplayDualBatteryStatusPopup.Text = Translate.SettingsForm_DisplayShowDualBatteryStatusPopup;
                checkboxDisplayBatteryIDInPopupStatus.Text = Translate.SettingsForm_DisplayBatteryIDInStatusPopup;
                labelFontSettingLabel.Text = Translate.SettingsForm_DisplayBatteryBarFontLabel;
                labelPercentageSignificantDigits.Text = Translate.SettingsForm_DisplayPercentagePrecision;
                labelPercentageSignificantDigitsExample.Text = Translate.SettingsForm_DisplayPercentagePrecisionDigits;
                groupboxInformation.Text = Translate.SettingsForm_DisplayInformationGroup;
                checkboxTimeRemaining.Text = Translate.SettingsForm_DisplayInformationTimeRemaining;
                checkboxTimeFinished.Text = Translate.SettingsForm_DisplayInformationTimeFinished;
                checkboxPercentageRemaining.Text = Translate.SettingsForm_DisplayInformationPercentRemaining;
                checkboxDischargeRate.Text = Translate.SettingsForm_DisplayInformationDischargeRate;
                checkboxCapacityRemaining.Text = Translate.SettingsForm_DisplayInformationCapacity;

                // The three notification groups share the same captions, so each shared text is
                // assigned once per group.
                groupboxCriticalBattery.Text = Translate.SettingsForm_NotificationsCriticalBattery;
                groupboxLowBattery.Text = Translate.SettingsForm_NotificationsLowBattery;
                groupboxFullBattery.Text = Translate.SettingsForm_NotificationsFullBattery;
                checkboxShowCriticalBatteryWarning.Text = Translate.SettingsForm_NotificationsShowPopup;
                checkboxShowLowBatteryWarning.Text = Translate.SettingsForm_NotificationsShowPopup;
                checkboxShowFullBatteryNotification.Text = Translate.SettingsForm_NotificationsShowPopup;
                checkboxPlayCriticalBatteryAlarm.Text = Translate.SettingsForm_NotificationsAudioAlert;
                checkboxPlayLowBatteryAlarm.Text = Translate.SettingsForm_NotificationsAudioAlert;
                checkboxPlayFullBatteryAlarm.Text = Translate.SettingsForm_NotificationsAudioAlert;
                checkboxCustomCriticalBatteryAlarm.Text = Translate.SettingsForm_NotificationsCustomAudioAlert;
                checkboxCustomLowBatteryAlarm.Text = Translate.SettingsForm_NotificationsCustomAudioAlert;
                checkboxCustomFullBatteryAlarm.Text = Translate.SettingsForm_NotificationsCustomAudioAlert;
                checkboxCustomCriticalBatteryScript.Text = Translate.SettingsForm_NotificationsCustomScript;
                checkboxCustomLowBatteryScript.Text = Translate.SettingsForm_NotificationsCustomScript;
                checkboxCustomFullBatteryScript.Text = Translate.SettingsForm_NotificationsCustomScript;
                checkboxPlayCriticalBatterySpeakerBeep.Text = Translate.SettingsForm_NotificationsAudioAlertBeep;
                checkboxPlayLowBatterySpeakerBeep.Text = Translate.SettingsForm_NotificationsAudioAlertBeep;
                checkboxPlayFullBatterySpeakerBeep.Text = Translate.SettingsForm_NotificationsAudioAlertBeep;
                buttonChooseCustomCriticalBatteryAlarm.Text = Translate.Button_Choose;
                buttonChooseCustomLowBatteryAlarm.Text = Translate.Button_Choose;
                buttonChooseCustomFullBatteryAlarm.Text = Translate.Button_Choose;
                buttonCustomCriticalBatteryScript.Text = Translate.Button_Choose;
                buttonCustomLowBatteryScript.Text = Translate.Button_Choose;
                buttonCustomFullBatteryScript.Text = Translate.Button_Choose;
                checkboxAutoCloseNotification.Text = Translate.SettingsForm_NotificationsAutoClose;                
                labelAutoCloseNotificationSeconds.Text = Translate.SettingsForm_NotificationsAutoCloseSeconds;
                
                groupboxBatteryWarningType.Text = Translate.SettingsForm_LevelsLowCriticalLevels;
                radiobuttonBatteryWarningOnPercent.Text = Translate.SettingsForm_LevelsOnPercent;
                radiobuttonBatteryWarningOnTime.Text = Translate.SettingsForm_LevelsOnTime;
                groupboxLowBatteryLevels.Text = Translate.SettingsForm_LevelsLowBattery;
                groupboxCriticalBatteryLevel.Text = Translate.SettingsForm_LevelsCriticalBattery;
                groupboxLowCriticalLevels.Text = Translate.SettingsForm_LevelsMinimumBattery;
                groupboxFullBatteryLevel.Text = Translate.SettingsForm_LevelsFullBattery;
                labelLowBatteryMinutesLabel.Text = Translate.SettingsForm_LevelsMinutesRemaining;
                labelCriticalBatteryMinutesLabel.Text = Translate.SettingsForm_LevelsMinutesRemaining;

                groupboxWhenOnBatteryPower.Text = Translate.SettingsForm_PowerSavingOnBatteryGroup;
                groupboxWhenPluggedIn.Text = Translate.SettingsForm_PowerSavingPluggedInGroup;
                checkboxPowerSaving_ChangeSchemeOnBatteryPower.Text = Translate.SettingsForm_PowerSavingChangeScheme;
                checkboxPowerSaving_ChangeSchemePluggedIn.Text = Translate.SettingsForm_PowerSavingChangeScheme;
                checkboxPowerSaving_DisableAero.Text = Translate.SettingsForm_PowerSavingDisableAero;
                checkboxPowerSaving_DisableAeroBelowPercent.Text = Translate.SettingsForm_PowerSavingDisableAeroBelowPercent;

                labelBatteryBarTheme.Text = Translate.SettingsForm_ToolsTheme;
                buttonReset.Text = Translate.SettingsForm_ToolsResetSettings;
                buttonResetProfiles.Text = Translate.SettingsForm_ToolsResetProfiles;
                buttonSubmitFeedback.Text = Translate.FeedbackForm_SubmitFeedbackButton;
                buttonCheckForUpdates.Text = Translate.Button_CheckForUpdates;
                checkboxAutoUpdateEnabled.Text = Translate.SettingsForm_ToolsAutoUpdate;
                checkboxCheckForBetaReleases.Text = Translate.SettingsForm_ToolsUpdateBeta;
                checkboxEnableBatteryStatusLogging.Text = Translate.SettingsForm_ToolsLogBatteryStatus;
                // The link text is the translated caption followed by a fixed suffix from the
                // string table.
                labelOpenLogFileFolder.Text = Translate.SettingsForm_ToolsOpenLogFileFolder + StringTable.aaa(-1649944956);
                // The link area spans only the translated text, so the suffix stays plain. For a
                // 20-character caption, the link covers positions 0 through 19.
                labelOpenLogFileFolder.LinkArea = new System.Windows.Forms.LinkArea(0, Translate.SettingsForm_ToolsOpenLogFileFolder.Length);
                buttonCancel.Text = Translate.Button_Cancel;
                buttonSave.Text = Translate.Button_Save;
                #endregion

                if(Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
                {
                    this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                }
                else
                {
                    this.RightToLeft = System.Windows.Forms.RightToLeft.No;
                }
                // RightToLeftLayout mirrors the whole form only together with RightToLeft set to
                // Yes, so the two are kept in step.
                this.RightToLeftLayout = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes;

                this.ResumeLayout();
            }
            catch(Win32Exception)
            {
                // On a Win32Exception the form is closed before the exception is passed on.
                // ResumeLayout is not reached on that path.
                this.Close();
                throw;
            }
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {            
            // Captions are translated first, so sizeWindow at the end measures the translated
            // text.
            LocalizeForm();

            // The snapshot must come before the selection below. Assigning SelectedItem raises
            // SelectedValueChanged, which makes the selected culture active, and Cancel needs the
            // value from before that.
            PersistedTranslation = Translate.GetCurrentTranslation();
            // When the current translation is not in the list, a culture built from a fixed
            // fallback name is selected instead.
            if(Translate.AvailableTranslations.Contains(Translate.GetCurrentTranslation()))
            {
                comboboxTranslations.SelectedItem = Translate.GetCurrentTranslation();
            }
            else
            {
                comboboxTranslations.SelectedItem = new CultureInfo(StringTable.aaa(-1649941044));
            }

            //select the current theme
            try
            {
                // Themes are matched with Equals against the current theme; if none matches, the
                // selection made by data binding stays. Any exception while matching is logged as
                // a warning, and the default theme's info is selected instead.
                foreach (ThemeInfo theme in comboboxThemes.Items)
                {
                    if (theme.Equals(ThemeManager.CurrentTheme))
                    {
                        comboboxThemes.SelectedItem = theme;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLog.LogException(DebugLog.LogLevel.Warning, exc, (string)null);
                comboboxThemes.SelectedItem = DefaultTheme.GetThemeInfo();
            }            

            checkboxShowTooltip.Checked = Setting.ShowTooltip;
            checkboxUseStatisticalBatteryTime.Checked = Setting.UseStatisticalBatteryTime;
            checkboxUseSeparateBatteryProfilesPerPowerScheme.Checked = Setting.UseSeparateBatteryProfilesPerPowerScheme;
            checkboxUseAlternateBatteryUniqueID.Checked = Setting.UseAlternateBatteryUniqueID;            
            checkboxHideBatteryBarOnFullBattery.Checked = Setting.HideBatteryBarOnFullBattery;            
            checkboxForceChargeRateEstimation.Checked = Setting.ForceChargeRateEstimation;

            checkboxAlternateTimeAndPercent.Checked = Setting.AlternateTimeAndPercent;            
            checkboxShowPercentRemainingWhenBatteryCharged.Checked = Setting.ShowPercentRemainingWhenCharged;
            checkboxDisplayDualBatteryStatusPopup.Checked = Setting.DisplayDualBatteryStatusPopup;
            checkboxDisplayBatteryIDInPopupStatus.Checked = Setting.DisplayBatteryIDInPopupStatus;
            // Setting the label font raises FontChanged, which rewrites the label's text with the
            // font name and size.
            labelFontSetting.Font = Setting.Font;

            //remember the font so that it can be restored on cancel
            PersistedToolbarFont = Setting.Font;
            numericUpDownSignificantDigitsInPercent.Value = Setting.DigitsInPercent;

            List<ToolbarTextDisplayState> textDisplaySettingsList = Setting.ToolbarTextDisplay;
            // Each display checkbox is ticked when its state is in the stored list. A list holding
            // only None leaves all five clear.
            checkboxTimeRemaining.Checked = textDisplaySettingsList.Contains(ToolbarTextDisplayState.TimeRemaining);
            checkboxTimeFinished.Checked = textDisplaySettingsList.Contains(ToolbarTextDisplayState.TimeFinished);
            checkboxPercentageRemaining.Checked = textDisplaySettingsList.Contains(ToolbarTextDisplayState.PercentRemaining);
            checkboxDischargeRate.Checked = textDisplaySettingsList.Contains(ToolbarTextDisplayState.DischargeRate);
            checkboxCapacityRemaining.Checked = textDisplaySettingsList.Contains(ToolbarTextDisplayState.CapacityRemaining);
           
            checkboxShowCriticalBatteryWarning.Checked = Setting.ShowCriticalBatteryWarning;
            checkboxPlayCriticalBatteryAlarm.Checked = Setting.PlayCriticalBatteryAlarm;
            // A custom alarm or script counts as chosen when its stored path is non-empty. Setting
            // Checked here does not clear the labels, because those handlers are wired to Click,
            // which code assignments do not raise.
            checkboxCustomCriticalBatteryAlarm.Checked = (false == string.IsNullOrEmpty(Setting.CustomCriticalBatteryAlarm));
            labelCustomCriticalBatteryAlarm.Text = Setting.CustomCriticalBatteryAlarm;
            checkboxPlayCriticalBatterySpeakerBeep.Checked = Setting.PlayCriticalBatterySpeakerBeep;
            labelCustomCriticalBatteryScriptText.Text = Setting.CriticalBatteryCustomScript;
            checkboxCustomCriticalBatteryScript.Checked = (false == string.IsNullOrEmpty(Setting.CriticalBatteryCustomScript));

            checkboxShowLowBatteryWarning.Checked = Setting.ShowLowBatteryWarning;
            checkboxPlayLowBatteryAlarm.Checked = Setting.PlayLowBatteryAlarm;
            checkboxCustomLowBatteryAlarm.Checked = (false == string.IsNullOrEmpty(Setting.CustomLowBatteryAlarm));
            labelCustomLowBatteryAlarm.Text = Setting.CustomLowBatteryAlarm;
            checkboxPlayLowBatterySpeakerBeep.Checked = Setting.PlayLowBatterySpeakerBeep;
            labelCustomLowBatteryScriptText.Text = Setting.LowBatteryCustomScript;
            checkboxCustomLowBatteryScript.Checked = (false == string.IsNullOrEmpty(Setting.LowBatteryCustomScript));

            checkboxShowFullBatteryNotification.Checked = Setting.ShowFullBatteryNotification;
            checkboxPlayFullBatteryAlarm.Checked = Setting.PlayFullBatteryAlarm;
            checkboxCustomFullBatteryAlarm.Checked = (false == string.IsNullOrEmpty(Setting.CustomFullBatteryAlarm));
            labelCustomFullBatteryAlarm.Text = Setting.CustomFullBatteryAlarm;
            checkboxPlayFullBatterySpeakerBeep.Checked = Setting.PlayFullBatterySpeakerBeep;
            labelCustomFullBatteryScriptText.Text = Setting.FullBatteryCustomScript;
            checkboxCustomFullBatteryScript.Checked = (false == string.IsNullOrEmpty(Setting.FullBatteryCustomScript));

            checkboxAutoCloseNotification.Checked = Setting.AutoCloseNotification;
            numericAutoCloseNotificationTimeout.Value = Setting.AutoCloseNotificationTimeout;

            // If the stored warning type is neither value, both radio buttons end unchecked, and
            // Save then leaves the stored type as it was.
            radiobuttonBatteryWarningOnPercent.Checked = (Setting.BatteryWarningType == BatteryWarningType.Percent);
            radiobuttonBatteryWarningOnTime.Checked = (Setting.BatteryWarningType == BatteryWarningType.Time);

            //low and critical
            trackbarLowBatteryLevel.Value = Setting.BatteryLowPercent;
            trackbarCriticalBatteryLevel.Value = Setting.BatteryCriticalPercent;
            trackbarLowCriticalLevel.Value = Setting.SoftMinimumPercent;
            trackbarFullBatteryLevel.Value = Setting.BatteryFullPercent;
            // Order matters here, because the ValueChanged handlers clamp. Low is set first, so a
            // stored critical above the designer default (30) is not clamped to it; low is set
            // again after critical, in case the first assignment was clamped up to the old
            // critical.
            numericUpDownLowBatteryMinutes.Value = Setting.BatteryLowMinutes;
            numericUpDownCriticalBatteryMinutes.Value = Setting.BatteryCriticalMinutes;
            // For example, with stored low 20 and critical 10: the first assignment clamps low
            // from 20 up to critical's 30, critical then drops to 10, and this second assignment
            // brings low back to 20.
            numericUpDownLowBatteryMinutes.Value = Setting.BatteryLowMinutes;

            //power saving
            ItemIdentity plugSchemePluggedIn = PowerSchemeNative.FindSchemeByName(Setting.PowerSaving_SwitchPowerProfileOnPluggedIn);
            ItemIdentity plugSchemeBattery = PowerSchemeNative.FindSchemeByName(Setting.PowerSaving_SwitchPowerProfileOnBattery);
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.Checked = (plugSchemeBattery != null);
            checkboxPowerSaving_ChangeSchemePluggedIn.Checked = (plugSchemePluggedIn != null);

            if (checkboxPowerSaving_ChangeSchemeOnBatteryPower.Checked)
            {
                try
                {
                    // Selection by stored name is tried only when the option is on. Failures are
                    // logged, and the next block supplies a value.
                    comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.SelectedValue = plugSchemeBattery.Name;
                }
                catch (Exception exc)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Error, exc, StringTable.aaa(-1649941009));
                }
            }

            // When nothing is selected, the active power scheme is chosen, so the list shows a
            // real scheme even when the option is off.
            if (comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.SelectedValue == null)
            {
                try
                {
                    comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.SelectedValue =
                        PowerSchemeNative.GetActiveScheme().Name;
                }
                catch (Exception exc)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Critical, exc, StringTable.aaa(-1649941178));
                }
            }

            if (checkboxPowerSaving_ChangeSchemePluggedIn.Checked)
            {
                try
                {
                    comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.SelectedValue = plugSchemePluggedIn.Name;
                }
                catch (Exception exc)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Error, exc, StringTable.aaa(-1649941288));
                }
            }

            if (comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.SelectedValue == null)
            {
                try
                {
                    comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.SelectedValue =
                        PowerSchemeNative.GetActiveScheme().Name;
                }
                catch (Exception exc)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Critical, exc, StringTable.aaa(-1649941459));
                }
            }

            // The Aero options are only offered where OSHelper reports Aero support.
            if (OSHelper.IsVistaAeroSupport)
            {
                checkboxPowerSaving_DisableAero.Enabled = true;
                checkboxPowerSaving_DisableAero.Checked = Setting.PowerSaving_DisableAero;
                checkboxPowerSaving_DisableAeroBelowPercent.Checked =
                    Setting.PowerSaving_DisableAeroBelowAPercentage;
                numericUpDownPowerSaving_DisableAeroBelowPercent.Value =
                    Setting.PowerSaving_DisableAeroBelowPercent;
            }
            else
            {
                // Without Aero support the box is disabled and cleared, so Save stores false for
                // it. The percentage box keeps its designer default of 50.
                checkboxPowerSaving_DisableAero.Enabled = false;
                checkboxPowerSaving_DisableAero.Checked = false;
            }

            //auto update
            checkboxAutoUpdateEnabled.Checked = Setting.Update_AutoUpdateEnabled;
            checkboxCheckForBetaReleases.Checked = Setting.Update_CheckForBetaReleases;

            //battery status logging
            checkboxEnableBatteryStatusLogging.Checked = Setting.LogBatteryStatus;

            //size the file path labels to a single line of text
            Size textSize = TextRenderer.MeasureText(StringTable.aaa(-1649940547), labelCustomCriticalBatteryAlarm.Font);
            // A sample string from the string table is measured in the alarm label's font, and
            // every path label is made that text height plus 2 pixels. The three script labels
            // also get 6 pixels of top padding.
            labelCustomCriticalBatteryAlarm.Height = textSize.Height + 2;
            labelCustomLowBatteryAlarm.Height = textSize.Height + 2;
            labelCustomFullBatteryAlarm.Height = textSize.Height + 2;
            labelCustomCriticalBatteryScriptText.Height = textSize.Height + 2;
            labelCustomLowBatteryScriptText.Height = textSize.Height + 2;
            labelCustomFullBatteryScriptText.Height = textSize.Height + 2;
            labelCustomCriticalBatteryScriptText.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            labelCustomLowBatteryScriptText.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            labelCustomFullBatteryScriptText.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);

            //size the window to fit all content
            sizeWindow();
        }

        /// <summary>
        /// Dynamically size the window to fit the largest tab-page.
        /// </summary>
        private void sizeWindow()
        {
            // Only the five tables below are measured. The power-saving page has no entry, so its
            // content does not affect the size.
            int maxWidth = 0, maxHeight = 0;
            System.Windows.Forms.TableLayoutPanel[] tables = new[]
            {
                tableLayoutPanel1,  //general tab
                tableLayoutPanel5,  //display tab
                tableLayoutPanel6,  //levels tab
                tableLayoutPanel3,  //notifications tab
                tableLayoutPanel10  //other tab
            };

            foreach (var table in tables)
            {
                // Each table's preferred size is requested at its current size. The largest width
                // and the largest height are kept separately, so they may come from different
                // pages.
                var x = table.GetPreferredSize(table.Size);
                maxWidth = Math.Max(x.Width, maxWidth);
                maxHeight = Math.Max(x.Height, maxHeight);
            }

            // Fixed allowances are added for everything outside the tab pages. With largest
            // preferred sizes of 540 by 380, the window becomes 604 by 620.
            maxWidth += 64;
            maxHeight += 240;

            this.MinimumSize = new System.Drawing.Size(maxWidth, maxHeight);
            // Size is set equal to the new minimum, so each call, including each language change,
            // snaps the window to exactly that size.
            this.Size = this.MinimumSize; 
        }

        private void comboboxTranslations_Format(object sender, ListControlConvertEventArgs e)
        {
            // Every item is a CultureInfo, and its own TextInfo title-cases the text using that
            // language's casing rules.
            CultureInfo language = (CultureInfo)e.ListItem;                                         
            e.Value = language.TextInfo.ToTitleCase(e.Value.ToString());                            
        }                        

        private void comboboxTranslations_SelectedValueChanged(object sender, EventArgs e)
        {
            // A null selection is ignored. Otherwise the language becomes active at once as a
            // preview, the captions are redone and the window is resized to fit them; Save stores
            // it and Cancel restores the snapshot.
            if (comboboxTranslations.SelectedItem != null)
            {
                Translate.SetActiveTranslation((CultureInfo)comboboxTranslations.SelectedItem);
                LocalizeForm();
                sizeWindow();
            }
        }

        private void comboboxThemes_SelectedValueChanged(object sender, EventArgs e)
        {
            if (comboboxThemes.SelectedItem != null)
            {
                // Only a preview: ThemeManager.CurrentTheme is left alone until Save.
                themeChanged(this, new ThemeChangedEventArgs((ThemeInfo)comboboxThemes.SelectedItem));
            }
        }

        private void labelFontSetting_FontChanged(object sender, EventArgs e)
        {
            // Runs on every font change, including the one Load makes, so the label always names
            // its own font and size in points.
            labelFontSetting.Text = string.Format(StringTable.aaa(-1649935223),
                labelFontSetting.Font.Name, labelFontSetting.Font.SizeInPoints);
        }

        private void labelFontSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog starts from the label's font, and script changes are turned off.
                fontDialogToolbarFont.Font = labelFontSetting.Font;
                fontDialogToolbarFont.AllowScriptChange = false;
                if (fontDialogToolbarFont.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // The chosen size is rounded to whole points with Math.Round, which rounds
                        // halves to even: 10.5 becomes 10 and 11.5 becomes 12.
                        labelFontSetting.Font = new Font(fontDialogToolbarFont.Font.FontFamily,
                            (float)Math.Round((double)fontDialogToolbarFont.Font.SizeInPoints),
                            fontDialogToolbarFont.Font.Style);
                        // Written to Setting before Save so the preview can use it. Cancel writes
                        // back the snapshot.
                        Setting.Font = labelFontSetting.Font;

                        //preview the font with the selected theme
                        ThemeInfo theme = comboboxThemes.SelectedItem != null
                            ? (ThemeInfo)comboboxThemes.SelectedItem
                            : ThemeManager.CurrentTheme;
                        // The preview uses the theme selected in the combo box, or the current
                        // theme when nothing is selected.
                        themeChanged(this, new ThemeChangedEventArgs(theme));
                    }
                    catch (ArgumentException exc)
                    {
                        // An ArgumentException from building or previewing the font is logged and
                        // reported to the user.
                        DebugLog.LogException(DebugLog.LogLevel.Error, exc, StringTable.aaa(-1649935175));
                        MessageBox.Show(this, Translate.SettingsForm_FontSelectionError, Translate.MessageBox_Error, MessageBoxType.Error);
                    }
                }
            }
            catch (ArgumentException exc)
            {
                // The outer handler catches an ArgumentException raised while the dialog itself is
                // shown.
                DebugLog.LogException(DebugLog.LogLevel.Error, exc, StringTable.aaa(-1649935144));
                MessageBox.Show(this, Translate.SettingsForm_FontSelectionError, Translate.MessageBox_Error, MessageBoxType.Error);
            }
        }

        private void trackbarBatteryLevelLow_ValueChanged(object sender, EventArgs e)
        {
            // The label shows the value followed by a fixed suffix from the string table.
            labelLowBatteryPercentage.Text = 
                trackbarLowBatteryLevel.Value.ToString() + StringTable.aaa(-1649935496);
        }

        private void trackbarBatteryLevelCritical_ValueChanged(object sender, EventArgs e)
        {
            labelCriticalBatteryPercentage.Text =
                trackbarCriticalBatteryLevel.Value.ToString() + StringTable.aaa(-1649935496);
        }

        private void trackbarBatteryLevelMinimum_ValueChanged(object sender, EventArgs e)
        {
            labelLowCriticalLevelsPercentage.Text = 
                trackbarLowCriticalLevel.Value.ToString() + StringTable.aaa(-1649935496);
        }     

        private void trackbarBatteryLevelDesiredMinimum_ValueChanged(object sender, EventArgs e)
        {
            labelFullBatteryPercentage.Text =
                trackbarFullBatteryLevel.Value.ToString() + StringTable.aaa(-1649935496);
        }

        private void trackbarBatteryLevelMinimum_Scroll(object sender, EventArgs e)
        {
            // Keeps the soft minimum at or below critical. With critical at 10, dragging the
            // minimum to 15 snaps it back to 10.
            if(this.trackbarLowCriticalLevel.Value >= this.trackbarCriticalBatteryLevel.Value)
            {
                this.trackbarLowCriticalLevel.Value = this.trackbarCriticalBatteryLevel.Value;
            }                     
        }

        private void trackbarBatteryLevelDesiredMinimum_Scroll(object sender, EventArgs e)
        {
            // Keeps full at or above low. With low at 20, dragging full to 15 snaps it to 20.
            if (this.trackbarFullBatteryLevel.Value <= this.trackbarLowBatteryLevel.Value)
            {
                this.trackbarFullBatteryLevel.Value = this.trackbarLowBatteryLevel.Value; 
            }
        }

        private void trackbarBatteryLevelLow_Scroll(object sender, EventArgs e)
        {
            // Keeps low at or above critical; equal values are allowed.
            if (this.trackbarLowBatteryLevel.Value <= this.trackbarCriticalBatteryLevel.Value)
            {
                this.trackbarLowBatteryLevel.Value = this.trackbarCriticalBatteryLevel.Value;
            }
        }

        private void trackbarBatteryLevelCritical_Scroll(object sender, EventArgs e)
        {
            // Holds critical between the soft minimum and low. With minimum 5 and low 20, a drag
            // to 25 becomes 20 and a drag to 3 becomes 5.
            if (this.trackbarCriticalBatteryLevel.Value >= this.trackbarLowBatteryLevel.Value)
            {
                this.trackbarCriticalBatteryLevel.Value = this.trackbarLowBatteryLevel.Value; 
            }
            else if (this.trackbarCriticalBatteryLevel.Value <= this.trackbarLowCriticalLevel.Value)
            {
                this.trackbarCriticalBatteryLevel.Value = this.trackbarLowCriticalLevel.Value; 
            }
        }

        private void numericUpDownLowBatteryMinutes_ValueChanged(object sender, EventArgs e)
        {
            // A low value at or below critical is raised to critical. That assignment raises
            // ValueChanged again, and the second pass finds nothing to change.
            if(this.numericUpDownLowBatteryMinutes.Value <= this.numericUpDownCriticalBatteryMinutes.Value)
            {
                this.numericUpDownLowBatteryMinutes.Value = this.numericUpDownCriticalBatteryMinutes.Value;
            }
        }

        private void numericUpDownCriticalBatteryMinutes_ValueChanged(object sender, EventArgs e)
        {
            // A critical value at or above low is lowered to low. With low at 30, entering 45
            // becomes 30.
            if (this.numericUpDownCriticalBatteryMinutes.Value >= this.numericUpDownLowBatteryMinutes.Value)
            {
                this.numericUpDownCriticalBatteryMinutes.Value = this.numericUpDownLowBatteryMinutes.Value;
            }
        }

        private void tabpagelistpanel_Paint(object sender, PaintEventArgs e)
        {
            // Fills the header with a vertical gradient from the form's back color to white. It
            // covers only the horizontal span being repainted, but always the full header height.
            using (Brush brush = new LinearGradientBrush(titleHeader1.ClientRectangle, 
                this.BackColor, Color.White, 
                LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle.Left, 
                    0, e.ClipRectangle.Width, titleHeader1.Height);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            //reset localization
            if (Translate.GetCurrentTranslation() != this.PersistedTranslation)
            {
                Translate.SetActiveTranslation(this.PersistedTranslation);
            }

            //reset toolbar font
            if (this.PersistedToolbarFont != Setting.Font)
            {
                Setting.Font = this.PersistedToolbarFont;
            }

            //Instantly reset current theme
            themeChanged(this, new ThemeChangedEventArgs(ThemeManager.CurrentTheme));

            // The Cancel button is also the form's CancelButton, so pressing Escape runs this
            // handler too.
            this.Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {            
            Setting.ShowTooltip = checkboxShowTooltip.Checked;
            Setting.UseStatisticalBatteryTime = checkboxUseStatisticalBatteryTime.Checked;
            Setting.UseSeparateBatteryProfilesPerPowerScheme = checkboxUseSeparateBatteryProfilesPerPowerScheme.Checked;
            Setting.HideBatteryBarOnFullBattery = checkboxHideBatteryBarOnFullBattery.Checked;
            Setting.ForceChargeRateEstimation = checkboxForceChargeRateEstimation.Checked;

            // The battery manager is refreshed only when the ID option actually changed, and only
            // after the new value is stored, so the refresh reads the new value.
            bool previousUseAlternateBatteryUniqueID = Setting.UseAlternateBatteryUniqueID;
            Setting.UseAlternateBatteryUniqueID = checkboxUseAlternateBatteryUniqueID.Checked;
            if (previousUseAlternateBatteryUniqueID != checkboxUseAlternateBatteryUniqueID.Checked)
            {
                BatteryManager.Instance.Refresh();
            }
           
            Setting.AlternateTimeAndPercent = checkboxAlternateTimeAndPercent.Checked;
            Setting.DisplayDualBatteryStatusPopup = checkboxDisplayDualBatteryStatusPopup.Checked;
            Setting.DisplayBatteryIDInPopupStatus = checkboxDisplayBatteryIDInPopupStatus.Checked;
            // Storing the label's font keeps whatever the font picker last previewed.
            Setting.Font = labelFontSetting.Font;
            Setting.DigitsInPercent = (byte) numericUpDownSignificantDigitsInPercent.Value;
            Setting.ShowPercentRemainingWhenCharged = checkboxShowPercentRemainingWhenBatteryCharged.Checked;
            
            //Handle language
            CultureInfo newLanguage = (CultureInfo)comboboxTranslations.SelectedItem;
            // Compared by name with the stored translation. When it differs, the new language is
            // stored and made active.
            if (newLanguage.Name != Setting.Translation.Name)
            {
                Setting.Translation = newLanguage;
                Translate.SetActiveTranslation(newLanguage);
            }

            //pass on the event to set a new theme
            if (comboboxThemes.SelectedItem != null)
            {
                // Only here does the selected theme become current; the combo box's own handler
                // only previews it.
                ThemeManager.CurrentTheme = (ThemeInfo)comboboxThemes.SelectedItem;
            }

            //Create a ToolbarTextDisplayState list
            List<ToolbarTextDisplayState> textDisplaySettingsList = new List<ToolbarTextDisplayState>(4);
            if (checkboxTimeRemaining.Checked)
            {
                textDisplaySettingsList.Add(ToolbarTextDisplayState.TimeRemaining);
            }
            if (checkboxTimeFinished.Checked)
            {
                textDisplaySettingsList.Add(ToolbarTextDisplayState.TimeFinished);
            }
            if (checkboxPercentageRemaining.Checked)
            {
                textDisplaySettingsList.Add(ToolbarTextDisplayState.PercentRemaining);
            }
            if (checkboxDischargeRate.Checked)
            {
                textDisplaySettingsList.Add(ToolbarTextDisplayState.DischargeRate);
            }
            if (checkboxCapacityRemaining.Checked)
            {
                textDisplaySettingsList.Add(ToolbarTextDisplayState.CapacityRemaining);
            }

            // An empty list is stored as a single None entry rather than as an empty list.
            if (0 == textDisplaySettingsList.Count)
            {
                textDisplaySettingsList.Add(ToolbarTextDisplayState.None);
            }

            Setting.ToolbarTextDisplay = textDisplaySettingsList;

            //alerts
            Setting.ShowCriticalBatteryWarning = checkboxShowCriticalBatteryWarning.Checked;
            Setting.PlayCriticalBatteryAlarm = checkboxPlayCriticalBatteryAlarm.Checked;
            // Alarm paths are saved from the labels regardless of their checkboxes. Unticking a
            // custom alarm clears its label through the Click handlers, so an unticked alarm saves
            // a cleared path.
            Setting.CustomCriticalBatteryAlarm = labelCustomCriticalBatteryAlarm.FullText;
            Setting.PlayCriticalBatterySpeakerBeep = checkboxPlayCriticalBatterySpeakerBeep.Checked;
            // Unlike alarm paths, script paths are saved only while their checkbox is ticked, and
            // as an empty string otherwise.
            Setting.CriticalBatteryCustomScript = checkboxCustomCriticalBatteryScript.Checked ?
                labelCustomCriticalBatteryScriptText.FullText : string.Empty;

            Setting.ShowLowBatteryWarning = checkboxShowLowBatteryWarning.Checked;
            Setting.PlayLowBatteryAlarm = checkboxPlayLowBatteryAlarm.Checked;
            Setting.CustomLowBatteryAlarm = labelCustomLowBatteryAlarm.FullText;
            Setting.PlayLowBatterySpeakerBeep = checkboxPlayLowBatterySpeakerBeep.Checked;
            Setting.LowBatteryCustomScript = checkboxCustomLowBatteryScript.Checked ?
                labelCustomLowBatteryScriptText.FullText : string.Empty;

            Setting.ShowFullBatteryNotification = checkboxShowFullBatteryNotification.Checked;
            Setting.PlayFullBatteryAlarm = checkboxPlayFullBatteryAlarm.Checked;
            Setting.CustomFullBatteryAlarm = labelCustomFullBatteryAlarm.FullText;
            Setting.PlayFullBatterySpeakerBeep = checkboxPlayFullBatterySpeakerBeep.Checked;

            //auto close
            Setting.AutoCloseNotification = checkboxAutoCloseNotification.Checked;
            Setting.FullBatteryCustomScript = checkboxCustomFullBatteryScript.Checked ?
                labelCustomFullBatteryScriptText.FullText : string.Empty;
            try
            {
                // Convert.ToUInt32 throws OverflowException for values outside the unsigned range.
                // In that case the error is logged and 300 seconds, the designer default, is
                // stored instead.
                Setting.AutoCloseNotificationTimeout =
                    Convert.ToUInt32(numericAutoCloseNotificationTimeout.Value);
            }
            catch (OverflowException exc)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, exc,
                    StringTable.aaa(-1649940556) +
                    numericAutoCloseNotificationTimeout.Value.ToString() +
                    StringTable.aaa(-1649940517));

                Setting.AutoCloseNotificationTimeout = 300u;
            }

            //low and critical levels
            if (radiobuttonBatteryWarningOnPercent.Checked)
            {
                Setting.BatteryWarningType = BatteryWarningType.Percent;
            }
            else if (radiobuttonBatteryWarningOnTime.Checked)
            {
                Setting.BatteryWarningType = BatteryWarningType.Time;
            }

            // The casts lose nothing: the sliders run 0 to 100 and the minute boxes 0 to 500.
            Setting.BatteryLowPercent = (byte)trackbarLowBatteryLevel.Value;
            Setting.BatteryCriticalPercent = (byte)trackbarCriticalBatteryLevel.Value;
            Setting.SoftMinimumPercent = (byte)trackbarLowCriticalLevel.Value;
            Setting.BatteryFullPercent = (byte)trackbarFullBatteryLevel.Value;

            Setting.BatteryLowMinutes = (ushort)numericUpDownLowBatteryMinutes.Value;
            Setting.BatteryCriticalMinutes = (ushort)numericUpDownCriticalBatteryMinutes.Value;

            //power saving schemes
            if (checkboxPowerSaving_ChangeSchemeOnBatteryPower.Checked)
            {
                // The selected value's text, which is the scheme name, is stored; an unticked
                // option stores null.
                Setting.PowerSaving_SwitchPowerProfileOnBattery =
                    comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.SelectedValue.ToString();
            }
            else
            {
                Setting.PowerSaving_SwitchPowerProfileOnBattery = null;
            }

            if (checkboxPowerSaving_ChangeSchemePluggedIn.Checked)
            {
                Setting.PowerSaving_SwitchPowerProfileOnPluggedIn =
                    comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.SelectedValue.ToString();
            }
            else
            {
                Setting.PowerSaving_SwitchPowerProfileOnPluggedIn = null;
            }

            //other vista power saving
            Setting.PowerSaving_DisableAero = checkboxPowerSaving_DisableAero.Checked;
            Setting.PowerSaving_DisableAeroBelowAPercentage = checkboxPowerSaving_DisableAeroBelowPercent.Checked;
            Setting.PowerSaving_DisableAeroBelowPercent = (byte)numericUpDownPowerSaving_DisableAeroBelowPercent.Value;
            
            //auto updater
            Setting.Update_AutoUpdateEnabled = checkboxAutoUpdateEnabled.Checked;
            Setting.Update_CheckForBetaReleases = checkboxCheckForBetaReleases.Checked;

            //log batteries
            Setting.LogBatteryStatus = checkboxEnableBatteryStatusLogging.Checked;

            // Persists everything assigned above before the form closes.
            Setting.Save();
            this.Close();
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            // After confirmation, the settings are removed and Load runs again, so every control
            // shows the values now in Setting. This also retakes the translation and font
            // snapshots used by Cancel.
            if (MessageBox.Show(Translate.SettingsForm_UpdateResetSettings, 
                Translate.SettingsForm_FormTitle, 
                MessageBoxType.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                Setting.RemoveProSettings();
                SettingsForm_Load(this, EventArgs.Empty);
            }
        }

        private void buttonSubmitFeedback_Click(object sender, EventArgs e)
        {
            FeedbackForm feedback = new FeedbackForm();
            feedback.Show(this, FeedbackForm.FeedbackTypes.Enhancement);
        }

        private void buttonChooseCustomCriticalBatteryAlarm_Click(object sender, EventArgs e)
        {
            SelectSoundFile(labelCustomCriticalBatteryAlarm);
        }

        private void SelectSoundFile(LabelEllipsis labelControl)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // Only existing files can be picked, and shortcuts resolve to their targets.
            dialog.CheckFileExists = true;
            dialog.DereferenceLinks = true;
            dialog.Filter = StringTable.aaa(-1649940533);

            // The starting folder is an environment variable's value joined with a fixed subfolder
            // name. It is used only if that folder exists.
            string initialDir = System.Environment.GetEnvironmentVariable(StringTable.aaa(-1649940501));
            initialDir = System.IO.Path.Combine(initialDir, StringTable.aaa(-1649940710));

            if (System.IO.Directory.Exists(initialDir))
            {
                dialog.InitialDirectory = initialDir;
            }

            if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen file is played as a test, and the label keeps it only when playback
                // starts. A failed test leaves the previous path.
                if (this.PlaySound(dialog.FileName))
                {
                    labelControl.Text = dialog.FileName;
                }
            }
            dialog.Dispose();
        }

        private void checkboxCustomCriticalBatteryAlarm_Click(object sender, EventArgs e)
        {
            //clear the alarm file when the custom alarm is turned off
            if (false == checkboxCustomCriticalBatteryAlarm.Checked)
            {
                // Click fires after the check state toggles, so an unticked box here means the
                // user has just turned the custom alarm off.
                this.labelCustomCriticalBatteryAlarm.Text = null;
            }
        }

        private void labelCustomCriticalBatteryAlarm_Click(object sender, EventArgs e)
        {
            // Clicking the path label replays the chosen sound; the result is ignored.
            this.PlaySound(labelCustomCriticalBatteryAlarm.FullText);
        }

        private bool PlaySound(string soundFile)
        {
            // Empty paths and missing files return false without trying playback.
            if (false == string.IsNullOrEmpty(soundFile)
                && File.Exists(soundFile))
            {
                SoundPlayer player = null;
                try
                {
                    player = new SoundPlayer(soundFile);
                    // Play returns without waiting for the sound to finish.
                    player.Play();
                    return true;
                }
                catch (Exception exc)
                {
                    // SoundPlayer raises InvalidOperationException for data that is not a valid
                    // wave file, and TimeoutException when loading takes too long. Those show an
                    // error and return false; any other exception is rethrown.
                    if (exc is System.InvalidOperationException || exc is System.TimeoutException)
                    {
                        MessageBox.Show(StringTable.aaa(-1649940722), Translate.MessageBox_Error, MessageBoxType.Error);
                        return false;
                    }

                    throw;
                }
                finally
                {
                    if (player != null)
                    {
                        player.Dispose();
                    }
                }
            }

            return false;
        }

        private void buttonChooseCustomFullBatteryScript_Click(object sender, EventArgs e)
        {
            ScriptSelect(labelCustomFullBatteryScriptText);
        }

        private void buttonChooseCustomLowBatteryScript_Click(object sender, EventArgs e)
        {
            ScriptSelect(labelCustomLowBatteryScriptText);
        }

        private void buttonChooseCustomCriticalBatteryScript_Click(object sender, EventArgs e)
        {
            ScriptSelect(labelCustomCriticalBatteryScriptText);
        }

        private void ScriptSelect(LabelEllipsis labelControl)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.CheckFileExists = true;
            dialog.DereferenceLinks = true;
            dialog.Filter = StringTable.aaa(-1649940629);

            // The starting folder comes straight from an environment variable and is used only if
            // it exists. Unlike sound files, the chosen script is not tried out before it is kept.
            string initialDir = System.Environment.GetEnvironmentVariable(StringTable.aaa(-1649940847));

            if (System.IO.Directory.Exists(initialDir))
            {
                dialog.InitialDirectory = initialDir;
            }

            if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Cancelling the dialog leaves the previous path.
                labelControl.Text = dialog.FileName;
            }
            dialog.Dispose();
        }

        private void labelOpenLogFileFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start on a folder path opens it in the shell. Any failure is logged as a
                // warning, and its message is shown inside the translated error text.
                Process.Start(Setting.SettingsPath);
            }
            catch (Exception exc)
            {
                DebugLog.LogException(DebugLog.LogLevel.Warning, exc, StringTable.aaa(-1649940657));
                MessageBox.Show(this,
                    string.Format(Translate.SettingsForm_ToolsOpenLogFileFolderError, exc.Message),
                    Translate.MessageBox_Error, MessageBoxType.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The container owns non-control components such as the image list, so it is disposed
            // with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Creates every control, places them in nested table layouts and sets designer defaults,
        /// such as 30 for both minute boxes, 300 for the auto-close timeout and 0 to 100 for the
        /// sliders. Several click handlers are inline: the full and low custom-alarm checkboxes
        /// clear their path labels when unticked, their labels replay the sound, their choose
        /// buttons open the sound picker, and their script labels open the script picker. The
        /// critical-battery controls use named methods instead.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(SettingsForm));
            tableLayoutPanelBottom = new System.Windows.Forms.TableLayoutPanel();
            buttonSave = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            fontDialogToolbarFont = new System.Windows.Forms.FontDialog();
            imagelistTabPages = new System.Windows.Forms.ImageList(components);
            tabControlMain = new CustomTabControl();
            tabpageGeneral = new System.Windows.Forms.TabPage();
            groupboxGeneral = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            checkboxForceChargeRateEstimation = new System.Windows.Forms.CheckBox();
            checkboxHideBatteryBarOnFullBattery = new System.Windows.Forms.CheckBox();
            checkboxUseAlternateBatteryUniqueID = new System.Windows.Forms.CheckBox();
            checkboxUseSeparateBatteryProfilesPerPowerScheme = new System.Windows.Forms.CheckBox();
            checkboxUseStatisticalBatteryTime = new System.Windows.Forms.CheckBox();
            checkboxShowTooltip = new System.Windows.Forms.CheckBox();
            comboboxTranslations = new System.Windows.Forms.ComboBox();
            labelLanguage = new System.Windows.Forms.Label();
            tabpageDisplay = new System.Windows.Forms.TabPage();
            groupboxAppearance = new System.Windows.Forms.GroupBox();
            tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            checkboxDisplayBatteryIDInPopupStatus = new System.Windows.Forms.CheckBox();
            checkboxDisplayDualBatteryStatusPopup = new System.Windows.Forms.CheckBox();
            comboboxThemes = new System.Windows.Forms.ComboBox();
            labelBatteryBarTheme = new System.Windows.Forms.Label();
            numericUpDownSignificantDigitsInPercent = new System.Windows.Forms.NumericUpDown();
            labelPercentageSignificantDigits = new System.Windows.Forms.Label();
            labelPercentageSignificantDigitsExample = new System.Windows.Forms.Label();
            labelFontSetting = new System.Windows.Forms.Label();
            labelFontSettingLabel = new System.Windows.Forms.Label();
            checkboxShowPercentRemainingWhenBatteryCharged = new System.Windows.Forms.CheckBox();
            checkboxAlternateTimeAndPercent = new System.Windows.Forms.CheckBox();
            groupboxInformation = new System.Windows.Forms.GroupBox();
            tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            checkboxCapacityRemaining = new System.Windows.Forms.CheckBox();
            checkboxDischargeRate = new System.Windows.Forms.CheckBox();
            checkboxPercentageRemaining = new System.Windows.Forms.CheckBox();
            checkboxTimeRemaining = new System.Windows.Forms.CheckBox();
            checkboxTimeFinished = new System.Windows.Forms.CheckBox();
            tabpageNotifications = new System.Windows.Forms.TabPage();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            groupboxFullBattery = new System.Windows.Forms.GroupBox();
            tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            checkboxCustomFullBatteryScript = new System.Windows.Forms.CheckBox();
            labelCustomFullBatteryScriptText = new LabelEllipsis();
            buttonCustomFullBatteryScript = new System.Windows.Forms.Button();
            checkboxPlayFullBatterySpeakerBeep = new System.Windows.Forms.CheckBox();
            checkboxPlayFullBatteryAlarm = new System.Windows.Forms.CheckBox();
            checkboxShowFullBatteryNotification = new System.Windows.Forms.CheckBox();
            checkboxCustomFullBatteryAlarm = new System.Windows.Forms.CheckBox();
            labelCustomFullBatteryAlarm = new LabelEllipsis();
            buttonChooseCustomFullBatteryAlarm = new System.Windows.Forms.Button();
            groupboxLowBattery = new System.Windows.Forms.GroupBox();
            tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            checkboxCustomLowBatteryScript = new System.Windows.Forms.CheckBox();
            labelCustomLowBatteryScriptText = new LabelEllipsis();
            buttonCustomLowBatteryScript = new System.Windows.Forms.Button();
            checkboxPlayLowBatterySpeakerBeep = new System.Windows.Forms.CheckBox();
            checkboxPlayLowBatteryAlarm = new System.Windows.Forms.CheckBox();
            checkboxShowLowBatteryWarning = new System.Windows.Forms.CheckBox();
            checkboxCustomLowBatteryAlarm = new System.Windows.Forms.CheckBox();
            labelCustomLowBatteryAlarm = new LabelEllipsis();
            buttonChooseCustomLowBatteryAlarm = new System.Windows.Forms.Button();
            groupboxCriticalBattery = new System.Windows.Forms.GroupBox();
            tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            checkboxCustomCriticalBatteryScript = new System.Windows.Forms.CheckBox();
            labelCustomCriticalBatteryScriptText = new LabelEllipsis();
            buttonCustomCriticalBatteryScript = new System.Windows.Forms.Button();
            checkboxPlayCriticalBatteryAlarm = new System.Windows.Forms.CheckBox();
            checkboxShowCriticalBatteryWarning = new System.Windows.Forms.CheckBox();
            checkboxCustomCriticalBatteryAlarm = new System.Windows.Forms.CheckBox();
            labelCustomCriticalBatteryAlarm = new LabelEllipsis();
            buttonChooseCustomCriticalBatteryAlarm = new System.Windows.Forms.Button();
            checkboxPlayCriticalBatterySpeakerBeep = new System.Windows.Forms.CheckBox();
            flowLayoutPanelAutoClose = new System.Windows.Forms.FlowLayoutPanel();
            checkboxAutoCloseNotification = new System.Windows.Forms.CheckBox();
            numericAutoCloseNotificationTimeout = new System.Windows.Forms.NumericUpDown();
            labelAutoCloseNotificationSeconds = new System.Windows.Forms.Label();
            tabpageLevels = new System.Windows.Forms.TabPage();
            groupboxBatteryWarningLevels = new System.Windows.Forms.GroupBox();
            tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            groupboxFullBatteryLevel = new System.Windows.Forms.GroupBox();
            tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            labelFullBatteryPercentage = new System.Windows.Forms.Label();
            trackbarFullBatteryLevel = new System.Windows.Forms.TrackBar();
            groupboxBatteryWarningType = new System.Windows.Forms.GroupBox();
            tableLayoutPanel14 = new System.Windows.Forms.TableLayoutPanel();
            radiobuttonBatteryWarningOnPercent = new System.Windows.Forms.RadioButton();
            radiobuttonBatteryWarningOnTime = new System.Windows.Forms.RadioButton();
            groupboxLowBatteryLevels = new System.Windows.Forms.GroupBox();
            tableLayoutPanel15 = new System.Windows.Forms.TableLayoutPanel();
            trackbarLowBatteryLevel = new System.Windows.Forms.TrackBar();
            labelLowBatteryPercentage = new System.Windows.Forms.Label();
            numericUpDownLowBatteryMinutes = new System.Windows.Forms.NumericUpDown();
            labelLowBatteryMinutesLabel = new System.Windows.Forms.Label();
            groupboxCriticalBatteryLevel = new System.Windows.Forms.GroupBox();
            tableLayoutPanel16 = new System.Windows.Forms.TableLayoutPanel();
            labelCriticalBatteryPercentage = new System.Windows.Forms.Label();
            trackbarCriticalBatteryLevel = new System.Windows.Forms.TrackBar();
            labelCriticalBatteryMinutesLabel = new System.Windows.Forms.Label();
            numericUpDownCriticalBatteryMinutes = new System.Windows.Forms.NumericUpDown();
            groupboxLowCriticalLevels = new System.Windows.Forms.GroupBox();
            tableLayoutPanel17 = new System.Windows.Forms.TableLayoutPanel();
            labelLowCriticalLevelsPercentage = new System.Windows.Forms.Label();
            trackbarLowCriticalLevel = new System.Windows.Forms.TrackBar();
            tabpagepowersaving = new System.Windows.Forms.TabPage();
            tableLayoutPanel18 = new System.Windows.Forms.TableLayoutPanel();
            groupboxWhenPluggedIn = new System.Windows.Forms.GroupBox();
            tableLayoutPanel19 = new System.Windows.Forms.TableLayoutPanel();
            checkboxPowerSaving_ChangeSchemePluggedIn = new System.Windows.Forms.CheckBox();
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn = new System.Windows.Forms.ComboBox();
            groupboxWhenOnBatteryPower = new System.Windows.Forms.GroupBox();
            tableLayoutPanel20 = new System.Windows.Forms.TableLayoutPanel();
            checkboxPowerSaving_ChangeSchemeOnBatteryPower = new System.Windows.Forms.CheckBox();
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower = new System.Windows.Forms.ComboBox();
            checkboxPowerSaving_DisableAero = new System.Windows.Forms.CheckBox();
            checkboxPowerSaving_DisableAeroBelowPercent = new System.Windows.Forms.CheckBox();
            numericUpDownPowerSaving_DisableAeroBelowPercent = new System.Windows.Forms.NumericUpDown();
            labelPowerSaving_DisableAeroBelowPercent = new System.Windows.Forms.Label();
            tabpageOther = new System.Windows.Forms.TabPage();
            groupboxOther = new System.Windows.Forms.GroupBox();
            tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            buttonSubmitFeedback = new System.Windows.Forms.Button();
            buttonCheckForUpdates = new System.Windows.Forms.Button();
            buttonResetProfiles = new System.Windows.Forms.Button();
            buttonReset = new System.Windows.Forms.Button();
            checkboxAutoUpdateEnabled = new System.Windows.Forms.CheckBox();
            checkboxCheckForBetaReleases = new System.Windows.Forms.CheckBox();
            checkboxEnableBatteryStatusLogging = new System.Windows.Forms.CheckBox();
            labelOpenLogFileFolder = new System.Windows.Forms.LinkLabel();
            titleHeader1 = new PaintNotifyLabel();
            borderExtender1 = new BorderExtender();
            tableLayoutPanelBottom.SuspendLayout();
            tabControlMain.SuspendLayout();
            tabpageGeneral.SuspendLayout();
            groupboxGeneral.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tabpageDisplay.SuspendLayout();
            groupboxAppearance.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownSignificantDigitsInPercent).BeginInit();
            groupboxInformation.SuspendLayout();
            tableLayoutPanel9.SuspendLayout();
            tabpageNotifications.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            groupboxFullBattery.SuspendLayout();
            tableLayoutPanel7.SuspendLayout();
            groupboxLowBattery.SuspendLayout();
            tableLayoutPanel8.SuspendLayout();
            groupboxCriticalBattery.SuspendLayout();
            tableLayoutPanel11.SuspendLayout();
            flowLayoutPanelAutoClose.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericAutoCloseNotificationTimeout).BeginInit();
            tabpageLevels.SuspendLayout();
            groupboxBatteryWarningLevels.SuspendLayout();
            tableLayoutPanel6.SuspendLayout();
            groupboxFullBatteryLevel.SuspendLayout();
            tableLayoutPanel12.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarFullBatteryLevel).BeginInit();
            groupboxBatteryWarningType.SuspendLayout();
            tableLayoutPanel14.SuspendLayout();
            groupboxLowBatteryLevels.SuspendLayout();
            tableLayoutPanel15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarLowBatteryLevel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownLowBatteryMinutes).BeginInit();
            groupboxCriticalBatteryLevel.SuspendLayout();
            tableLayoutPanel16.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarCriticalBatteryLevel).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownCriticalBatteryMinutes).BeginInit();
            groupboxLowCriticalLevels.SuspendLayout();
            tableLayoutPanel17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarLowCriticalLevel).BeginInit();
            tabpagepowersaving.SuspendLayout();
            tableLayoutPanel18.SuspendLayout();
            groupboxWhenPluggedIn.SuspendLayout();
            tableLayoutPanel19.SuspendLayout();
            groupboxWhenOnBatteryPower.SuspendLayout();
            tableLayoutPanel20.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownPowerSaving_DisableAeroBelowPercent).BeginInit();
            tabpageOther.SuspendLayout();
            groupboxOther.SuspendLayout();
            tableLayoutPanel10.SuspendLayout();
            this.SuspendLayout();

            //
            // tableLayoutPanelBottom
            //
            tableLayoutPanelBottom.AutoSize = true;
            tableLayoutPanelBottom.ColumnCount = 3;
            tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelBottom.Controls.Add(buttonSave, 1, 0);
            tableLayoutPanelBottom.Controls.Add(buttonCancel, 2, 0);
            borderExtender1.SetCustomBorders(tableLayoutPanelBottom, AnchorStyles.Top);
            tableLayoutPanelBottom.Dock = DockStyle.Bottom;
            tableLayoutPanelBottom.Location = new System.Drawing.Point(0, 526);
            tableLayoutPanelBottom.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanelBottom.Name = StringTable.aaa(-1649942064);
            tableLayoutPanelBottom.Padding = new System.Windows.Forms.Padding(6);
            tableLayoutPanelBottom.RowCount = 1;
            tableLayoutPanelBottom.RowStyles.Add(new RowStyle());
            tableLayoutPanelBottom.Size = new System.Drawing.Size(600, 47);
            tableLayoutPanelBottom.TabIndex = 0;

            //
            // buttonSave
            //
            buttonSave.AutoSize = true;
            buttonSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonSave.Location = new System.Drawing.Point(411, 9);
            buttonSave.Margin = new System.Windows.Forms.Padding(8, 3, 8, 3);
            buttonSave.Name = StringTable.aaa(-1649942020);
            buttonSave.Padding = new System.Windows.Forms.Padding(12, 1, 12, 1);
            buttonSave.Size = new System.Drawing.Size(74, 29);
            buttonSave.TabIndex = 0;
            buttonSave.Text = StringTable.aaa(-1649940802);
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new System.EventHandler(buttonSave_Click);

            //
            // buttonCancel
            //
            buttonCancel.AutoSize = true;
            buttonCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(501, 9);
            buttonCancel.Margin = new System.Windows.Forms.Padding(8, 3, 8, 3);
            buttonCancel.Name = StringTable.aaa(-1649942249);
            buttonCancel.Padding = new System.Windows.Forms.Padding(12, 1, 12, 1);
            buttonCancel.Size = new System.Drawing.Size(85, 29);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = StringTable.aaa(-1649942265);
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);

            //
            // fontDialogToolbarFont
            //
            fontDialogToolbarFont.FontMustExist = true;

            //
            // imagelistTabPages
            //
            imagelistTabPages.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.aaa(-1649940814)));
            imagelistTabPages.TransparentColor = Color.Transparent;
            imagelistTabPages.Images.SetKeyName(0, StringTable.aaa(-1649940779));
            imagelistTabPages.Images.SetKeyName(1, StringTable.aaa(-1649940741));
            imagelistTabPages.Images.SetKeyName(2, StringTable.aaa(-1649940762));
            imagelistTabPages.Images.SetKeyName(3, StringTable.aaa(-1649940978));
            imagelistTabPages.Images.SetKeyName(4, StringTable.aaa(-1649940946));
            imagelistTabPages.Images.SetKeyName(5, StringTable.aaa(-1649940909));

            //
            // tabControlMain
            //
            tabControlMain.Appearance = TabAppearance.Buttons;
            tabControlMain.Controls.Add(tabpageGeneral);
            tabControlMain.Controls.Add(tabpageDisplay);
            tabControlMain.Controls.Add(tabpageNotifications);
            tabControlMain.Controls.Add(tabpageLevels);
            tabControlMain.Controls.Add(tabpagepowersaving);
            tabControlMain.Controls.Add(tabpageOther);
            tabControlMain.Dock = DockStyle.Fill;
            tabControlMain.ImageList = imagelistTabPages;
            tabControlMain.ItemSize = new System.Drawing.Size(110, 56);
            tabControlMain.Location = new System.Drawing.Point(0, 48);
            tabControlMain.Margin = new System.Windows.Forms.Padding(0);
            tabControlMain.Name = StringTable.aaa(-1649940925);
            tabControlMain.Padding = new System.Drawing.Point(12, 0);
            tabControlMain.SelectedIndex = 0;
            tabControlMain.Size = new System.Drawing.Size(600, 478);
            tabControlMain.TabIndex = 1;
            //
            // tabpageGeneral
            //
            tabpageGeneral.BackColor = SystemColors.Control;
            tabpageGeneral.Controls.Add(groupboxGeneral);
            tabpageGeneral.ImageKey = StringTable.aaa(-1649944097);
            tabpageGeneral.Location = new System.Drawing.Point(4, 60);
            tabpageGeneral.Margin = new System.Windows.Forms.Padding(0);
            tabpageGeneral.Name = StringTable.aaa(-1649940885);
            tabpageGeneral.Padding = new System.Windows.Forms.Padding(3);
            tabpageGeneral.Size = new System.Drawing.Size(592, 414);
            tabpageGeneral.TabIndex = 0;
            tabpageGeneral.Text = StringTable.aaa(-1649940070);
            tabpageGeneral.UseVisualStyleBackColor = true;
            //
            // groupboxGeneral
            //
            groupboxGeneral.AutoSize = true;
            groupboxGeneral.Controls.Add(tableLayoutPanel1);
            groupboxGeneral.Dock = DockStyle.Fill;
            groupboxGeneral.Location = new System.Drawing.Point(3, 3);
            groupboxGeneral.Name = StringTable.aaa(-1649940084);
            groupboxGeneral.Size = new System.Drawing.Size(586, 408);
            groupboxGeneral.TabIndex = 0;
            groupboxGeneral.TabStop = false;
            groupboxGeneral.Text = StringTable.aaa(-1649940037);
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(checkboxForceChargeRateEstimation, 0, 8);
            tableLayoutPanel1.Controls.Add(checkboxHideBatteryBarOnFullBattery, 0, 6);
            tableLayoutPanel1.Controls.Add(checkboxUseAlternateBatteryUniqueID, 0, 4);
            tableLayoutPanel1.Controls.Add(checkboxUseSeparateBatteryProfilesPerPowerScheme, 0, 3);
            tableLayoutPanel1.Controls.Add(checkboxUseStatisticalBatteryTime, 0, 2);
            tableLayoutPanel1.Controls.Add(checkboxShowTooltip, 0, 1);
            tableLayoutPanel1.Controls.Add(comboboxTranslations, 1, 0);
            tableLayoutPanel1.Controls.Add(labelLanguage, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel1.Name = StringTable.aaa(-1649940060);
            tableLayoutPanel1.RowCount = 10;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(580, 387);
            tableLayoutPanel1.TabIndex = 1;
            //
            // checkboxForceChargeRateEstimation
            //
            checkboxForceChargeRateEstimation.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(checkboxForceChargeRateEstimation, 3);
            checkboxForceChargeRateEstimation.Dock = DockStyle.Fill;
            checkboxForceChargeRateEstimation.Location = new System.Drawing.Point(3, 168);
            checkboxForceChargeRateEstimation.Name = StringTable.aaa(-1649940013);
            checkboxForceChargeRateEstimation.Size = new System.Drawing.Size(574, 21);
            checkboxForceChargeRateEstimation.TabIndex = 15;
            checkboxForceChargeRateEstimation.Text = StringTable.aaa(-1649939978);
            //
            // checkboxHideBatteryBarOnFullBattery
            //
            checkboxHideBatteryBarOnFullBattery.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(checkboxHideBatteryBarOnFullBattery, 3);
            checkboxHideBatteryBarOnFullBattery.Dock = DockStyle.Fill;
            checkboxHideBatteryBarOnFullBattery.Location = new System.Drawing.Point(3, 141);
            checkboxHideBatteryBarOnFullBattery.Name = StringTable.aaa(-1649940221);
            checkboxHideBatteryBarOnFullBattery.Size = new System.Drawing.Size(574, 21);
            checkboxHideBatteryBarOnFullBattery.TabIndex = 14;
            checkboxHideBatteryBarOnFullBattery.Text = StringTable.aaa(-1649940182);
            //
            // checkboxUseAlternateBatteryUniqueID
            //
            checkboxUseAlternateBatteryUniqueID.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(checkboxUseAlternateBatteryUniqueID, 3);
            checkboxUseAlternateBatteryUniqueID.Dock = DockStyle.Fill;
            checkboxUseAlternateBatteryUniqueID.Location = new System.Drawing.Point(3, 114);
            checkboxUseAlternateBatteryUniqueID.Name = StringTable.aaa(-1649940106);
            checkboxUseAlternateBatteryUniqueID.Size = new System.Drawing.Size(574, 21);
            checkboxUseAlternateBatteryUniqueID.TabIndex = 13;
            checkboxUseAlternateBatteryUniqueID.Text = StringTable.aaa(-1649940329);
            //
            // checkboxUseSeparateBatteryProfilesPerPowerScheme
            //
            checkboxUseSeparateBatteryProfilesPerPowerScheme.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(checkboxUseSeparateBatteryProfilesPerPowerScheme, 3);
            checkboxUseSeparateBatteryProfilesPerPowerScheme.Dock = DockStyle.Fill;
            checkboxUseSeparateBatteryProfilesPerPowerScheme.Location = new System.Drawing.Point(3, 87);
            checkboxUseSeparateBatteryProfilesPerPowerScheme.Name = StringTable.aaa(-1649940259);
            checkboxUseSeparateBatteryProfilesPerPowerScheme.Size = new System.Drawing.Size(574, 21);
            checkboxUseSeparateBatteryProfilesPerPowerScheme.TabIndex = 12;
            checkboxUseSeparateBatteryProfilesPerPowerScheme.Text = StringTable.aaa(-1649940229);
            //
            // checkboxUseStatisticalBatteryTime
            //
            checkboxUseStatisticalBatteryTime.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(checkboxUseStatisticalBatteryTime, 3);
            checkboxUseStatisticalBatteryTime.Dock = DockStyle.Fill;
            checkboxUseStatisticalBatteryTime.Location = new System.Drawing.Point(3, 60);
            checkboxUseStatisticalBatteryTime.Name = StringTable.aaa(-1649940474);
            checkboxUseStatisticalBatteryTime.Size = new System.Drawing.Size(574, 21);
            checkboxUseStatisticalBatteryTime.TabIndex = 5;
            checkboxUseStatisticalBatteryTime.Text = StringTable.aaa(-1649940435);
            //
            // checkboxShowTooltip
            //
            checkboxShowTooltip.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(checkboxShowTooltip, 3);
            checkboxShowTooltip.Dock = DockStyle.Fill;
            checkboxShowTooltip.Location = new System.Drawing.Point(3, 33);
            checkboxShowTooltip.Name = StringTable.aaa(-1649940409);
            checkboxShowTooltip.Size = new System.Drawing.Size(574, 21);
            checkboxShowTooltip.TabIndex = 2;
            checkboxShowTooltip.Text = StringTable.aaa(-1649940362);
            //
            // comboboxTranslations
            //
            tableLayoutPanel1.SetColumnSpan(comboboxTranslations, 2);
            comboboxTranslations.DropDownStyle = ComboBoxStyle.DropDownList;
            comboboxTranslations.FormattingEnabled = true;
            comboboxTranslations.Items.AddRange(new object[] { StringTable.aaa(-1649939558), StringTable.aaa(-1649939572), StringTable.aaa(-1649939522), StringTable.aaa(-1649939536) });
            comboboxTranslations.Location = new System.Drawing.Point(85, 3);
            comboboxTranslations.Name = StringTable.aaa(-1649939549);
            comboboxTranslations.Size = new System.Drawing.Size(188, 24);
            comboboxTranslations.TabIndex = 1;
            //
            // labelLanguage
            //
            labelLanguage.AutoSize = true;
            labelLanguage.Dock = DockStyle.Fill;
            labelLanguage.Location = new System.Drawing.Point(3, 0);
            labelLanguage.Name = StringTable.aaa(-1649939503);
            labelLanguage.Size = new System.Drawing.Size(76, 30);
            labelLanguage.TabIndex = 0;
            labelLanguage.Text = StringTable.aaa(-1649939457);
            labelLanguage.TextAlign = ContentAlignment.MiddleLeft;
            //
            // tabpageDisplay
            //
            tabpageDisplay.Controls.Add(groupboxAppearance);
            tabpageDisplay.Location = new System.Drawing.Point(4, 60);
            tabpageDisplay.Name = StringTable.aaa(-1649939473);
            tabpageDisplay.Padding = new System.Windows.Forms.Padding(3);
            tabpageDisplay.Size = new System.Drawing.Size(592, 414);
            tabpageDisplay.TabIndex = 4;
            tabpageDisplay.Text = StringTable.aaa(-1649939682);
            tabpageDisplay.UseVisualStyleBackColor = true;
            //
            // groupboxAppearance
            //
            groupboxAppearance.AutoSize = true;
            groupboxAppearance.Controls.Add(tableLayoutPanel5);
            groupboxAppearance.Dock = DockStyle.Fill;
            groupboxAppearance.Location = new System.Drawing.Point(3, 3);
            groupboxAppearance.Name = StringTable.aaa(-1649939696);
            groupboxAppearance.Size = new System.Drawing.Size(586, 408);
            groupboxAppearance.TabIndex = 0;
            groupboxAppearance.TabStop = false;
            groupboxAppearance.Text = StringTable.aaa(-1649939649);
            //
            // tableLayoutPanel5
            //
            tableLayoutPanel5.AutoSize = true;
            tableLayoutPanel5.ColumnCount = 3;
            tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel5.Controls.Add(checkboxDisplayBatteryIDInPopupStatus, 0, 3);
            tableLayoutPanel5.Controls.Add(checkboxDisplayDualBatteryStatusPopup, 0, 2);
            tableLayoutPanel5.Controls.Add(comboboxThemes, 1, 6);
            tableLayoutPanel5.Controls.Add(labelBatteryBarTheme, 0, 6);
            tableLayoutPanel5.Controls.Add(numericUpDownSignificantDigitsInPercent, 1, 5);
            tableLayoutPanel5.Controls.Add(labelPercentageSignificantDigits, 0, 5);
            tableLayoutPanel5.Controls.Add(labelPercentageSignificantDigitsExample, 2, 5);
            tableLayoutPanel5.Controls.Add(labelFontSetting, 1, 4);
            tableLayoutPanel5.Controls.Add(labelFontSettingLabel, 0, 4);
            tableLayoutPanel5.Controls.Add(checkboxShowPercentRemainingWhenBatteryCharged, 0, 1);
            tableLayoutPanel5.Controls.Add(checkboxAlternateTimeAndPercent, 0, 0);
            tableLayoutPanel5.Controls.Add(groupboxInformation, 0, 7);
            tableLayoutPanel5.Dock = DockStyle.Fill;
            tableLayoutPanel5.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel5.Name = StringTable.aaa(-1649939672);
            tableLayoutPanel5.RowCount = 9;
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle());
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel5.Size = new System.Drawing.Size(580, 387);
            tableLayoutPanel5.TabIndex = 0;
            //
            // checkboxDisplayBatteryIDInPopupStatus
            //
            checkboxDisplayBatteryIDInPopupStatus.AutoSize = true;
            tableLayoutPanel5.SetColumnSpan(checkboxDisplayBatteryIDInPopupStatus, 3);
            checkboxDisplayBatteryIDInPopupStatus.Dock = DockStyle.Fill;
            checkboxDisplayBatteryIDInPopupStatus.Location = new System.Drawing.Point(3, 84);
            checkboxDisplayBatteryIDInPopupStatus.Name = StringTable.aaa(-1649939625);
            checkboxDisplayBatteryIDInPopupStatus.Size = new System.Drawing.Size(574, 21);
            checkboxDisplayBatteryIDInPopupStatus.TabIndex = 27;
            checkboxDisplayBatteryIDInPopupStatus.Text = StringTable.aaa(-1649939587);
            //
            // checkboxDisplayDualBatteryStatusPopup
            //
            checkboxDisplayDualBatteryStatusPopup.AutoSize = true;
            tableLayoutPanel5.SetColumnSpan(checkboxDisplayDualBatteryStatusPopup, 3);
            checkboxDisplayDualBatteryStatusPopup.Dock = DockStyle.Fill;
            checkboxDisplayDualBatteryStatusPopup.Location = new System.Drawing.Point(3, 57);
            checkboxDisplayDualBatteryStatusPopup.Name = StringTable.aaa(-1649939820);
            checkboxDisplayDualBatteryStatusPopup.Size = new System.Drawing.Size(574, 21);
            checkboxDisplayDualBatteryStatusPopup.TabIndex = 26;
            checkboxDisplayDualBatteryStatusPopup.Text = StringTable.aaa(-1649939795);
            //
            // comboboxThemes
            //
            tableLayoutPanel5.SetColumnSpan(comboboxThemes, 2);
            comboboxThemes.DropDownStyle = ComboBoxStyle.DropDownList;
            comboboxThemes.FormattingEnabled = true;
            comboboxThemes.Location = new System.Drawing.Point(156, 162);
            comboboxThemes.Name = StringTable.aaa(-1649939730);
            comboboxThemes.Size = new System.Drawing.Size(188, 24);
            comboboxThemes.TabIndex = 24;
            //
            // labelBatteryBarTheme
            //
            labelBatteryBarTheme.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            labelBatteryBarTheme.AutoSize = true;
            labelBatteryBarTheme.Location = new System.Drawing.Point(3, 159);
            labelBatteryBarTheme.Name = StringTable.aaa(-1649939938);
            labelBatteryBarTheme.Size = new System.Drawing.Size(127, 30);
            labelBatteryBarTheme.TabIndex = 23;
            labelBatteryBarTheme.Text = StringTable.aaa(-1649939953);
            labelBatteryBarTheme.TextAlign = ContentAlignment.MiddleLeft;
            //
            // numericUpDownSignificantDigitsInPercent
            //
            numericUpDownSignificantDigitsInPercent.AutoSize = true;
            numericUpDownSignificantDigitsInPercent.Location = new System.Drawing.Point(156, 134);
            numericUpDownSignificantDigitsInPercent.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
            numericUpDownSignificantDigitsInPercent.Name = StringTable.aaa(-1649939913);
            numericUpDownSignificantDigitsInPercent.RightToLeft = System.Windows.Forms.RightToLeft.No;
            numericUpDownSignificantDigitsInPercent.Size = new System.Drawing.Size(36, 22);
            numericUpDownSignificantDigitsInPercent.TabIndex = 21;
            numericUpDownSignificantDigitsInPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            numericUpDownSignificantDigitsInPercent.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // labelPercentageSignificantDigits
            //
            labelPercentageSignificantDigits.AutoSize = true;
            labelPercentageSignificantDigits.Dock = DockStyle.Fill;
            labelPercentageSignificantDigits.Location = new System.Drawing.Point(3, 131);
            labelPercentageSignificantDigits.Name = StringTable.aaa(-1649939875);
            labelPercentageSignificantDigits.Size = new System.Drawing.Size(147, 28);
            labelPercentageSignificantDigits.TabIndex = 20;
            labelPercentageSignificantDigits.Text = StringTable.aaa(-1649939901);
            labelPercentageSignificantDigits.TextAlign = ContentAlignment.MiddleLeft;
            //
            // labelPercentageSignificantDigitsExample
            //
            labelPercentageSignificantDigitsExample.AutoSize = true;
            labelPercentageSignificantDigitsExample.Dock = DockStyle.Fill;
            labelPercentageSignificantDigitsExample.Location = new System.Drawing.Point(198, 131);
            labelPercentageSignificantDigitsExample.Name = StringTable.aaa(-1649939865);
            labelPercentageSignificantDigitsExample.Size = new System.Drawing.Size(379, 28);
            labelPercentageSignificantDigitsExample.TabIndex = 22;
            labelPercentageSignificantDigitsExample.Text = StringTable.aaa(-1649939065);
            labelPercentageSignificantDigitsExample.TextAlign = ContentAlignment.MiddleLeft;
            //
            // labelFontSetting
            //
            labelFontSetting.AutoSize = true;
            labelFontSetting.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            tableLayoutPanel5.SetColumnSpan(labelFontSetting, 2);
            labelFontSetting.Cursor = Cursors.Hand;
            labelFontSetting.Location = new System.Drawing.Point(156, 108);
            labelFontSetting.Name = StringTable.aaa(-1649939014);
            labelFontSetting.Padding = new System.Windows.Forms.Padding(2);
            labelFontSetting.Size = new System.Drawing.Size(83, 23);
            labelFontSetting.TabIndex = 19;
            labelFontSetting.Text = StringTable.aaa(-1649939038);
            labelFontSetting.TextAlign = ContentAlignment.MiddleLeft;
            //
            // labelFontSettingLabel
            //
            labelFontSettingLabel.AutoSize = true;
            labelFontSettingLabel.Dock = DockStyle.Fill;
            labelFontSettingLabel.Location = new System.Drawing.Point(3, 108);
            labelFontSettingLabel.Name = StringTable.aaa(-1649938990);
            labelFontSettingLabel.Size = new System.Drawing.Size(147, 23);
            labelFontSettingLabel.TabIndex = 18;
            labelFontSettingLabel.Text = StringTable.aaa(-1649938955);
            labelFontSettingLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // checkboxShowPercentRemainingWhenBatteryCharged
            //
            checkboxShowPercentRemainingWhenBatteryCharged.AutoSize = true;
            tableLayoutPanel5.SetColumnSpan(checkboxShowPercentRemainingWhenBatteryCharged, 3);
            checkboxShowPercentRemainingWhenBatteryCharged.Dock = DockStyle.Fill;
            checkboxShowPercentRemainingWhenBatteryCharged.Location = new System.Drawing.Point(3, 30);
            checkboxShowPercentRemainingWhenBatteryCharged.Name = StringTable.aaa(-1649939170);
            checkboxShowPercentRemainingWhenBatteryCharged.Size = new System.Drawing.Size(574, 21);
            checkboxShowPercentRemainingWhenBatteryCharged.TabIndex = 17;
            checkboxShowPercentRemainingWhenBatteryCharged.Text = StringTable.aaa(-1649939147);
            //
            // checkboxAlternateTimeAndPercent
            //
            checkboxAlternateTimeAndPercent.AutoSize = true;
            tableLayoutPanel5.SetColumnSpan(checkboxAlternateTimeAndPercent, 3);
            checkboxAlternateTimeAndPercent.Dock = DockStyle.Fill;
            checkboxAlternateTimeAndPercent.Location = new System.Drawing.Point(3, 3);
            checkboxAlternateTimeAndPercent.Name = StringTable.aaa(-1649939077);
            checkboxAlternateTimeAndPercent.Size = new System.Drawing.Size(574, 21);
            checkboxAlternateTimeAndPercent.TabIndex = 5;
            checkboxAlternateTimeAndPercent.Text = StringTable.aaa(-1649939096);
            //
            // groupboxInformation
            //
            groupboxInformation.AutoSize = true;
            groupboxInformation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel5.SetColumnSpan(groupboxInformation, 3);
            groupboxInformation.Controls.Add(tableLayoutPanel9);
            groupboxInformation.Dock = DockStyle.Fill;
            groupboxInformation.Location = new System.Drawing.Point(3, 192);
            groupboxInformation.Name = StringTable.aaa(-1649939267);
            groupboxInformation.Padding = new System.Windows.Forms.Padding(16, 3, 3, 3);
            groupboxInformation.Size = new System.Drawing.Size(574, 75);
            groupboxInformation.TabIndex = 25;
            groupboxInformation.TabStop = false;
            groupboxInformation.Text = StringTable.aaa(-1649939295);
            //
            // tableLayoutPanel9
            //
            tableLayoutPanel9.AutoSize = true;
            tableLayoutPanel9.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel9.ColumnCount = 3;
            tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel9.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel9.Controls.Add(checkboxCapacityRemaining, 1, 1);
            tableLayoutPanel9.Controls.Add(checkboxDischargeRate, 0, 1);
            tableLayoutPanel9.Controls.Add(checkboxPercentageRemaining, 1, 0);
            tableLayoutPanel9.Controls.Add(checkboxTimeRemaining, 0, 0);
            tableLayoutPanel9.Controls.Add(checkboxTimeFinished, 2, 0);
            tableLayoutPanel9.Dock = DockStyle.Fill;
            tableLayoutPanel9.Location = new System.Drawing.Point(16, 18);
            tableLayoutPanel9.Name = StringTable.aaa(-1649939211);
            tableLayoutPanel9.RowCount = 3;
            tableLayoutPanel9.RowStyles.Add(new RowStyle());
            tableLayoutPanel9.RowStyles.Add(new RowStyle());
            tableLayoutPanel9.RowStyles.Add(new RowStyle());
            tableLayoutPanel9.Size = new System.Drawing.Size(555, 54);
            tableLayoutPanel9.TabIndex = 1;
            //
            // checkboxCapacityRemaining
            //
            checkboxCapacityRemaining.AutoSize = true;
            checkboxCapacityRemaining.Location = new System.Drawing.Point(187, 30);
            checkboxCapacityRemaining.Name = StringTable.aaa(-1649939427);
            checkboxCapacityRemaining.Size = new System.Drawing.Size(155, 21);
            checkboxCapacityRemaining.TabIndex = 3;
            checkboxCapacityRemaining.Text = StringTable.aaa(-1649939408);
            checkboxCapacityRemaining.UseVisualStyleBackColor = true;
            //
            // checkboxDischargeRate
            //
            checkboxDischargeRate.AutoSize = true;
            checkboxDischargeRate.Location = new System.Drawing.Point(3, 30);
            checkboxDischargeRate.Name = StringTable.aaa(-1649939369);
            checkboxDischargeRate.Size = new System.Drawing.Size(178, 21);
            checkboxDischargeRate.TabIndex = 2;
            checkboxDischargeRate.Text = StringTable.aaa(-1649939346);
            checkboxDischargeRate.UseVisualStyleBackColor = true;
            //
            // checkboxPercentageRemaining
            //
            checkboxPercentageRemaining.AutoSize = true;
            checkboxPercentageRemaining.Location = new System.Drawing.Point(187, 3);
            checkboxPercentageRemaining.Name = StringTable.aaa(-1649938542);
            checkboxPercentageRemaining.Size = new System.Drawing.Size(150, 21);
            checkboxPercentageRemaining.TabIndex = 1;
            checkboxPercentageRemaining.Text = StringTable.aaa(-1649938522);
            checkboxPercentageRemaining.UseVisualStyleBackColor = true;
            //
            // checkboxTimeRemaining
            //
            checkboxTimeRemaining.AutoSize = true;
            checkboxTimeRemaining.Location = new System.Drawing.Point(3, 3);
            checkboxTimeRemaining.Name = StringTable.aaa(-1649938482);
            checkboxTimeRemaining.Size = new System.Drawing.Size(132, 21);
            checkboxTimeRemaining.TabIndex = 0;
            checkboxTimeRemaining.Text = StringTable.aaa(-1649938459);
            checkboxTimeRemaining.UseVisualStyleBackColor = true;
            //
            // checkboxTimeFinished
            //
            checkboxTimeFinished.AutoSize = true;
            checkboxTimeFinished.Location = new System.Drawing.Point(348, 3);
            checkboxTimeFinished.Name = StringTable.aaa(-1649938672);
            checkboxTimeFinished.Size = new System.Drawing.Size(118, 21);
            checkboxTimeFinished.TabIndex = 4;
            checkboxTimeFinished.Text = StringTable.aaa(-1649938648);
            checkboxTimeFinished.UseVisualStyleBackColor = true;
            //
            // tabpageNotifications
            //
            tabpageNotifications.BackColor = SystemColors.Control;
            tabpageNotifications.Controls.Add(tableLayoutPanel3);
            tabpageNotifications.ImageKey = StringTable.aaa(-1649944097);
            tabpageNotifications.Location = new System.Drawing.Point(4, 60);
            tabpageNotifications.Margin = new System.Windows.Forms.Padding(0);
            tabpageNotifications.Name = StringTable.aaa(-1649938604);
            tabpageNotifications.Size = new System.Drawing.Size(592, 414);
            tabpageNotifications.TabIndex = 1;
            tabpageNotifications.Text = StringTable.aaa(-1649938563);
            tabpageNotifications.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanel3
            //
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.Controls.Add(groupboxFullBattery, 0, 2);
            tableLayoutPanel3.Controls.Add(groupboxLowBattery, 0, 1);
            tableLayoutPanel3.Controls.Add(groupboxCriticalBattery, 0, 0);
            tableLayoutPanel3.Controls.Add(flowLayoutPanelAutoClose, 0, 3);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel3.Name = StringTable.aaa(-1649938583);
            tableLayoutPanel3.RowCount = 4;
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.Size = new System.Drawing.Size(592, 414);
            tableLayoutPanel3.TabIndex = 2;
            //
            // groupboxFullBattery
            //
            groupboxFullBattery.AutoSize = true;
            groupboxFullBattery.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.SetColumnSpan(groupboxFullBattery, 3);
            groupboxFullBattery.Controls.Add(tableLayoutPanel7);
            groupboxFullBattery.Dock = DockStyle.Fill;
            groupboxFullBattery.Location = new System.Drawing.Point(3, 249);
            groupboxFullBattery.MinimumSize = new System.Drawing.Size(0, 66);
            groupboxFullBattery.Name = StringTable.aaa(-1649938798);
            groupboxFullBattery.Size = new System.Drawing.Size(586, 117);
            groupboxFullBattery.TabIndex = 15;
            groupboxFullBattery.TabStop = false;
            groupboxFullBattery.Text = StringTable.aaa(-1649938760);
            //
            // tableLayoutPanel7
            //
            tableLayoutPanel7.AutoSize = true;
            tableLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel7.ColumnCount = 3;
            tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel7.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel7.Controls.Add(checkboxCustomFullBatteryScript, 0, 3);
            tableLayoutPanel7.Controls.Add(labelCustomFullBatteryScriptText, 0, 3);
            tableLayoutPanel7.Controls.Add(buttonCustomFullBatteryScript, 0, 3);
            tableLayoutPanel7.Controls.Add(checkboxPlayFullBatterySpeakerBeep, 0, 2);
            tableLayoutPanel7.Controls.Add(checkboxPlayFullBatteryAlarm, 0, 0);
            tableLayoutPanel7.Controls.Add(checkboxShowFullBatteryNotification, 1, 0);
            tableLayoutPanel7.Controls.Add(checkboxCustomFullBatteryAlarm, 0, 1);
            tableLayoutPanel7.Controls.Add(labelCustomFullBatteryAlarm, 1, 1);
            tableLayoutPanel7.Controls.Add(buttonChooseCustomFullBatteryAlarm, 2, 1);
            tableLayoutPanel7.Dock = DockStyle.Fill;
            tableLayoutPanel7.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel7.Name = StringTable.aaa(-1649938784);
            tableLayoutPanel7.RowCount = 4;
            tableLayoutPanel7.RowStyles.Add(new RowStyle());
            tableLayoutPanel7.RowStyles.Add(new RowStyle());
            tableLayoutPanel7.RowStyles.Add(new RowStyle());
            tableLayoutPanel7.RowStyles.Add(new RowStyle());
            tableLayoutPanel7.Size = new System.Drawing.Size(580, 96);
            tableLayoutPanel7.TabIndex = 0;
            //
            // checkboxCustomFullBatteryScript
            //
            checkboxCustomFullBatteryScript.AutoSize = true;
            checkboxCustomFullBatteryScript.Location = new System.Drawing.Point(8, 72);
            checkboxCustomFullBatteryScript.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxCustomFullBatteryScript.Name = StringTable.aaa(-1649938744);
            checkboxCustomFullBatteryScript.Size = new System.Drawing.Size(129, 21);
            checkboxCustomFullBatteryScript.TabIndex = 27;
            checkboxCustomFullBatteryScript.Text = StringTable.aaa(-1649938718);
            checkboxCustomFullBatteryScript.UseVisualStyleBackColor = true;
            //
            // labelCustomFullBatteryScriptText
            //
            labelCustomFullBatteryScriptText.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelCustomFullBatteryScriptText.AutoEllipsis = EllipsisFormat.Start | EllipsisFormat.End | EllipsisFormat.Path;
            labelCustomFullBatteryScriptText.Cursor = Cursors.Hand;
            labelCustomFullBatteryScriptText.ForeColor = SystemColors.HotTrack;
            labelCustomFullBatteryScriptText.Location = new System.Drawing.Point(178, 69);
            labelCustomFullBatteryScriptText.Name = StringTable.aaa(-1649938931);
            labelCustomFullBatteryScriptText.Size = new System.Drawing.Size(321, 19);
            labelCustomFullBatteryScriptText.TabIndex = 28;
            labelCustomFullBatteryScriptText.TextAlign = ContentAlignment.MiddleLeft;
            labelCustomFullBatteryScriptText.Click += new System.EventHandler(buttonChooseCustomFullBatteryScript_Click);
            //
            // buttonCustomFullBatteryScript
            //
            buttonCustomFullBatteryScript.AutoSize = true;
            buttonCustomFullBatteryScript.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonCustomFullBatteryScript.Location = new System.Drawing.Point(502, 69);
            buttonCustomFullBatteryScript.Margin = new System.Windows.Forms.Padding(0);
            buttonCustomFullBatteryScript.Name = StringTable.aaa(-1649938905);
            buttonCustomFullBatteryScript.Size = new System.Drawing.Size(78, 27);
            buttonCustomFullBatteryScript.TabIndex = 29;
            buttonCustomFullBatteryScript.Text = StringTable.aaa(-1649938879);
            buttonCustomFullBatteryScript.UseVisualStyleBackColor = true;
            buttonCustomFullBatteryScript.Click += new System.EventHandler(buttonChooseCustomFullBatteryScript_Click);
            //
            // checkboxPlayFullBatterySpeakerBeep
            //
            checkboxPlayFullBatterySpeakerBeep.AutoSize = true;
            tableLayoutPanel7.SetColumnSpan(checkboxPlayFullBatterySpeakerBeep, 2);
            checkboxPlayFullBatterySpeakerBeep.Location = new System.Drawing.Point(24, 48);
            checkboxPlayFullBatterySpeakerBeep.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            checkboxPlayFullBatterySpeakerBeep.Name = StringTable.aaa(-1649938831);
            checkboxPlayFullBatterySpeakerBeep.Size = new System.Drawing.Size(190, 21);
            checkboxPlayFullBatterySpeakerBeep.TabIndex = 26;
            checkboxPlayFullBatterySpeakerBeep.Text = StringTable.aaa(-1649938034);
            checkboxPlayFullBatterySpeakerBeep.UseVisualStyleBackColor = true;
            //
            // checkboxPlayFullBatteryAlarm
            //
            checkboxPlayFullBatteryAlarm.AutoSize = true;
            checkboxPlayFullBatteryAlarm.Dock = DockStyle.Fill;
            checkboxPlayFullBatteryAlarm.Location = new System.Drawing.Point(8, 3);
            checkboxPlayFullBatteryAlarm.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxPlayFullBatteryAlarm.Name = StringTable.aaa(-1649938000);
            checkboxPlayFullBatteryAlarm.Size = new System.Drawing.Size(164, 21);
            checkboxPlayFullBatteryAlarm.TabIndex = 25;
            checkboxPlayFullBatteryAlarm.Text = StringTable.aaa(-1649937967);
            checkboxPlayFullBatteryAlarm.UseVisualStyleBackColor = true;
            //
            // checkboxShowFullBatteryNotification
            //
            checkboxShowFullBatteryNotification.AutoSize = true;
            checkboxShowFullBatteryNotification.Dock = DockStyle.Fill;
            checkboxShowFullBatteryNotification.Location = new System.Drawing.Point(183, 3);
            checkboxShowFullBatteryNotification.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxShowFullBatteryNotification.Name = StringTable.aaa(-1649937921);
            checkboxShowFullBatteryNotification.Size = new System.Drawing.Size(316, 21);
            checkboxShowFullBatteryNotification.TabIndex = 24;
            checkboxShowFullBatteryNotification.Text = StringTable.aaa(-1649937952);
            checkboxShowFullBatteryNotification.UseVisualStyleBackColor = true;
            //
            // checkboxCustomFullBatteryAlarm
            //
            checkboxCustomFullBatteryAlarm.AutoSize = true;
            checkboxCustomFullBatteryAlarm.Location = new System.Drawing.Point(24, 27);
            checkboxCustomFullBatteryAlarm.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            checkboxCustomFullBatteryAlarm.Name = StringTable.aaa(-1649938161);
            checkboxCustomFullBatteryAlarm.Size = new System.Drawing.Size(151, 21);
            checkboxCustomFullBatteryAlarm.TabIndex = 17;
            checkboxCustomFullBatteryAlarm.Text = StringTable.aaa(-1649938134);
            checkboxCustomFullBatteryAlarm.UseVisualStyleBackColor = true;
            checkboxCustomFullBatteryAlarm.Click += delegate { if (false == checkboxCustomFullBatteryAlarm.Checked) labelCustomFullBatteryAlarm.Text = null; };
            //
            // labelCustomFullBatteryAlarm
            //
            labelCustomFullBatteryAlarm.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelCustomFullBatteryAlarm.AutoEllipsis = EllipsisFormat.Start | EllipsisFormat.End | EllipsisFormat.Path;
            labelCustomFullBatteryAlarm.Cursor = Cursors.Hand;
            labelCustomFullBatteryAlarm.ForeColor = SystemColors.HotTrack;
            labelCustomFullBatteryAlarm.Location = new System.Drawing.Point(178, 27);
            labelCustomFullBatteryAlarm.Name = StringTable.aaa(-1649938094);
            labelCustomFullBatteryAlarm.Size = new System.Drawing.Size(321, 19);
            labelCustomFullBatteryAlarm.TabIndex = 19;
            labelCustomFullBatteryAlarm.TextAlign = ContentAlignment.MiddleLeft;
            labelCustomFullBatteryAlarm.Click += new System.EventHandler((object sender, EventArgs e) => {
                bool b = PlaySound(labelCustomFullBatteryAlarm.FullText);
            });
            //
            // buttonChooseCustomFullBatteryAlarm
            //
            buttonChooseCustomFullBatteryAlarm.AutoSize = true;
            buttonChooseCustomFullBatteryAlarm.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonChooseCustomFullBatteryAlarm.Location = new System.Drawing.Point(502, 27);
            buttonChooseCustomFullBatteryAlarm.Margin = new System.Windows.Forms.Padding(0);
            buttonChooseCustomFullBatteryAlarm.Name = StringTable.aaa(-1649938067);
            tableLayoutPanel7.SetRowSpan(buttonChooseCustomFullBatteryAlarm, 2);
            buttonChooseCustomFullBatteryAlarm.Size = new System.Drawing.Size(78, 27);
            buttonChooseCustomFullBatteryAlarm.TabIndex = 20;
            buttonChooseCustomFullBatteryAlarm.Text = StringTable.aaa(-1649938879);
            buttonChooseCustomFullBatteryAlarm.UseVisualStyleBackColor = true;
            buttonChooseCustomFullBatteryAlarm.Click += new System.EventHandler((object sender, EventArgs e) => {
                SelectSoundFile(labelCustomFullBatteryAlarm);
            });
            //
            // groupboxLowBattery
            //
            groupboxLowBattery.AutoSize = true;
            groupboxLowBattery.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.SetColumnSpan(groupboxLowBattery, 3);
            groupboxLowBattery.Controls.Add(tableLayoutPanel8);
            groupboxLowBattery.Dock = DockStyle.Fill;
            groupboxLowBattery.Location = new System.Drawing.Point(3, 126);
            groupboxLowBattery.MinimumSize = new System.Drawing.Size(0, 66);
            groupboxLowBattery.Name = StringTable.aaa(-1649938296);
            groupboxLowBattery.Size = new System.Drawing.Size(586, 117);
            groupboxLowBattery.TabIndex = 14;
            groupboxLowBattery.TabStop = false;
            groupboxLowBattery.Text = StringTable.aaa(-1649938259);
            //
            // tableLayoutPanel8
            //
            tableLayoutPanel8.AutoSize = true;
            tableLayoutPanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel8.ColumnCount = 3;
            tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel8.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel8.Controls.Add(checkboxCustomLowBatteryScript, 0, 3);
            tableLayoutPanel8.Controls.Add(labelCustomLowBatteryScriptText, 0, 3);
            tableLayoutPanel8.Controls.Add(buttonCustomLowBatteryScript, 0, 3);
            tableLayoutPanel8.Controls.Add(checkboxPlayLowBatterySpeakerBeep, 0, 2);
            tableLayoutPanel8.Controls.Add(checkboxPlayLowBatteryAlarm, 0, 0);
            tableLayoutPanel8.Controls.Add(checkboxShowLowBatteryWarning, 1, 0);
            tableLayoutPanel8.Controls.Add(checkboxCustomLowBatteryAlarm, 0, 1);
            tableLayoutPanel8.Controls.Add(labelCustomLowBatteryAlarm, 1, 1);
            tableLayoutPanel8.Controls.Add(buttonChooseCustomLowBatteryAlarm, 2, 1);
            tableLayoutPanel8.Dock = DockStyle.Fill;
            tableLayoutPanel8.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel8.Name = StringTable.aaa(-1649938221);
            tableLayoutPanel8.RowCount = 4;
            tableLayoutPanel8.RowStyles.Add(new RowStyle());
            tableLayoutPanel8.RowStyles.Add(new RowStyle());
            tableLayoutPanel8.RowStyles.Add(new RowStyle());
            tableLayoutPanel8.RowStyles.Add(new RowStyle());
            tableLayoutPanel8.Size = new System.Drawing.Size(580, 96);
            tableLayoutPanel8.TabIndex = 0;
            //
            // checkboxCustomLowBatteryScript
            //
            checkboxCustomLowBatteryScript.AutoSize = true;
            checkboxCustomLowBatteryScript.Location = new System.Drawing.Point(8, 72);
            checkboxCustomLowBatteryScript.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxCustomLowBatteryScript.Name = StringTable.aaa(-1649938181);
            checkboxCustomLowBatteryScript.Size = new System.Drawing.Size(129, 21);
            checkboxCustomLowBatteryScript.TabIndex = 26;
            checkboxCustomLowBatteryScript.Text = StringTable.aaa(-1649938718);
            checkboxCustomLowBatteryScript.UseVisualStyleBackColor = true;
            //
            // labelCustomLowBatteryScriptText
            //
            labelCustomLowBatteryScriptText.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelCustomLowBatteryScriptText.AutoEllipsis = EllipsisFormat.Start | EllipsisFormat.End | EllipsisFormat.Path;
            labelCustomLowBatteryScriptText.Cursor = Cursors.Hand;
            labelCustomLowBatteryScriptText.ForeColor = SystemColors.HotTrack;
            labelCustomLowBatteryScriptText.Location = new System.Drawing.Point(178, 69);
            labelCustomLowBatteryScriptText.Name = StringTable.aaa(-1649938410);
            labelCustomLowBatteryScriptText.Size = new System.Drawing.Size(321, 19);
            labelCustomLowBatteryScriptText.TabIndex = 27;
            labelCustomLowBatteryScriptText.TextAlign = ContentAlignment.MiddleLeft;
            labelCustomLowBatteryScriptText.Click += new System.EventHandler(buttonChooseCustomLowBatteryScript_Click);
            //
            // buttonCustomLowBatteryScript
            //
            buttonCustomLowBatteryScript.AutoSize = true;
            buttonCustomLowBatteryScript.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonCustomLowBatteryScript.Location = new System.Drawing.Point(502, 69);
            buttonCustomLowBatteryScript.Margin = new System.Windows.Forms.Padding(0);
            buttonCustomLowBatteryScript.Name = StringTable.aaa(-1649938383);
            buttonCustomLowBatteryScript.Size = new System.Drawing.Size(78, 27);
            buttonCustomLowBatteryScript.TabIndex = 28;
            buttonCustomLowBatteryScript.Text = StringTable.aaa(-1649938879);
            buttonCustomLowBatteryScript.UseVisualStyleBackColor = true;
            buttonCustomLowBatteryScript.Click += new System.EventHandler(buttonChooseCustomLowBatteryScript_Click);
            //
            // checkboxPlayLowBatterySpeakerBeep
            //
            checkboxPlayLowBatterySpeakerBeep.AutoSize = true;
            tableLayoutPanel8.SetColumnSpan(checkboxPlayLowBatterySpeakerBeep, 2);
            checkboxPlayLowBatterySpeakerBeep.Location = new System.Drawing.Point(24, 48);
            checkboxPlayLowBatterySpeakerBeep.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            checkboxPlayLowBatterySpeakerBeep.Name = StringTable.aaa(-1649938356);
            checkboxPlayLowBatterySpeakerBeep.Size = new System.Drawing.Size(190, 21);
            checkboxPlayLowBatterySpeakerBeep.TabIndex = 24;
            checkboxPlayLowBatterySpeakerBeep.Text = StringTable.aaa(-1649938034);
            checkboxPlayLowBatterySpeakerBeep.UseVisualStyleBackColor = true;
            //
            // checkboxPlayLowBatteryAlarm
            //
            checkboxPlayLowBatteryAlarm.AutoSize = true;
            checkboxPlayLowBatteryAlarm.Dock = DockStyle.Fill;
            checkboxPlayLowBatteryAlarm.Location = new System.Drawing.Point(8, 3);
            checkboxPlayLowBatteryAlarm.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxPlayLowBatteryAlarm.Name = StringTable.aaa(-1649938326);
            checkboxPlayLowBatteryAlarm.Size = new System.Drawing.Size(164, 21);
            checkboxPlayLowBatteryAlarm.TabIndex = 23;
            checkboxPlayLowBatteryAlarm.Text = StringTable.aaa(-1649937967);
            checkboxPlayLowBatteryAlarm.UseVisualStyleBackColor = true;
            //
            // checkboxShowLowBatteryWarning
            //
            checkboxShowLowBatteryWarning.AutoSize = true;
            checkboxShowLowBatteryWarning.Dock = DockStyle.Fill;
            checkboxShowLowBatteryWarning.Location = new System.Drawing.Point(183, 3);
            checkboxShowLowBatteryWarning.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxShowLowBatteryWarning.Name = StringTable.aaa(-1649937524);
            checkboxShowLowBatteryWarning.Size = new System.Drawing.Size(316, 21);
            checkboxShowLowBatteryWarning.TabIndex = 22;
            checkboxShowLowBatteryWarning.Text = StringTable.aaa(-1649937952);
            checkboxShowLowBatteryWarning.UseVisualStyleBackColor = true;
            //
            // checkboxCustomLowBatteryAlarm
            //
            checkboxCustomLowBatteryAlarm.AutoSize = true;
            checkboxCustomLowBatteryAlarm.Location = new System.Drawing.Point(24, 27);
            checkboxCustomLowBatteryAlarm.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            checkboxCustomLowBatteryAlarm.Name = StringTable.aaa(-1649937490);
            checkboxCustomLowBatteryAlarm.Size = new System.Drawing.Size(151, 21);
            checkboxCustomLowBatteryAlarm.TabIndex = 17;
            checkboxCustomLowBatteryAlarm.Text = StringTable.aaa(-1649938134);
            checkboxCustomLowBatteryAlarm.UseVisualStyleBackColor = true;
            checkboxCustomLowBatteryAlarm.Click += delegate { if (false == checkboxCustomLowBatteryAlarm.Checked) labelCustomLowBatteryAlarm.Text = null; };
            //
            // labelCustomLowBatteryAlarm
            //
            labelCustomLowBatteryAlarm.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelCustomLowBatteryAlarm.AutoEllipsis = EllipsisFormat.Start | EllipsisFormat.End | EllipsisFormat.Path;
            labelCustomLowBatteryAlarm.Cursor = Cursors.Hand;
            labelCustomLowBatteryAlarm.ForeColor = SystemColors.HotTrack;
            labelCustomLowBatteryAlarm.Location = new System.Drawing.Point(178, 27);
            labelCustomLowBatteryAlarm.Name = StringTable.aaa(-1649937462);
            labelCustomLowBatteryAlarm.Size = new System.Drawing.Size(321, 19);
            labelCustomLowBatteryAlarm.TabIndex = 19;
            labelCustomLowBatteryAlarm.TextAlign = ContentAlignment.MiddleLeft;
            labelCustomLowBatteryAlarm.Click += new System.EventHandler((object sender, EventArgs e) => {
                bool b = PlaySound(labelCustomLowBatteryAlarm.FullText);
            });
            //
            // buttonChooseCustomLowBatteryAlarm
            //
            buttonChooseCustomLowBatteryAlarm.AutoSize = true;
            buttonChooseCustomLowBatteryAlarm.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonChooseCustomLowBatteryAlarm.Location = new System.Drawing.Point(502, 27);
            buttonChooseCustomLowBatteryAlarm.Margin = new System.Windows.Forms.Padding(0);
            buttonChooseCustomLowBatteryAlarm.Name = StringTable.aaa(-1649937434);
            tableLayoutPanel8.SetRowSpan(buttonChooseCustomLowBatteryAlarm, 2);
            buttonChooseCustomLowBatteryAlarm.Size = new System.Drawing.Size(78, 27);
            buttonChooseCustomLowBatteryAlarm.TabIndex = 20;
            buttonChooseCustomLowBatteryAlarm.Text = StringTable.aaa(-1649938879);
            buttonChooseCustomLowBatteryAlarm.UseVisualStyleBackColor = true;
            buttonChooseCustomLowBatteryAlarm.Click += new System.EventHandler((object sender, EventArgs e) => {
                SelectSoundFile(labelCustomLowBatteryAlarm);
            });
            //
            // groupboxCriticalBattery
            //
            groupboxCriticalBattery.AutoSize = true;
            groupboxCriticalBattery.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.SetColumnSpan(groupboxCriticalBattery, 3);
            groupboxCriticalBattery.Controls.Add(tableLayoutPanel11);
            groupboxCriticalBattery.Dock = DockStyle.Fill;
            groupboxCriticalBattery.Location = new System.Drawing.Point(3, 3);
            groupboxCriticalBattery.MinimumSize = new System.Drawing.Size(0, 66);
            groupboxCriticalBattery.Name = StringTable.aaa(-1649937662);
            groupboxCriticalBattery.Size = new System.Drawing.Size(586, 117);
            groupboxCriticalBattery.TabIndex = 13;
            groupboxCriticalBattery.TabStop = false;
            groupboxCriticalBattery.Text = StringTable.aaa(-1649937630);
            //
            // tableLayoutPanel11
            //
            tableLayoutPanel11.AutoSize = true;
            tableLayoutPanel11.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel11.ColumnCount = 3;
            tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel11.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel11.Controls.Add(checkboxCustomCriticalBatteryScript, 0, 3);
            tableLayoutPanel11.Controls.Add(labelCustomCriticalBatteryScriptText, 0, 3);
            tableLayoutPanel11.Controls.Add(buttonCustomCriticalBatteryScript, 0, 3);
            tableLayoutPanel11.Controls.Add(checkboxPlayCriticalBatteryAlarm, 0, 0);
            tableLayoutPanel11.Controls.Add(checkboxShowCriticalBatteryWarning, 1, 0);
            tableLayoutPanel11.Controls.Add(checkboxCustomCriticalBatteryAlarm, 0, 1);
            tableLayoutPanel11.Controls.Add(labelCustomCriticalBatteryAlarm, 1, 1);
            tableLayoutPanel11.Controls.Add(buttonChooseCustomCriticalBatteryAlarm, 2, 1);
            tableLayoutPanel11.Controls.Add(checkboxPlayCriticalBatterySpeakerBeep, 0, 2);
            tableLayoutPanel11.Dock = DockStyle.Fill;
            tableLayoutPanel11.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel11.MinimumSize = new System.Drawing.Size(0, 48);
            tableLayoutPanel11.Name = StringTable.aaa(-1649937597);
            tableLayoutPanel11.RowCount = 3;
            tableLayoutPanel11.RowStyles.Add(new RowStyle());
            tableLayoutPanel11.RowStyles.Add(new RowStyle());
            tableLayoutPanel11.RowStyles.Add(new RowStyle());
            tableLayoutPanel11.RowStyles.Add(new RowStyle());
            tableLayoutPanel11.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel11.Size = new System.Drawing.Size(580, 96);
            tableLayoutPanel11.TabIndex = 0;
            //
            // checkboxCustomCriticalBatteryScript
            //
            checkboxCustomCriticalBatteryScript.AutoSize = true;
            checkboxCustomCriticalBatteryScript.Location = new System.Drawing.Point(8, 72);
            checkboxCustomCriticalBatteryScript.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxCustomCriticalBatteryScript.Name = StringTable.aaa(-1649937557);
            checkboxCustomCriticalBatteryScript.Size = new System.Drawing.Size(129, 21);
            checkboxCustomCriticalBatteryScript.TabIndex = 23;
            checkboxCustomCriticalBatteryScript.Text = StringTable.aaa(-1649938718);
            checkboxCustomCriticalBatteryScript.UseVisualStyleBackColor = true;
            //
            // labelCustomCriticalBatteryScriptText
            //
            labelCustomCriticalBatteryScriptText.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelCustomCriticalBatteryScriptText.AutoEllipsis = EllipsisFormat.Start | EllipsisFormat.End | EllipsisFormat.Path;
            labelCustomCriticalBatteryScriptText.Cursor = Cursors.Hand;
            labelCustomCriticalBatteryScriptText.ForeColor = SystemColors.HotTrack;
            labelCustomCriticalBatteryScriptText.Location = new System.Drawing.Point(178, 69);
            labelCustomCriticalBatteryScriptText.Name = StringTable.aaa(-1649937791);
            labelCustomCriticalBatteryScriptText.Size = new System.Drawing.Size(321, 19);
            labelCustomCriticalBatteryScriptText.TabIndex = 24;
            labelCustomCriticalBatteryScriptText.TextAlign = ContentAlignment.MiddleLeft;
            labelCustomCriticalBatteryScriptText.Click += new System.EventHandler(buttonChooseCustomCriticalBatteryScript_Click);
            //
            // buttonCustomCriticalBatteryScript
            //
            buttonCustomCriticalBatteryScript.AutoSize = true;
            buttonCustomCriticalBatteryScript.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonCustomCriticalBatteryScript.Location = new System.Drawing.Point(502, 69);
            buttonCustomCriticalBatteryScript.Margin = new System.Windows.Forms.Padding(0);
            buttonCustomCriticalBatteryScript.Name = StringTable.aaa(-1649937705);
            buttonCustomCriticalBatteryScript.Size = new System.Drawing.Size(78, 27);
            buttonCustomCriticalBatteryScript.TabIndex = 25;
            buttonCustomCriticalBatteryScript.Text = StringTable.aaa(-1649938879);
            buttonCustomCriticalBatteryScript.UseVisualStyleBackColor = true;
            buttonCustomCriticalBatteryScript.Click += new System.EventHandler(buttonChooseCustomCriticalBatteryScript_Click);
            //
            // checkboxPlayCriticalBatteryAlarm
            //
            checkboxPlayCriticalBatteryAlarm.AutoSize = true;
            checkboxPlayCriticalBatteryAlarm.Dock = DockStyle.Fill;
            checkboxPlayCriticalBatteryAlarm.Location = new System.Drawing.Point(8, 3);
            checkboxPlayCriticalBatteryAlarm.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxPlayCriticalBatteryAlarm.Name = StringTable.aaa(-1649937683);
            checkboxPlayCriticalBatteryAlarm.Size = new System.Drawing.Size(164, 21);
            checkboxPlayCriticalBatteryAlarm.TabIndex = 21;
            checkboxPlayCriticalBatteryAlarm.Text = StringTable.aaa(-1649937967);
            checkboxPlayCriticalBatteryAlarm.UseVisualStyleBackColor = true;
            //
            // checkboxShowCriticalBatteryWarning
            //
            checkboxShowCriticalBatteryWarning.AutoSize = true;
            checkboxShowCriticalBatteryWarning.Dock = DockStyle.Fill;
            checkboxShowCriticalBatteryWarning.Location = new System.Drawing.Point(183, 3);
            checkboxShowCriticalBatteryWarning.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            checkboxShowCriticalBatteryWarning.Name = StringTable.aaa(-1649937910);
            checkboxShowCriticalBatteryWarning.Size = new System.Drawing.Size(316, 21);
            checkboxShowCriticalBatteryWarning.TabIndex = 18;
            checkboxShowCriticalBatteryWarning.Text = StringTable.aaa(-1649937952);
            checkboxShowCriticalBatteryWarning.UseVisualStyleBackColor = true;
            //
            // checkboxCustomCriticalBatteryAlarm
            //
            checkboxCustomCriticalBatteryAlarm.AutoSize = true;
            checkboxCustomCriticalBatteryAlarm.Location = new System.Drawing.Point(24, 27);
            checkboxCustomCriticalBatteryAlarm.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            checkboxCustomCriticalBatteryAlarm.Name = StringTable.aaa(-1649937881);
            checkboxCustomCriticalBatteryAlarm.Size = new System.Drawing.Size(151, 21);
            checkboxCustomCriticalBatteryAlarm.TabIndex = 17;
            checkboxCustomCriticalBatteryAlarm.Text = StringTable.aaa(-1649938134);
            checkboxCustomCriticalBatteryAlarm.UseVisualStyleBackColor = true;
            checkboxCustomCriticalBatteryAlarm.Click += new System.EventHandler(checkboxCustomCriticalBatteryAlarm_Click);
            //
            // labelCustomCriticalBatteryAlarm
            //
            labelCustomCriticalBatteryAlarm.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            labelCustomCriticalBatteryAlarm.AutoEllipsis = EllipsisFormat.Start | EllipsisFormat.End | EllipsisFormat.Path;
            labelCustomCriticalBatteryAlarm.Cursor = Cursors.Hand;
            labelCustomCriticalBatteryAlarm.ForeColor = SystemColors.HotTrack;
            labelCustomCriticalBatteryAlarm.Location = new System.Drawing.Point(178, 27);
            labelCustomCriticalBatteryAlarm.Name = StringTable.aaa(-1649937794);
            labelCustomCriticalBatteryAlarm.Size = new System.Drawing.Size(321, 19);
            labelCustomCriticalBatteryAlarm.TabIndex = 19;
            labelCustomCriticalBatteryAlarm.TextAlign = ContentAlignment.MiddleLeft;
            labelCustomCriticalBatteryAlarm.Click += new System.EventHandler(labelCustomCriticalBatteryAlarm_Click);
            //
            // buttonChooseCustomCriticalBatteryAlarm
            //
            buttonChooseCustomCriticalBatteryAlarm.AutoSize = true;
            buttonChooseCustomCriticalBatteryAlarm.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonChooseCustomCriticalBatteryAlarm.Location = new System.Drawing.Point(502, 27);
            buttonChooseCustomCriticalBatteryAlarm.Margin = new System.Windows.Forms.Padding(0);
            buttonChooseCustomCriticalBatteryAlarm.Name = StringTable.aaa(-1649937003);
            tableLayoutPanel11.SetRowSpan(buttonChooseCustomCriticalBatteryAlarm, 2);
            buttonChooseCustomCriticalBatteryAlarm.Size = new System.Drawing.Size(78, 27);
            buttonChooseCustomCriticalBatteryAlarm.TabIndex = 20;
            buttonChooseCustomCriticalBatteryAlarm.Text = StringTable.aaa(-1649938879);
            buttonChooseCustomCriticalBatteryAlarm.UseVisualStyleBackColor = true;
            buttonChooseCustomCriticalBatteryAlarm.Click += new System.EventHandler(buttonChooseCustomCriticalBatteryAlarm_Click);
            //
            // checkboxPlayCriticalBatterySpeakerBeep
            //
            checkboxPlayCriticalBatterySpeakerBeep.AutoSize = true;
            tableLayoutPanel11.SetColumnSpan(checkboxPlayCriticalBatterySpeakerBeep, 2);
            checkboxPlayCriticalBatterySpeakerBeep.Location = new System.Drawing.Point(24, 48);
            checkboxPlayCriticalBatterySpeakerBeep.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
            checkboxPlayCriticalBatterySpeakerBeep.Name = StringTable.aaa(-1649936980);
            checkboxPlayCriticalBatterySpeakerBeep.Size = new System.Drawing.Size(190, 21);
            checkboxPlayCriticalBatterySpeakerBeep.TabIndex = 22;
            checkboxPlayCriticalBatterySpeakerBeep.Text = StringTable.aaa(-1649938034);
            checkboxPlayCriticalBatterySpeakerBeep.UseVisualStyleBackColor = true;
            //
            // flowLayoutPanelAutoClose
            //
            flowLayoutPanelAutoClose.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            flowLayoutPanelAutoClose.AutoSize = true;
            flowLayoutPanelAutoClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanelAutoClose.Controls.Add(checkboxAutoCloseNotification);
            flowLayoutPanelAutoClose.Controls.Add(numericAutoCloseNotificationTimeout);
            flowLayoutPanelAutoClose.Controls.Add(labelAutoCloseNotificationSeconds);
            flowLayoutPanelAutoClose.Location = new System.Drawing.Point(3, 372);
            flowLayoutPanelAutoClose.Name = StringTable.aaa(-1649942305);
            flowLayoutPanelAutoClose.Size = new System.Drawing.Size(586, 39);
            flowLayoutPanelAutoClose.TabIndex = 16;
            //
            // checkboxAutoCloseNotification
            //
            checkboxAutoCloseNotification.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            checkboxAutoCloseNotification.AutoSize = true;
            checkboxAutoCloseNotification.Location = new System.Drawing.Point(3, 3);
            checkboxAutoCloseNotification.Name = StringTable.aaa(-1649936955);
            checkboxAutoCloseNotification.Size = new System.Drawing.Size(262, 22);
            checkboxAutoCloseNotification.TabIndex = 0;
            checkboxAutoCloseNotification.Text = StringTable.aaa(-1649937127);
            checkboxAutoCloseNotification.UseVisualStyleBackColor = true;
            //
            // numericAutoCloseNotificationTimeout
            //
            numericAutoCloseNotificationTimeout.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            numericAutoCloseNotificationTimeout.AutoSize = true;
            numericAutoCloseNotificationTimeout.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            numericAutoCloseNotificationTimeout.Location = new System.Drawing.Point(271, 3);
            numericAutoCloseNotificationTimeout.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            numericAutoCloseNotificationTimeout.Name = StringTable.aaa(-1649937109);
            numericAutoCloseNotificationTimeout.Size = new System.Drawing.Size(64, 22);
            numericAutoCloseNotificationTimeout.TabIndex = 1;
            numericAutoCloseNotificationTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            numericAutoCloseNotificationTimeout.ThousandsSeparator = true;
            numericAutoCloseNotificationTimeout.Value = new decimal(new int[] { 300, 0, 0, 0 });
            //
            // labelAutoCloseNotificationSeconds
            //
            labelAutoCloseNotificationSeconds.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            labelAutoCloseNotificationSeconds.AutoSize = true;
            labelAutoCloseNotificationSeconds.Location = new System.Drawing.Point(341, 0);
            labelAutoCloseNotificationSeconds.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            labelAutoCloseNotificationSeconds.Name = StringTable.aaa(-1649937088);
            labelAutoCloseNotificationSeconds.Size = new System.Drawing.Size(61, 25);
            labelAutoCloseNotificationSeconds.TabIndex = 2;
            labelAutoCloseNotificationSeconds.Text = StringTable.aaa(-1649937267);
            labelAutoCloseNotificationSeconds.TextAlign = ContentAlignment.MiddleLeft;
            //
            // tabpageLevels
            //
            tabpageLevels.BackColor = SystemColors.Control;
            tabpageLevels.Controls.Add(groupboxBatteryWarningLevels);
            tabpageLevels.ImageKey = StringTable.aaa(-1649944097);
            tabpageLevels.Location = new System.Drawing.Point(4, 60);
            tabpageLevels.Margin = new System.Windows.Forms.Padding(0);
            tabpageLevels.Name = StringTable.aaa(-1649937217);
            tabpageLevels.Padding = new System.Windows.Forms.Padding(3);
            tabpageLevels.Size = new System.Drawing.Size(592, 414);
            tabpageLevels.TabIndex = 2;
            tabpageLevels.Text = StringTable.aaa(-1649937233);
            tabpageLevels.UseVisualStyleBackColor = true;
            //
            // groupboxBatteryWarningLevels
            //
            groupboxBatteryWarningLevels.AutoSize = true;
            groupboxBatteryWarningLevels.Controls.Add(tableLayoutPanel6);
            groupboxBatteryWarningLevels.Dock = DockStyle.Fill;
            groupboxBatteryWarningLevels.Location = new System.Drawing.Point(3, 3);
            groupboxBatteryWarningLevels.Name = StringTable.aaa(-1649937190);
            groupboxBatteryWarningLevels.Padding = new System.Windows.Forms.Padding(8);
            groupboxBatteryWarningLevels.Size = new System.Drawing.Size(586, 408);
            groupboxBatteryWarningLevels.TabIndex = 2;
            groupboxBatteryWarningLevels.TabStop = false;
            groupboxBatteryWarningLevels.Text = StringTable.aaa(-1649937206);
            //
            // tableLayoutPanel6
            //
            tableLayoutPanel6.AutoSize = true;
            tableLayoutPanel6.ColumnCount = 2;
            tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel6.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 194F));
            tableLayoutPanel6.Controls.Add(groupboxFullBatteryLevel, 1, 2);
            tableLayoutPanel6.Controls.Add(groupboxBatteryWarningType, 0, 0);
            tableLayoutPanel6.Controls.Add(groupboxLowBatteryLevels, 0, 1);
            tableLayoutPanel6.Controls.Add(groupboxCriticalBatteryLevel, 1, 1);
            tableLayoutPanel6.Controls.Add(groupboxLowCriticalLevels, 0, 2);
            tableLayoutPanel6.Dock = DockStyle.Fill;
            tableLayoutPanel6.Location = new System.Drawing.Point(8, 23);
            tableLayoutPanel6.Name = StringTable.aaa(-1649937171);
            tableLayoutPanel6.RowCount = 4;
            tableLayoutPanel6.RowStyles.Add(new RowStyle());
            tableLayoutPanel6.RowStyles.Add(new RowStyle());
            tableLayoutPanel6.RowStyles.Add(new RowStyle());
            tableLayoutPanel6.RowStyles.Add(new RowStyle());
            tableLayoutPanel6.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel6.Size = new System.Drawing.Size(570, 377);
            tableLayoutPanel6.TabIndex = 3;
            //
            // groupboxFullBatteryLevel
            //
            groupboxFullBatteryLevel.AutoSize = true;
            groupboxFullBatteryLevel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupboxFullBatteryLevel.Controls.Add(tableLayoutPanel12);
            groupboxFullBatteryLevel.Dock = DockStyle.Fill;
            groupboxFullBatteryLevel.Location = new System.Drawing.Point(211, 189);
            groupboxFullBatteryLevel.Name = StringTable.aaa(-1649937379);
            groupboxFullBatteryLevel.Size = new System.Drawing.Size(356, 83);
            groupboxFullBatteryLevel.TabIndex = 15;
            groupboxFullBatteryLevel.TabStop = false;
            groupboxFullBatteryLevel.Text = StringTable.aaa(-1649937405);
            //
            // tableLayoutPanel12
            //
            tableLayoutPanel12.AutoSize = true;
            tableLayoutPanel12.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel12.ColumnCount = 2;
            tableLayoutPanel12.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel12.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel12.Controls.Add(labelFullBatteryPercentage, 1, 0);
            tableLayoutPanel12.Controls.Add(trackbarFullBatteryLevel, 0, 0);
            tableLayoutPanel12.Dock = DockStyle.Fill;
            tableLayoutPanel12.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel12.Name = StringTable.aaa(-1649937367);
            tableLayoutPanel12.RowCount = 1;
            tableLayoutPanel12.RowStyles.Add(new RowStyle());
            tableLayoutPanel12.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
            tableLayoutPanel12.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
            tableLayoutPanel12.Size = new System.Drawing.Size(350, 62);
            tableLayoutPanel12.TabIndex = 0;
            //
            // labelFullBatteryPercentage
            //
            labelFullBatteryPercentage.AutoSize = true;
            labelFullBatteryPercentage.Dock = DockStyle.Fill;
            labelFullBatteryPercentage.Location = new System.Drawing.Point(126, 0);
            labelFullBatteryPercentage.Name = StringTable.aaa(-1649937327);
            labelFullBatteryPercentage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelFullBatteryPercentage.Size = new System.Drawing.Size(221, 62);
            labelFullBatteryPercentage.TabIndex = 9;
            labelFullBatteryPercentage.Text = StringTable.aaa(-1649937291);
            labelFullBatteryPercentage.TextAlign = ContentAlignment.MiddleLeft;
            //
            // trackbarFullBatteryLevel
            //
            trackbarFullBatteryLevel.LargeChange = 10;
            trackbarFullBatteryLevel.Location = new System.Drawing.Point(3, 3);
            trackbarFullBatteryLevel.Maximum = 100;
            trackbarFullBatteryLevel.Name = StringTable.aaa(-1649937300);
            trackbarFullBatteryLevel.Size = new System.Drawing.Size(117, 56);
            trackbarFullBatteryLevel.TabIndex = 2;
            trackbarFullBatteryLevel.TickFrequency = 10;
            trackbarFullBatteryLevel.TickStyle = System.Windows.Forms.TickStyle.Both;
            //
            // groupboxBatteryWarningType
            //
            groupboxBatteryWarningType.AutoSize = true;
            groupboxBatteryWarningType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel6.SetColumnSpan(groupboxBatteryWarningType, 2);
            groupboxBatteryWarningType.Controls.Add(tableLayoutPanel14);
            groupboxBatteryWarningType.Dock = DockStyle.Fill;
            groupboxBatteryWarningType.Location = new System.Drawing.Point(3, 3);
            groupboxBatteryWarningType.Name = StringTable.aaa(-1649936493);
            groupboxBatteryWarningType.Size = new System.Drawing.Size(564, 63);
            groupboxBatteryWarningType.TabIndex = 14;
            groupboxBatteryWarningType.TabStop = false;
            groupboxBatteryWarningType.Text = StringTable.aaa(-1649936451);
            //
            // tableLayoutPanel14
            //
            tableLayoutPanel14.AutoSize = true;
            tableLayoutPanel14.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel14.ColumnCount = 1;
            tableLayoutPanel14.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel14.Controls.Add(radiobuttonBatteryWarningOnPercent, 0, 0);
            tableLayoutPanel14.Controls.Add(radiobuttonBatteryWarningOnTime, 0, 1);
            tableLayoutPanel14.Dock = DockStyle.Fill;
            tableLayoutPanel14.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel14.Name = StringTable.aaa(-1649936437);
            tableLayoutPanel14.RowCount = 2;
            tableLayoutPanel14.RowStyles.Add(new RowStyle());
            tableLayoutPanel14.RowStyles.Add(new RowStyle());
            tableLayoutPanel14.Size = new System.Drawing.Size(558, 42);
            tableLayoutPanel14.TabIndex = 5;
            //
            // radiobuttonBatteryWarningOnPercent
            //
            radiobuttonBatteryWarningOnPercent.AutoSize = true;
            radiobuttonBatteryWarningOnPercent.Location = new System.Drawing.Point(12, 0);
            radiobuttonBatteryWarningOnPercent.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
            radiobuttonBatteryWarningOnPercent.Name = StringTable.aaa(-1649936397);
            radiobuttonBatteryWarningOnPercent.Size = new System.Drawing.Size(144, 21);
            radiobuttonBatteryWarningOnPercent.TabIndex = 0;
            radiobuttonBatteryWarningOnPercent.TabStop = true;
            radiobuttonBatteryWarningOnPercent.Text = StringTable.aaa(-1649936613);
            radiobuttonBatteryWarningOnPercent.UseVisualStyleBackColor = true;
            //
            // radiobuttonBatteryWarningOnTime
            //
            radiobuttonBatteryWarningOnTime.AutoSize = true;
            radiobuttonBatteryWarningOnTime.Location = new System.Drawing.Point(12, 21);
            radiobuttonBatteryWarningOnTime.Margin = new System.Windows.Forms.Padding(12, 0, 0, 0);
            radiobuttonBatteryWarningOnTime.Name = StringTable.aaa(-1649936637);
            radiobuttonBatteryWarningOnTime.Size = new System.Drawing.Size(126, 21);
            radiobuttonBatteryWarningOnTime.TabIndex = 1;
            radiobuttonBatteryWarningOnTime.TabStop = true;
            radiobuttonBatteryWarningOnTime.Text = StringTable.aaa(-1649936594);
            radiobuttonBatteryWarningOnTime.UseVisualStyleBackColor = true;
            //
            // groupboxLowBatteryLevels
            //
            groupboxLowBatteryLevels.AutoSize = true;
            groupboxLowBatteryLevels.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupboxLowBatteryLevels.Controls.Add(tableLayoutPanel15);
            groupboxLowBatteryLevels.Dock = DockStyle.Fill;
            groupboxLowBatteryLevels.Location = new System.Drawing.Point(3, 72);
            groupboxLowBatteryLevels.Name = StringTable.aaa(-1649936551);
            groupboxLowBatteryLevels.Size = new System.Drawing.Size(202, 111);
            groupboxLowBatteryLevels.TabIndex = 11;
            groupboxLowBatteryLevels.TabStop = false;
            groupboxLowBatteryLevels.Text = StringTable.aaa(-1649936576);
            //
            // tableLayoutPanel15
            //
            tableLayoutPanel15.AutoSize = true;
            tableLayoutPanel15.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel15.ColumnCount = 2;
            tableLayoutPanel15.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel15.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel15.Controls.Add(trackbarLowBatteryLevel, 0, 0);
            tableLayoutPanel15.Controls.Add(labelLowBatteryPercentage, 1, 0);
            tableLayoutPanel15.Controls.Add(numericUpDownLowBatteryMinutes, 1, 1);
            tableLayoutPanel15.Controls.Add(labelLowBatteryMinutesLabel, 0, 1);
            tableLayoutPanel15.Dock = DockStyle.Fill;
            tableLayoutPanel15.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel15.Name = StringTable.aaa(-1649936537);
            tableLayoutPanel15.RowCount = 2;
            tableLayoutPanel15.RowStyles.Add(new RowStyle());
            tableLayoutPanel15.RowStyles.Add(new RowStyle());
            tableLayoutPanel15.Size = new System.Drawing.Size(196, 90);
            tableLayoutPanel15.TabIndex = 0;
            //
            // trackbarLowBatteryLevel
            //
            trackbarLowBatteryLevel.Dock = DockStyle.Fill;
            trackbarLowBatteryLevel.LargeChange = 10;
            trackbarLowBatteryLevel.Location = new System.Drawing.Point(3, 3);
            trackbarLowBatteryLevel.Maximum = 100;
            trackbarLowBatteryLevel.Name = StringTable.aaa(-1649936754);
            trackbarLowBatteryLevel.Size = new System.Drawing.Size(132, 56);
            trackbarLowBatteryLevel.TabIndex = 0;
            trackbarLowBatteryLevel.TickFrequency = 10;
            trackbarLowBatteryLevel.TickStyle = System.Windows.Forms.TickStyle.Both;
            //
            // labelLowBatteryPercentage
            //
            labelLowBatteryPercentage.AutoSize = true;
            labelLowBatteryPercentage.Dock = DockStyle.Fill;
            labelLowBatteryPercentage.Location = new System.Drawing.Point(141, 0);
            labelLowBatteryPercentage.Name = StringTable.aaa(-1649936709);
            labelLowBatteryPercentage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelLowBatteryPercentage.Size = new System.Drawing.Size(52, 62);
            labelLowBatteryPercentage.TabIndex = 4;
            labelLowBatteryPercentage.Text = StringTable.aaa(-1649937291);
            labelLowBatteryPercentage.TextAlign = ContentAlignment.MiddleLeft;
            //
            // numericUpDownLowBatteryMinutes
            //
            numericUpDownLowBatteryMinutes.AutoSize = true;
            numericUpDownLowBatteryMinutes.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            numericUpDownLowBatteryMinutes.Location = new System.Drawing.Point(141, 65);
            numericUpDownLowBatteryMinutes.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            numericUpDownLowBatteryMinutes.Name = StringTable.aaa(-1649936731);
            numericUpDownLowBatteryMinutes.RightToLeft = System.Windows.Forms.RightToLeft.No;
            numericUpDownLowBatteryMinutes.Size = new System.Drawing.Size(52, 22);
            numericUpDownLowBatteryMinutes.TabIndex = 10;
            numericUpDownLowBatteryMinutes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            numericUpDownLowBatteryMinutes.Value = new decimal(new int[] { 30, 0, 0, 0 });
            //
            // labelLowBatteryMinutesLabel
            //
            labelLowBatteryMinutesLabel.AutoSize = true;
            labelLowBatteryMinutesLabel.Dock = DockStyle.Fill;
            labelLowBatteryMinutesLabel.Location = new System.Drawing.Point(3, 62);
            labelLowBatteryMinutesLabel.Name = StringTable.aaa(-1649936692);
            labelLowBatteryMinutesLabel.Size = new System.Drawing.Size(132, 28);
            labelLowBatteryMinutesLabel.TabIndex = 9;
            labelLowBatteryMinutesLabel.Text = StringTable.aaa(-1649936653);
            labelLowBatteryMinutesLabel.TextAlign = ContentAlignment.MiddleRight;
            //
            // groupboxCriticalBatteryLevel
            //
            groupboxCriticalBatteryLevel.AutoSize = true;
            groupboxCriticalBatteryLevel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupboxCriticalBatteryLevel.Controls.Add(tableLayoutPanel16);
            groupboxCriticalBatteryLevel.Dock = DockStyle.Fill;
            groupboxCriticalBatteryLevel.Location = new System.Drawing.Point(211, 72);
            groupboxCriticalBatteryLevel.Name = StringTable.aaa(-1649936870);
            groupboxCriticalBatteryLevel.Size = new System.Drawing.Size(356, 111);
            groupboxCriticalBatteryLevel.TabIndex = 12;
            groupboxCriticalBatteryLevel.TabStop = false;
            groupboxCriticalBatteryLevel.Text = StringTable.aaa(-1649936836);
            //
            // tableLayoutPanel16
            //
            tableLayoutPanel16.AutoSize = true;
            tableLayoutPanel16.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel16.ColumnCount = 2;
            tableLayoutPanel16.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel16.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel16.Controls.Add(labelCriticalBatteryPercentage, 1, 0);
            tableLayoutPanel16.Controls.Add(trackbarCriticalBatteryLevel, 0, 0);
            tableLayoutPanel16.Controls.Add(labelCriticalBatteryMinutesLabel, 0, 1);
            tableLayoutPanel16.Controls.Add(numericUpDownCriticalBatteryMinutes, 1, 1);
            tableLayoutPanel16.Dock = DockStyle.Fill;
            tableLayoutPanel16.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel16.Name = StringTable.aaa(-1649936802);
            tableLayoutPanel16.RowCount = 2;
            tableLayoutPanel16.RowStyles.Add(new RowStyle());
            tableLayoutPanel16.RowStyles.Add(new RowStyle());
            tableLayoutPanel16.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel16.Size = new System.Drawing.Size(350, 90);
            tableLayoutPanel16.TabIndex = 0;
            //
            // labelCriticalBatteryPercentage
            //
            labelCriticalBatteryPercentage.AutoSize = true;
            labelCriticalBatteryPercentage.Dock = DockStyle.Fill;
            labelCriticalBatteryPercentage.Location = new System.Drawing.Point(141, 0);
            labelCriticalBatteryPercentage.Name = StringTable.aaa(-1649936832);
            labelCriticalBatteryPercentage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelCriticalBatteryPercentage.Size = new System.Drawing.Size(206, 62);
            labelCriticalBatteryPercentage.TabIndex = 12;
            labelCriticalBatteryPercentage.Text = StringTable.aaa(-1649937291);
            labelCriticalBatteryPercentage.TextAlign = ContentAlignment.MiddleLeft;
            //
            // trackbarCriticalBatteryLevel
            //
            trackbarCriticalBatteryLevel.Dock = DockStyle.Fill;
            trackbarCriticalBatteryLevel.LargeChange = 10;
            trackbarCriticalBatteryLevel.Location = new System.Drawing.Point(3, 3);
            trackbarCriticalBatteryLevel.Maximum = 100;
            trackbarCriticalBatteryLevel.Name = StringTable.aaa(-1649936795);
            trackbarCriticalBatteryLevel.Size = new System.Drawing.Size(132, 56);
            trackbarCriticalBatteryLevel.TabIndex = 11;
            trackbarCriticalBatteryLevel.TickFrequency = 10;
            trackbarCriticalBatteryLevel.TickStyle = System.Windows.Forms.TickStyle.Both;
            //
            // labelCriticalBatteryMinutesLabel
            //
            labelCriticalBatteryMinutesLabel.AutoSize = true;
            labelCriticalBatteryMinutesLabel.Dock = DockStyle.Fill;
            labelCriticalBatteryMinutesLabel.Location = new System.Drawing.Point(3, 62);
            labelCriticalBatteryMinutesLabel.Name = StringTable.aaa(-1649935987);
            labelCriticalBatteryMinutesLabel.Size = new System.Drawing.Size(132, 28);
            labelCriticalBatteryMinutesLabel.TabIndex = 9;
            labelCriticalBatteryMinutesLabel.Text = StringTable.aaa(-1649936653);
            labelCriticalBatteryMinutesLabel.TextAlign = ContentAlignment.MiddleRight;
            //
            // numericUpDownCriticalBatteryMinutes
            //
            numericUpDownCriticalBatteryMinutes.AutoSize = true;
            numericUpDownCriticalBatteryMinutes.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            numericUpDownCriticalBatteryMinutes.Location = new System.Drawing.Point(141, 65);
            numericUpDownCriticalBatteryMinutes.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            numericUpDownCriticalBatteryMinutes.Name = StringTable.aaa(-1649935953);
            numericUpDownCriticalBatteryMinutes.RightToLeft = System.Windows.Forms.RightToLeft.No;
            numericUpDownCriticalBatteryMinutes.Size = new System.Drawing.Size(52, 22);
            numericUpDownCriticalBatteryMinutes.TabIndex = 10;
            numericUpDownCriticalBatteryMinutes.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            numericUpDownCriticalBatteryMinutes.Value = new decimal(new int[] { 30, 0, 0, 0 });
            //
            // groupboxLowCriticalLevels
            //
            groupboxLowCriticalLevels.AutoSize = true;
            groupboxLowCriticalLevels.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupboxLowCriticalLevels.Controls.Add(tableLayoutPanel17);
            groupboxLowCriticalLevels.Dock = DockStyle.Fill;
            groupboxLowCriticalLevels.Location = new System.Drawing.Point(3, 189);
            groupboxLowCriticalLevels.Name = StringTable.aaa(-1649935919);
            groupboxLowCriticalLevels.Size = new System.Drawing.Size(202, 83);
            groupboxLowCriticalLevels.TabIndex = 13;
            groupboxLowCriticalLevels.TabStop = false;
            groupboxLowCriticalLevels.Text = StringTable.aaa(-1649935881);
            //
            // tableLayoutPanel17
            //
            tableLayoutPanel17.AutoSize = true;
            tableLayoutPanel17.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel17.ColumnCount = 2;
            tableLayoutPanel17.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel17.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel17.Controls.Add(labelLowCriticalLevelsPercentage, 1, 0);
            tableLayoutPanel17.Controls.Add(trackbarLowCriticalLevel, 0, 0);
            tableLayoutPanel17.Dock = DockStyle.Fill;
            tableLayoutPanel17.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel17.Name = StringTable.aaa(-1649936099);
            tableLayoutPanel17.RowCount = 1;
            tableLayoutPanel17.RowStyles.Add(new RowStyle());
            tableLayoutPanel17.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
            tableLayoutPanel17.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
            tableLayoutPanel17.Size = new System.Drawing.Size(196, 62);
            tableLayoutPanel17.TabIndex = 0;
            //
            // labelLowCriticalLevelsPercentage
            //
            labelLowCriticalLevelsPercentage.AutoSize = true;
            labelLowCriticalLevelsPercentage.Dock = DockStyle.Fill;
            labelLowCriticalLevelsPercentage.Location = new System.Drawing.Point(126, 0);
            labelLowCriticalLevelsPercentage.Name = StringTable.aaa(-1649936125);
            labelLowCriticalLevelsPercentage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            labelLowCriticalLevelsPercentage.Size = new System.Drawing.Size(67, 62);
            labelLowCriticalLevelsPercentage.TabIndex = 9;
            labelLowCriticalLevelsPercentage.Text = StringTable.aaa(-1649937291);
            labelLowCriticalLevelsPercentage.TextAlign = ContentAlignment.MiddleLeft;
            //
            // trackbarLowCriticalLevel
            //
            trackbarLowCriticalLevel.LargeChange = 10;
            trackbarLowCriticalLevel.Location = new System.Drawing.Point(3, 3);
            trackbarLowCriticalLevel.Maximum = 100;
            trackbarLowCriticalLevel.Name = StringTable.aaa(-1649936084);
            trackbarLowCriticalLevel.Size = new System.Drawing.Size(117, 56);
            trackbarLowCriticalLevel.TabIndex = 2;
            trackbarLowCriticalLevel.TickFrequency = 10;
            trackbarLowCriticalLevel.TickStyle = System.Windows.Forms.TickStyle.Both;
            //
            // tabpagepowersaving
            //
            tabpagepowersaving.Controls.Add(tableLayoutPanel18);
            tabpagepowersaving.Location = new System.Drawing.Point(4, 60);
            tabpagepowersaving.Name = StringTable.aaa(-1649936040);
            tabpagepowersaving.Size = new System.Drawing.Size(592, 414);
            tabpagepowersaving.TabIndex = 5;
            tabpagepowersaving.Text = StringTable.aaa(-1649936061);
            tabpagepowersaving.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanel18
            //
            tableLayoutPanel18.ColumnCount = 2;
            tableLayoutPanel18.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel18.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel18.Controls.Add(groupboxWhenPluggedIn, 1, 0);
            tableLayoutPanel18.Controls.Add(groupboxWhenOnBatteryPower, 0, 0);
            tableLayoutPanel18.Dock = DockStyle.Fill;
            tableLayoutPanel18.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel18.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel18.Name = StringTable.aaa(-1649945988);
            tableLayoutPanel18.RowCount = 1;
            tableLayoutPanel18.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel18.Size = new System.Drawing.Size(592, 414);
            tableLayoutPanel18.TabIndex = 0;
            //
            // groupboxWhenPluggedIn
            //
            groupboxWhenPluggedIn.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            groupboxWhenPluggedIn.Controls.Add(tableLayoutPanel19);
            groupboxWhenPluggedIn.Location = new System.Drawing.Point(299, 3);
            groupboxWhenPluggedIn.Name = StringTable.aaa(-1649936016);
            groupboxWhenPluggedIn.Padding = new System.Windows.Forms.Padding(4);
            groupboxWhenPluggedIn.Size = new System.Drawing.Size(290, 408);
            groupboxWhenPluggedIn.TabIndex = 0;
            groupboxWhenPluggedIn.TabStop = false;
            groupboxWhenPluggedIn.Text = StringTable.aaa(-1649936238);
            //
            // tableLayoutPanel19
            //
            tableLayoutPanel19.AutoSize = true;
            tableLayoutPanel19.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel19.ColumnCount = 1;
            tableLayoutPanel19.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel19.Controls.Add(checkboxPowerSaving_ChangeSchemePluggedIn, 0, 0);
            tableLayoutPanel19.Controls.Add(comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn, 0, 1);
            tableLayoutPanel19.Dock = DockStyle.Fill;
            tableLayoutPanel19.Location = new System.Drawing.Point(4, 19);
            tableLayoutPanel19.Name = StringTable.aaa(-1649936194);
            tableLayoutPanel19.RowCount = 3;
            tableLayoutPanel19.RowStyles.Add(new RowStyle());
            tableLayoutPanel19.RowStyles.Add(new RowStyle());
            tableLayoutPanel19.RowStyles.Add(new RowStyle());
            tableLayoutPanel19.Size = new System.Drawing.Size(282, 385);
            tableLayoutPanel19.TabIndex = 0;
            //
            // checkboxPowerSaving_ChangeSchemePluggedIn
            //
            checkboxPowerSaving_ChangeSchemePluggedIn.AutoSize = true;
            checkboxPowerSaving_ChangeSchemePluggedIn.Location = new System.Drawing.Point(3, 3);
            checkboxPowerSaving_ChangeSchemePluggedIn.Name = StringTable.aaa(-1649936218);
            checkboxPowerSaving_ChangeSchemePluggedIn.Size = new System.Drawing.Size(177, 21);
            checkboxPowerSaving_ChangeSchemePluggedIn.TabIndex = 0;
            checkboxPowerSaving_ChangeSchemePluggedIn.Text = StringTable.aaa(-1649936131);
            checkboxPowerSaving_ChangeSchemePluggedIn.UseVisualStyleBackColor = true;
            //
            // comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn
            //
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.DropDownStyle = ComboBoxStyle.DropDownList;
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.FormattingEnabled = true;
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.Location = new System.Drawing.Point(24, 30);
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.Name = StringTable.aaa(-1649936157);
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.Size = new System.Drawing.Size(255, 24);
            comboboxPowerSaving_SwitchPowerSchemeWhenPluggedIn.TabIndex = 1;
            //
            // groupboxWhenOnBatteryPower
            //
            groupboxWhenOnBatteryPower.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            groupboxWhenOnBatteryPower.Controls.Add(tableLayoutPanel20);
            groupboxWhenOnBatteryPower.Location = new System.Drawing.Point(3, 3);
            groupboxWhenOnBatteryPower.Name = StringTable.aaa(-1649936326);
            groupboxWhenOnBatteryPower.Padding = new System.Windows.Forms.Padding(4);
            groupboxWhenOnBatteryPower.Size = new System.Drawing.Size(290, 408);
            groupboxWhenOnBatteryPower.TabIndex = 0;
            groupboxWhenOnBatteryPower.TabStop = false;
            groupboxWhenOnBatteryPower.Text = StringTable.aaa(-1649936292);
            //
            // tableLayoutPanel20
            //
            tableLayoutPanel20.AutoSize = true;
            tableLayoutPanel20.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel20.ColumnCount = 3;
            tableLayoutPanel20.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel20.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel20.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel20.Controls.Add(checkboxPowerSaving_ChangeSchemeOnBatteryPower, 0, 0);
            tableLayoutPanel20.Controls.Add(comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower, 0, 1);
            tableLayoutPanel20.Controls.Add(checkboxPowerSaving_DisableAero, 0, 2);
            tableLayoutPanel20.Controls.Add(checkboxPowerSaving_DisableAeroBelowPercent, 0, 3);
            tableLayoutPanel20.Controls.Add(numericUpDownPowerSaving_DisableAeroBelowPercent, 1, 3);
            tableLayoutPanel20.Controls.Add(labelPowerSaving_DisableAeroBelowPercent, 2, 3);
            tableLayoutPanel20.Dock = DockStyle.Fill;
            tableLayoutPanel20.Location = new System.Drawing.Point(4, 19);
            tableLayoutPanel20.Name = StringTable.aaa(-1649936312);
            tableLayoutPanel20.RowCount = 5;
            tableLayoutPanel20.RowStyles.Add(new RowStyle());
            tableLayoutPanel20.RowStyles.Add(new RowStyle());
            tableLayoutPanel20.RowStyles.Add(new RowStyle());
            tableLayoutPanel20.RowStyles.Add(new RowStyle());
            tableLayoutPanel20.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel20.Size = new System.Drawing.Size(282, 385);
            tableLayoutPanel20.TabIndex = 1;
            //
            // checkboxPowerSaving_ChangeSchemeOnBatteryPower
            //
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.AutoSize = true;
            tableLayoutPanel20.SetColumnSpan(checkboxPowerSaving_ChangeSchemeOnBatteryPower, 3);
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.Location = new System.Drawing.Point(3, 3);
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.Name = StringTable.aaa(-1649936272);
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.Size = new System.Drawing.Size(177, 21);
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.TabIndex = 0;
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.Text = StringTable.aaa(-1649936131);
            checkboxPowerSaving_ChangeSchemeOnBatteryPower.UseVisualStyleBackColor = true;
            //
            // comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower
            //
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            tableLayoutPanel20.SetColumnSpan(comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower, 3);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.DropDownStyle = ComboBoxStyle.DropDownList;
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.FormattingEnabled = true;
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.Location = new System.Drawing.Point(24, 30);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.Name = StringTable.aaa(-1649935479);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.Size = new System.Drawing.Size(255, 24);
            comboboxPowerSaving_SwitchPowerSchemeWhenOnBatteryPower.TabIndex = 1;
            //
            // checkboxPowerSaving_DisableAero
            //
            checkboxPowerSaving_DisableAero.AutoSize = true;
            tableLayoutPanel20.SetColumnSpan(checkboxPowerSaving_DisableAero, 3);
            checkboxPowerSaving_DisableAero.Location = new System.Drawing.Point(3, 60);
            checkboxPowerSaving_DisableAero.Name = StringTable.aaa(-1649935454);
            checkboxPowerSaving_DisableAero.Size = new System.Drawing.Size(111, 21);
            checkboxPowerSaving_DisableAero.TabIndex = 2;
            checkboxPowerSaving_DisableAero.Text = StringTable.aaa(-1649935415);
            checkboxPowerSaving_DisableAero.UseVisualStyleBackColor = true;
            //
            // checkboxPowerSaving_DisableAeroBelowPercent
            //
            checkboxPowerSaving_DisableAeroBelowPercent.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left)));
            checkboxPowerSaving_DisableAeroBelowPercent.AutoSize = true;
            checkboxPowerSaving_DisableAeroBelowPercent.Location = new System.Drawing.Point(24, 87);
            checkboxPowerSaving_DisableAeroBelowPercent.Margin = new System.Windows.Forms.Padding(24, 3, 3, 3);
            checkboxPowerSaving_DisableAeroBelowPercent.Name = StringTable.aaa(-1649935370);
            checkboxPowerSaving_DisableAeroBelowPercent.Size = new System.Drawing.Size(136, 22);
            checkboxPowerSaving_DisableAeroBelowPercent.TabIndex = 3;
            checkboxPowerSaving_DisableAeroBelowPercent.Text = StringTable.aaa(-1649935603);
            checkboxPowerSaving_DisableAeroBelowPercent.UseVisualStyleBackColor = true;
            //
            // numericUpDownPowerSaving_DisableAeroBelowPercent
            //
            numericUpDownPowerSaving_DisableAeroBelowPercent.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left)));
            numericUpDownPowerSaving_DisableAeroBelowPercent.Location = new System.Drawing.Point(209, 87);
            numericUpDownPowerSaving_DisableAeroBelowPercent.Name = StringTable.aaa(-1649935561);
            numericUpDownPowerSaving_DisableAeroBelowPercent.Size = new System.Drawing.Size(44, 22);
            numericUpDownPowerSaving_DisableAeroBelowPercent.TabIndex = 4;
            numericUpDownPowerSaving_DisableAeroBelowPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            numericUpDownPowerSaving_DisableAeroBelowPercent.Value = new decimal(new int[] { 50, 0, 0, 0 });
            //
            // labelPowerSaving_DisableAeroBelowPercent
            //
            labelPowerSaving_DisableAeroBelowPercent.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Right)));
            labelPowerSaving_DisableAeroBelowPercent.AutoSize = true;
            labelPowerSaving_DisableAeroBelowPercent.Location = new System.Drawing.Point(259, 84);
            labelPowerSaving_DisableAeroBelowPercent.Name = StringTable.aaa(-1649935528);
            labelPowerSaving_DisableAeroBelowPercent.Size = new System.Drawing.Size(20, 28);
            labelPowerSaving_DisableAeroBelowPercent.TabIndex = 5;
            labelPowerSaving_DisableAeroBelowPercent.Text = StringTable.aaa(-1649935496);
            labelPowerSaving_DisableAeroBelowPercent.TextAlign = ContentAlignment.MiddleLeft;
            //
            // tabpageOther
            //
            tabpageOther.Controls.Add(groupboxOther);
            tabpageOther.Location = new System.Drawing.Point(4, 60);
            tabpageOther.Name = StringTable.aaa(-1649935504);
            tabpageOther.Padding = new System.Windows.Forms.Padding(3);
            tabpageOther.Size = new System.Drawing.Size(592, 414);
            tabpageOther.TabIndex = 3;
            tabpageOther.Text = StringTable.aaa(-1649935519);
            tabpageOther.UseVisualStyleBackColor = true;
            //
            // groupboxOther
            //
            groupboxOther.Controls.Add(tableLayoutPanel10);
            groupboxOther.Dock = DockStyle.Fill;
            groupboxOther.Location = new System.Drawing.Point(3, 3);
            groupboxOther.Name = StringTable.aaa(-1649935723);
            groupboxOther.Size = new System.Drawing.Size(586, 408);
            groupboxOther.TabIndex = 3;
            groupboxOther.TabStop = false;
            groupboxOther.Text = StringTable.aaa(-1649935519);
            //
            // tableLayoutPanel10
            //
            tableLayoutPanel10.AutoSize = true;
            tableLayoutPanel10.ColumnCount = 2;
            tableLayoutPanel10.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel10.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel10.Controls.Add(buttonSubmitFeedback, 0, 1);
            tableLayoutPanel10.Controls.Add(buttonCheckForUpdates, 1, 1);
            tableLayoutPanel10.Controls.Add(buttonResetProfiles, 1, 0);
            tableLayoutPanel10.Controls.Add(buttonReset, 0, 0);
            tableLayoutPanel10.Controls.Add(checkboxAutoUpdateEnabled, 1, 3);
            tableLayoutPanel10.Controls.Add(checkboxCheckForBetaReleases, 1, 4);
            tableLayoutPanel10.Controls.Add(checkboxEnableBatteryStatusLogging, 0, 3);
            tableLayoutPanel10.Controls.Add(labelOpenLogFileFolder, 0, 4);
            tableLayoutPanel10.Dock = DockStyle.Fill;
            tableLayoutPanel10.Location = new System.Drawing.Point(3, 18);
            tableLayoutPanel10.Name = StringTable.aaa(-1649935738);
            tableLayoutPanel10.RowCount = 9;
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle());
            tableLayoutPanel10.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel10.Size = new System.Drawing.Size(580, 387);
            tableLayoutPanel10.TabIndex = 0;
            //
            // buttonSubmitFeedback
            //
            buttonSubmitFeedback.AutoSize = true;
            buttonSubmitFeedback.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonSubmitFeedback.Dock = DockStyle.Fill;
            buttonSubmitFeedback.Location = new System.Drawing.Point(3, 40);
            buttonSubmitFeedback.Name = StringTable.aaa(-1649935689);
            buttonSubmitFeedback.Padding = new System.Windows.Forms.Padding(2);
            buttonSubmitFeedback.Size = new System.Drawing.Size(284, 31);
            buttonSubmitFeedback.TabIndex = 7;
            buttonSubmitFeedback.Text = StringTable.aaa(-1649943499);
            buttonSubmitFeedback.UseVisualStyleBackColor = true;
            buttonSubmitFeedback.Click += new System.EventHandler(buttonSubmitFeedback_Click);
            //
            // buttonCheckForUpdates
            //
            buttonCheckForUpdates.AutoSize = true;
            buttonCheckForUpdates.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonCheckForUpdates.Dock = DockStyle.Fill;
            buttonCheckForUpdates.Image = BatteryBar.Utilities.Properties.Resources.downloadArrow;
            buttonCheckForUpdates.ImageAlign = ContentAlignment.MiddleLeft;
            buttonCheckForUpdates.Location = new System.Drawing.Point(293, 40);
            buttonCheckForUpdates.MinimumSize = new System.Drawing.Size(133, 26);
            buttonCheckForUpdates.Name = StringTable.aaa(-1649946098);
            buttonCheckForUpdates.Padding = new System.Windows.Forms.Padding(4, 2, 2, 2);
            buttonCheckForUpdates.Size = new System.Drawing.Size(284, 31);
            buttonCheckForUpdates.TabIndex = 2;
            buttonCheckForUpdates.Text = StringTable.aaa(-1649946055);
            buttonCheckForUpdates.Click += new System.EventHandler((object sender, EventArgs e) => {
                ((System.Windows.Forms.Button)sender).Enabled = false;
                BatteryBar.Utilities.Update.AutoUpdateManager.CheckForUpdate(true);
            });
            //
            // buttonResetProfiles
            //
            buttonResetProfiles.AutoSize = true;
            buttonResetProfiles.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonResetProfiles.Dock = DockStyle.Fill;
            buttonResetProfiles.Location = new System.Drawing.Point(293, 3);
            buttonResetProfiles.Name = StringTable.aaa(-1649935649);
            buttonResetProfiles.Padding = new System.Windows.Forms.Padding(2);
            buttonResetProfiles.Size = new System.Drawing.Size(284, 31);
            buttonResetProfiles.TabIndex = 1;
            buttonResetProfiles.Text = StringTable.aaa(-1649935672);
            buttonResetProfiles.UseVisualStyleBackColor = true;
            buttonResetProfiles.Click += new System.EventHandler((object sender, EventArgs e) => {
                if(MessageBox.Show(Translate.SettingsForm_UpdateResetProfiles,
                    Translate.SettingsForm_FormTitle, 
                    MessageBoxType.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    TimeEstimateStore.CreateEmptyDocument();
                    TimeEstimateStore.SaveDocument();
                }
            });
            //
            // buttonReset
            //
            buttonReset.AutoSize = true;
            buttonReset.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            buttonReset.Dock = DockStyle.Fill;
            buttonReset.Location = new System.Drawing.Point(3, 3);
            buttonReset.Name = StringTable.aaa(-1649935645);
            buttonReset.Padding = new System.Windows.Forms.Padding(2);
            buttonReset.Size = new System.Drawing.Size(284, 31);
            buttonReset.TabIndex = 0;
            buttonReset.Text = StringTable.aaa(-1649935860);
            buttonReset.UseVisualStyleBackColor = true;
            buttonReset.Click += new System.EventHandler(buttonReset_Click);
            //
            // checkboxAutoUpdateEnabled
            //
            checkboxAutoUpdateEnabled.AutoSize = true;
            checkboxAutoUpdateEnabled.Dock = DockStyle.Fill;
            checkboxAutoUpdateEnabled.Location = new System.Drawing.Point(293, 77);
            checkboxAutoUpdateEnabled.Name = StringTable.aaa(-1649935829);
            checkboxAutoUpdateEnabled.Size = new System.Drawing.Size(284, 21);
            checkboxAutoUpdateEnabled.TabIndex = 3;
            checkboxAutoUpdateEnabled.Text = StringTable.aaa(-1649935787);
            checkboxAutoUpdateEnabled.UseVisualStyleBackColor = true;
            //
            // checkboxCheckForBetaReleases
            //
            checkboxCheckForBetaReleases.AutoSize = true;
            checkboxCheckForBetaReleases.Dock = DockStyle.Fill;
            checkboxCheckForBetaReleases.Location = new System.Drawing.Point(310, 104);
            checkboxCheckForBetaReleases.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
            checkboxCheckForBetaReleases.Name = StringTable.aaa(-1649935758);
            checkboxCheckForBetaReleases.Size = new System.Drawing.Size(267, 21);
            checkboxCheckForBetaReleases.TabIndex = 4;
            checkboxCheckForBetaReleases.Text = StringTable.aaa(-1649934946);
            checkboxCheckForBetaReleases.UseVisualStyleBackColor = true;
            //
            // checkboxEnableBatteryStatusLogging
            //
            checkboxEnableBatteryStatusLogging.AutoSize = true;
            checkboxEnableBatteryStatusLogging.Location = new System.Drawing.Point(3, 77);
            checkboxEnableBatteryStatusLogging.Name = StringTable.aaa(-1649934976);
            checkboxEnableBatteryStatusLogging.Size = new System.Drawing.Size(147, 21);
            checkboxEnableBatteryStatusLogging.TabIndex = 8;
            checkboxEnableBatteryStatusLogging.Text = StringTable.aaa(-1649934943);
            checkboxEnableBatteryStatusLogging.UseVisualStyleBackColor = true;
            //
            // labelOpenLogFileFolder
            //
            labelOpenLogFileFolder.AutoSize = true;
            labelOpenLogFileFolder.LinkArea = new System.Windows.Forms.LinkArea(0, 20);
            labelOpenLogFileFolder.Location = new System.Drawing.Point(36, 104);
            labelOpenLogFileFolder.Margin = new System.Windows.Forms.Padding(36, 3, 3, 3);
            labelOpenLogFileFolder.Name = StringTable.aaa(-1649934904);
            labelOpenLogFileFolder.Size = new System.Drawing.Size(121, 20);
            labelOpenLogFileFolder.TabIndex = 9;
            labelOpenLogFileFolder.TabStop = true;
            labelOpenLogFileFolder.Text = StringTable.aaa(-1649934866);
            labelOpenLogFileFolder.UseCompatibleTextRendering = true;
            labelOpenLogFileFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(labelOpenLogFileFolder_LinkClicked);
            //
            // titleHeader1
            //
            titleHeader1.BackColor = Color.FromArgb(210, 217, 239);
            titleHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            titleHeader1.Image = BatteryBar.Utilities.Properties.Resources.edit32;
            titleHeader1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            titleHeader1.Location = new System.Drawing.Point(0, 0);
            titleHeader1.Name = StringTable.aaa(-1649935086);
            titleHeader1.Padding = new System.Windows.Forms.Padding(10, 6, 10, 10);
            titleHeader1.Size = new System.Drawing.Size(600, 48);
            titleHeader1.TabIndex = 2;
            titleHeader1.Text = StringTable.aaa(-1649935050);
            titleHeader1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            //
            // SettingsForm
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            AutoSize = true;
            CancelButton = this.buttonCancel;
            ClientSize = new System.Drawing.Size(600, 573);
            Controls.Add(tabControlMain);
            Controls.Add(tableLayoutPanelBottom);
            Controls.Add(titleHeader1);
            Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.aaa(-1649935033))));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.aaa(-1649934986);
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = StringTable.aaa(-1649935005);
            tableLayoutPanelBottom.ResumeLayout(false);
            tableLayoutPanelBottom.PerformLayout();
            tabControlMain.ResumeLayout(false);
            tabpageGeneral.ResumeLayout(false);
            tabpageGeneral.PerformLayout();
            groupboxGeneral.ResumeLayout(false);
            groupboxGeneral.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tabpageDisplay.ResumeLayout(false);
            tabpageDisplay.PerformLayout();
            groupboxAppearance.ResumeLayout(false);
            groupboxAppearance.PerformLayout();
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownSignificantDigitsInPercent).EndInit();
            groupboxInformation.ResumeLayout(false);
            groupboxInformation.PerformLayout();
            tableLayoutPanel9.ResumeLayout(false);
            tableLayoutPanel9.PerformLayout();
            tabpageNotifications.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            groupboxFullBattery.ResumeLayout(false);
            groupboxFullBattery.PerformLayout();
            tableLayoutPanel7.ResumeLayout(false);
            tableLayoutPanel7.PerformLayout();
            groupboxLowBattery.ResumeLayout(false);
            groupboxLowBattery.PerformLayout();
            tableLayoutPanel8.ResumeLayout(false);
            tableLayoutPanel8.PerformLayout();
            groupboxCriticalBattery.ResumeLayout(false);
            groupboxCriticalBattery.PerformLayout();
            tableLayoutPanel11.ResumeLayout(false);
            tableLayoutPanel11.PerformLayout();
            flowLayoutPanelAutoClose.ResumeLayout(false);
            flowLayoutPanelAutoClose.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericAutoCloseNotificationTimeout).EndInit();
            tabpageLevels.ResumeLayout(false);
            tabpageLevels.PerformLayout();
            groupboxBatteryWarningLevels.ResumeLayout(false);
            groupboxBatteryWarningLevels.PerformLayout();
            tableLayoutPanel6.ResumeLayout(false);
            tableLayoutPanel6.PerformLayout();
            groupboxFullBatteryLevel.ResumeLayout(false);
            groupboxFullBatteryLevel.PerformLayout();
            tableLayoutPanel12.ResumeLayout(false);
            tableLayoutPanel12.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarFullBatteryLevel).EndInit();
            groupboxBatteryWarningType.ResumeLayout(false);
            groupboxBatteryWarningType.PerformLayout();
            tableLayoutPanel14.ResumeLayout(false);
            tableLayoutPanel14.PerformLayout();
            groupboxLowBatteryLevels.ResumeLayout(false);
            groupboxLowBatteryLevels.PerformLayout();
            tableLayoutPanel15.ResumeLayout(false);
            tableLayoutPanel15.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarLowBatteryLevel).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownLowBatteryMinutes).EndInit();
            groupboxCriticalBatteryLevel.ResumeLayout(false);
            groupboxCriticalBatteryLevel.PerformLayout();
            tableLayoutPanel16.ResumeLayout(false);
            tableLayoutPanel16.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarCriticalBatteryLevel).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDownCriticalBatteryMinutes).EndInit();
            groupboxLowCriticalLevels.ResumeLayout(false);
            groupboxLowCriticalLevels.PerformLayout();
            tableLayoutPanel17.ResumeLayout(false);
            tableLayoutPanel17.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)trackbarLowCriticalLevel).EndInit();
            tabpagepowersaving.ResumeLayout(false);
            tableLayoutPanel18.ResumeLayout(false);
            groupboxWhenPluggedIn.ResumeLayout(false);
            groupboxWhenPluggedIn.PerformLayout();
            tableLayoutPanel19.ResumeLayout(false);
            tableLayoutPanel19.PerformLayout();
            groupboxWhenOnBatteryPower.ResumeLayout(false);
            groupboxWhenOnBatteryPower.PerformLayout();
            tableLayoutPanel20.ResumeLayout(false);
            tableLayoutPanel20.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownPowerSaving_DisableAeroBelowPercent).EndInit();
            tabpageOther.ResumeLayout(false);
            groupboxOther.ResumeLayout(false);
            groupboxOther.PerformLayout();
            tableLayoutPanel10.ResumeLayout(false);
            tableLayoutPanel10.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
