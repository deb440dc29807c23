/*
 * Builds the application's context menu either as a classic ContextMenu (when
 * OSHelper.IsVistaOrGreater) or as a ContextMenuStrip, creating only one of the two in the static
 * constructor. Each time the menu opens, its items are rebuilt from the license, settings and
 * power-plan state. Item clicks open single-instance forms (about, upgrade, preferences, battery
 * profile), start trial activation, toggle debug logging or switch the active power scheme through
 * PowerSchemeNative. Forms are shown owned by Setting.BatteryBar when it is set, and shown without
 * owner if that throws Win32Exception. Callers fetch the menu through GetContextMenu or
 * GetContextMenuStrip, one of which returns null, and can listen to PreferencesFormClosed and
 * ThemeChanged.
 */
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LicenseManager = BatteryBar.Utilities.Licensing.LicenseManager;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// All state lives in static fields, so there is one menu and at most one live instance of each
    /// form per process.
    /// </summary>
    public static class BatteryBarContextMenu
    {
        #region Public Events

        /// <summary>
        /// Occurs when the preference form is closed.
        /// </summary>
        public static event EventHandler<FormClosedEventArgs> PreferencesFormClosed;

        /// <summary>
        /// Raised when the preferences form reports a theme change, passing its sender and
        /// arguments on unchanged, or by ThemeMenuItem_Click.
        /// </summary>
        public static event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        #endregion Public Events

        /// <summary>
        /// Runs once before first use of the class. The OS check here fixes which menu type exists
        /// for the whole process, so the other menu field stays null.
        /// </summary>
        static BatteryBarContextMenu()
        {
            // Subscribing empty handlers first lets PreferencesFormClosed(...) and
            // ThemeChanged(...) be invoked directly later without a null check, even when no
            // outside code has subscribed.
            PreferencesFormClosed = new EventHandler<FormClosedEventArgs>(NoOpHandlers.Instance.IgnoreFormClosed);
            ThemeChanged = new EventHandler<ThemeChangedEventArgs>(NoOpHandlers.Instance.IgnoreThemeChanged);

            if (OSHelper.IsVistaOrGreater)
            {
                // The classic menu is filled on every Popup, so it starts empty here.
                contextMenu = new ContextMenu();
                contextMenu.Popup += new EventHandler(ContextMenu_Popup);

                // Text direction follows the current translation's TextInfo. UpdateContextMenu
                // repeats this so a language change takes effect on the next open.
                if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
                {
                    contextMenu.RightToLeft = RightToLeft.Yes;
                }
                else
                {
                    contextMenu.RightToLeft = RightToLeft.No;
                }
            }
            else
            {
                // Keeps the check margin and drops the image margin, because strip items can show
                // a check mark (active power scheme, debug logging) but have no icons.
                contextMenuStrip = new ContextMenuStrip
                {
                    ShowCheckMargin = true,
                    ShowImageMargin = false
                };

                // Strip items get no per-item Click handler for power schemes. This single
                // ItemClicked handler receives every item click and acts only on items that carry
                // a Tag.
                contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenuStrip_ItemClicked);
                // Opening fires before the strip is shown, so the items are rebuilt just in time.
                contextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Popup);

                if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
                {
                    contextMenuStrip.RightToLeft = RightToLeft.Yes;
                }
                else
                {
                    contextMenuStrip.RightToLeft = RightToLeft.No;
                }
            }
        }

        public static IntPtr ParentWindowHandle
        {
            get { return parentWindowHandle; }
            set { parentWindowHandle = value; }
        }

        #region Public Methods

        /// <summary>
        /// Clears and rebuilds every item of whichever menu exists, and is called from the
        /// Popup/Opening handlers on each open. The order is fixed: About, optional Upgrade,
        /// optional Activate trial and an optional disabled days-remaining line. Any licensed state
        /// then adds Preferences, Battery profile, a separator and one item per power scheme, and
        /// the menu ends with an optional separator plus Enable logging. Because everything is
        /// recreated, license type, active scheme and logging flag are read fresh at each open.
        /// </summary>
        public static void UpdateContextMenu()
        {
            if (OSHelper.IsVistaOrGreater)
            {
                if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
                {
                    contextMenu.RightToLeft = RightToLeft.Yes;
                }
                else
                {
                    contextMenu.RightToLeft = RightToLeft.No;
                }

                if (contextMenu == null)
                {
                    throw new NullReferenceException(".NET Framework Bug!");
                }

                // Clearing before adding keeps items from piling up across opens; the old items
                // and their handlers are dropped from the menu.
                contextMenu.MenuItems.Clear();

                MenuItem aboutMenuItem = new MenuItem(Translate.BatteryBar_ContextMenu_About);
                aboutMenuItem.Click += new EventHandler(AboutMenuItem_Click);
                contextMenu.MenuItems.Add(aboutMenuItem);

                // Every type other than Registered, including Trial and None, sees the upgrade
                // entry.
                if (LicenseManager.Instance.LicenseType != LicenseType.Registered)
                {
                    MenuItem upgradeMenuItem = new MenuItem(Translate.BatteryBar_ContextMenu_UpgradeToPro);
                    upgradeMenuItem.Click += new EventHandler(UpgradeMenuItem_Click);
                    contextMenu.MenuItems.Add(upgradeMenuItem);
                }

                // The trial offer depends only on whether a license string is stored, not on
                // LicenseType, so it can appear next to Upgrade.
                if (string.IsNullOrEmpty(Setting.License))
                {
                    MenuItem activateTrialMenuItem = new MenuItem(Translate.BatteryBar_ContextMenu_ActivateTrial);
                    activateTrialMenuItem.Click += new EventHandler(ActivateTrialMenuItem_Click);
                    contextMenu.MenuItems.Add(activateTrialMenuItem);
                }

                // The countdown line appears only for a Trial whose DaysRemaining has a value of
                // zero or more. For example, 5 is rendered through the localized format as a
                // disabled, non-clickable item, while null or -1 adds nothing.
                if (LicenseManager.Instance.LicenseType == LicenseType.Trial)
                {
                    LicenseData licenseData = LicenseManager.Instance.LicenseData;
                    int? daysRemaining = licenseData.DaysRemaining;

                    if (daysRemaining.HasValue)
                    {
                        licenseData = LicenseManager.Instance.LicenseData;
                        daysRemaining = licenseData.DaysRemaining;

                        if (daysRemaining.Value >= 0)
                        {
                            licenseData = LicenseManager.Instance.LicenseData;
                            daysRemaining = licenseData.DaysRemaining;

                            MenuItem daysRemainingMenuItem = new MenuItem(string.Format(Translate.BatteryBar_ContextMenu_TrialDaysRemaining, daysRemaining.Value));
                            daysRemainingMenuItem.Enabled = false;
                            contextMenu.MenuItems.Add(daysRemainingMenuItem);
                        }
                    }
                }

                // With LicenseType.None the menu stops at About, Upgrade and Activate trial, plus
                // the optional logging items, leaving out preferences and power-plan switching.
                if (LicenseManager.Instance.LicenseType != LicenseType.None)
                {
                    MenuItem preferencesMenuItem = new MenuItem(Translate.BatteryBar_ContextMenu_Preferences);
                    preferencesMenuItem.Click += new EventHandler(PreferencesMenuItem_Click);
                    contextMenu.MenuItems.Add(preferencesMenuItem);

                    MenuItem profileMenuItem = new MenuItem(Translate.BatteryBar_ContextMenu_BatteryProfile);
                    profileMenuItem.Click += new EventHandler(ProfileMenuItem_Click);
                    contextMenu.MenuItems.Add(profileMenuItem);

                    // A caption of a single hyphen makes a classic MenuItem render as a separator.
                    contextMenu.MenuItems.Add(new MenuItem("-"));

                    // Starts from a default ItemIdentity rather than null. If GetActiveScheme
                    // throws InvalidOperationException, the loop compares each scheme against that
                    // default through Equals.
                    ItemIdentity currentPowerScheme = new ItemIdentity();
                    try
                    {
                        currentPowerScheme = PowerSchemeNative.GetActiveScheme();
                    }
                    catch (InvalidOperationException ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Warning, ex, "Failed to retrieve current power scheme; Keeping default value.");
                    }

                    foreach (ItemIdentity powerScheme in PowerSchemeNative.EnumerateSchemes())
                    {
                        MenuItem powerSchemeMenuItem = new MenuItem(powerScheme.Name);
                        // RadioCheck draws the check as a dot, marking the active plan within the
                        // list.
                        powerSchemeMenuItem.RadioCheck = true;
                        // The Tag carries the scheme identity back to PowerSchemeMenuItem_Click.
                        powerSchemeMenuItem.Tag = powerScheme;

                        if (currentPowerScheme != null)
                        {
                            // Matching here uses ItemIdentity.Equals, whereas the strip branch
                            // compares Index values.
                            powerSchemeMenuItem.Checked = powerScheme.Equals(currentPowerScheme);
                        }
                        else
                        {
                            powerSchemeMenuItem.Checked = false;
                        }

                        powerSchemeMenuItem.Click += new EventHandler(PowerSchemeMenuItem_Click);
                        contextMenu.MenuItems.Add(powerSchemeMenuItem);
                    }
                }

                // The logging toggle appears when logging is already on, or when Shift, Ctrl or
                // Alt is held as the menu opens, since ModifierKeys is read at rebuild time.
                if (Setting.EnableDebugLogging || ((Control.ModifierKeys & (Keys.Shift | Keys.Control | Keys.Alt)) != 0))
                {
                    contextMenu.MenuItems.Add(new MenuItem("-"));

                    MenuItem enableLoggingMenuItem = new MenuItem(Translate.BatteryBar_ContextMenu_EnableLogging);
                    enableLoggingMenuItem.Click += new EventHandler(EnableLoggingMenuItem_Click);
                    enableLoggingMenuItem.Checked = Setting.EnableDebugLogging;
                    contextMenu.MenuItems.Add(enableLoggingMenuItem);
                }
            }
            else
            {
                // Same steps as the classic branch, applied to ContextMenuStrip and kept in the
                // same item order.
                if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
                {
                    contextMenuStrip.RightToLeft = RightToLeft.Yes;
                }
                else
                {
                    contextMenuStrip.RightToLeft = RightToLeft.No;
                }

                if (contextMenuStrip == null)
                {
                    throw new NullReferenceException(".NET Framework Bug!");
                }

                contextMenuStrip.Items.Clear();

                ToolStripMenuItem aboutMenuItem = new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_About);
                aboutMenuItem.Click += new EventHandler(AboutMenuItem_Click);
                contextMenuStrip.Items.Add(aboutMenuItem);

                if (LicenseManager.Instance.LicenseType != LicenseType.Registered)
                {
                    ToolStripMenuItem upgradeMenuItem = new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_UpgradeToPro);
                    upgradeMenuItem.Click += new EventHandler(UpgradeMenuItem_Click);
                    contextMenuStrip.Items.Add(upgradeMenuItem);
                }

                if (string.IsNullOrEmpty(Setting.License))
                {
                    ToolStripMenuItem activateTrialMenuItem = new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_ActivateTrial);
                    activateTrialMenuItem.Click += new EventHandler(ActivateTrialMenuItem_Click);
                    contextMenuStrip.Items.Add(activateTrialMenuItem);
                }

                if (LicenseManager.Instance.LicenseType == LicenseType.Trial)
                {
                    LicenseData licenseData = LicenseManager.Instance.LicenseData;
                    int? daysRemaining = licenseData.DaysRemaining;

                    if (daysRemaining.HasValue)
                    {
                        licenseData = LicenseManager.Instance.LicenseData;
                        daysRemaining = licenseData.DaysRemaining;

                        if (daysRemaining.Value >= 0)
                        {
                            licenseData = LicenseManager.Instance.LicenseData;
                            daysRemaining = licenseData.DaysRemaining;

                            ToolStripMenuItem daysRemainingMenuItem = new ToolStripMenuItem(string.Format(Translate.BatteryBar_ContextMenu_TrialDaysRemaining, daysRemaining.Value));
                            daysRemainingMenuItem.Enabled = false;
                            contextMenuStrip.Items.Add(daysRemainingMenuItem);
                        }
                    }
                }

                if (LicenseManager.Instance.LicenseType != LicenseType.None)
                {
                    ToolStripMenuItem preferencesMenuItem = new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_Preferences);
                    preferencesMenuItem.Click += new EventHandler(PreferencesMenuItem_Click);
                    contextMenuStrip.Items.Add(preferencesMenuItem);

                    ToolStripMenuItem profileMenuItem = new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_BatteryProfile);
                    profileMenuItem.Click += new EventHandler(ProfileMenuItem_Click);
                    contextMenuStrip.Items.Add(profileMenuItem);

                    contextMenuStrip.Items.Add(new ToolStripSeparator());

                    // Starts at null here, so a failed GetActiveScheme leaves every plan unchecked
                    // through the else branch below.
                    ItemIdentity currentPowerScheme = null;
                    try
                    {
                        currentPowerScheme = PowerSchemeNative.GetActiveScheme();
                    }
                    catch (InvalidOperationException ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Warning, ex, "Failed to retrieve current power scheme; Keeping default value.");
                    }

                    foreach (ItemIdentity powerScheme in PowerSchemeNative.EnumerateSchemes())
                    {
                        ToolStripMenuItem powerSchemeMenuItem = new ToolStripMenuItem(powerScheme.Name);
                        // No Click handler is attached: ContextMenuStrip_ItemClicked reads this
                        // Tag to find the plan. The other strip items carry no Tag and are ignored
                        // there.
                        powerSchemeMenuItem.Tag = powerScheme;

                        if (currentPowerScheme != null)
                        {
                            // Matching is by Index; for example, a scheme with Index 2 is checked
                            // only when the active scheme also has Index 2.
                            powerSchemeMenuItem.Checked = powerScheme.Index == currentPowerScheme.Index;
                        }
                        else
                        {
                            powerSchemeMenuItem.Checked = false;
                        }

                        contextMenuStrip.Items.Add(powerSchemeMenuItem);
                    }
                }

                if (Setting.EnableDebugLogging || ((Control.ModifierKeys & (Keys.Shift | Keys.Control | Keys.Alt)) != 0))
                {
                    contextMenuStrip.Items.Add(new ToolStripSeparator());

                    ToolStripMenuItem enableLoggingMenuItem = new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_EnableLogging);
                    enableLoggingMenuItem.Click += new EventHandler(EnableLoggingMenuItem_Click);
                    enableLoggingMenuItem.Checked = Setting.EnableDebugLogging;
                    contextMenuStrip.Items.Add(enableLoggingMenuItem);
                }
            }
        }

        /// <summary>
        /// Returns null when the static constructor chose the strip variant.
        /// </summary>
        public static ContextMenu GetContextMenu()
        {
            return contextMenu;
        }

        /// <summary>
        /// Returns null on the classic-menu path.
        /// </summary>
        public static ContextMenuStrip GetContextMenuStrip()
        {
            return contextMenuStrip;
        }

        #endregion Public Methods

        #region Private Methods

        #region Private Variables

        /// <summary>
        /// Represents the traditional context menu
        /// </summary>
        private static ContextMenu contextMenu;

        /// <summary>
        /// Represents the context menu strip
        /// </summary>
        private static ContextMenuStrip contextMenuStrip;

        /// <summary>
        /// Single-instance form reference: each such form is reused while live and recreated once
        /// it is null or disposed.
        /// </summary>
        private static SettingsForm preferencesForm;

        private static AboutForm aboutForm;

        private static UpgradeForm upgradeForm;

        private static BatteryProfileDetailsForm profileForm;

        private static IntPtr parentWindowHandle;

        #endregion Private Variables

        [DllImport("user32.dll")]
        private static extern short GetKeyState(Int32 nVirtualKey);

        /// <summary>
        /// Rebuilds right before display, so the items reflect the current state.
        /// </summary>
        private static void ContextMenu_Popup(object sender, EventArgs e)
        {
            UpdateContextMenu();
        }

        /// <summary>
        /// Leaves e.Cancel untouched, so opening proceeds after the rebuild.
        /// </summary>
        private static void ContextMenuStrip_Popup(object sender, CancelEventArgs e)
        {
            UpdateContextMenu();
        }

        /// <summary>
        /// Flushes pending log output before flipping the setting, so entries buffered while
        /// logging was on are written out; the new value is saved at once. Turning logging off
        /// creates a FeedbackForm of type Major and shows it owned by Setting.BatteryBar, falling
        /// back to an unowned Show when ownership throws Win32Exception.
        /// </summary>
        private static void EnableLoggingMenuItem_Click(object sender, EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            DebugLog.Flush(writeHeader: false);
            Setting.EnableDebugLogging = !Setting.EnableDebugLogging;
            Setting.Save();

            if (!Setting.EnableDebugLogging)
            {
                FeedbackForm form = new FeedbackForm();

                if (Setting.BatteryBar != null)
                {
                    try
                    {
                        form.Show(Setting.BatteryBar, FeedbackForm.FeedbackTypes.Major);
                    }
                    catch (Win32Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Error, ex, null);
                        form.Show();
                    }
                }
            }
        }
        /// <summary>
        /// A live form is brought forward with Activate, and a null or disposed one is replaced.
        /// Showing with Setting.BatteryBar as owner can throw Win32Exception, in which case the
        /// error is logged and the form is shown without owner.
        /// </summary>
        private static void AboutMenuItem_Click(object sender, EventArgs e)
        {
            if (aboutForm == null || aboutForm.IsDisposed)
            {
                aboutForm = new AboutForm();

                // The close handler disposes the form but leaves aboutForm set. The IsDisposed
                // check above is what leads to a new form on the next click.
                aboutForm.FormClosed += AboutForm_FormClosed;

                if (Setting.BatteryBar != null)
                {
                    try
                    {
                        aboutForm.Show(Setting.BatteryBar);
                    }
                    catch (Win32Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Error, ex, null);
                        aboutForm.Show();
                    }
                }
                else
                {
                    aboutForm.Show();
                }
            }
            else
            {
                aboutForm.Activate();
            }
        }

        /// <summary>
        /// Follows the same single-instance and owner-fallback pattern as the About form, and
        /// reuses AboutForm_FormClosed to dispose on close.
        /// </summary>
        private static void UpgradeMenuItem_Click(object sender, EventArgs e)
        {
            if (upgradeForm == null || upgradeForm.IsDisposed)
            {
                upgradeForm = new UpgradeForm();

                upgradeForm.FormClosed += AboutForm_FormClosed;

                if (Setting.BatteryBar != null)
                {
                    try
                    {
                        upgradeForm.Show(Setting.BatteryBar);
                    }
                    catch (Win32Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Error, ex, null);
                        upgradeForm.Show();
                    }
                }
                else
                {
                    upgradeForm.Show();
                }
            }
            else
            {
                upgradeForm.Activate();
            }
        }

        /// <summary>
        /// Unlike the other forms, preferences has its own close handler, which also raises
        /// PreferencesFormClosed and clears the field. Its ThemeChanged event is passed on to this
        /// class's listeners.
        /// </summary>
        private static void PreferencesMenuItem_Click(object sender, EventArgs e)
        {
            if (preferencesForm == null || preferencesForm.IsDisposed)
            {
                preferencesForm = new SettingsForm();

                preferencesForm.FormClosed += SettingsForm_FormClosed;
                preferencesForm.ThemeChanged += SettingsForm_ThemeChanged;

                if (Setting.BatteryBar != null)
                {
                    try
                    {
                        preferencesForm.Show(Setting.BatteryBar);
                    }
                    catch (Win32Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Error, ex, null);
                        preferencesForm.Show();
                    }
                }
                else
                {
                    preferencesForm.Show();
                }
            }
            else
            {
                preferencesForm.Activate();
            }
        }

        /// <summary>
        /// Passes the event on unchanged; the no-op subscriber from the static constructor keeps
        /// this call from failing when nobody listens.
        /// </summary>
        private static void SettingsForm_ThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            ThemeChanged(sender, e);
        }

        /// <summary>
        /// Opens the battery profile details form with the same single-instance and owner-fallback
        /// pattern; disposal on close goes through AboutForm_FormClosed.
        /// </summary>
        private static void ProfileMenuItem_Click(object sender, EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            if (profileForm == null || profileForm.IsDisposed)
            {
                profileForm = new BatteryProfileDetailsForm();

                profileForm.FormClosed += AboutForm_FormClosed;

                if (Setting.BatteryBar != null)
                {
                    try
                    {
                        profileForm.Show(Setting.BatteryBar);
                    }
                    catch (Win32Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Error, ex, null);
                        profileForm.Show();
                    }
                }
                else
                {
                    profileForm.Show();
                }
            }
            else
            {
                profileForm.Activate();
            }
        }

        /// <summary>
        /// Shared close handler for the About, Upgrade and profile forms. It works on the sender
        /// rather than a field, so one method serves all three, and it unsubscribes itself before
        /// disposing.
        /// </summary>
        private static void AboutForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = (Form)sender;

            form.FormClosed -= AboutForm_FormClosed;

            form.Dispose();
        }

        /// <summary>
        /// The order matters: handlers are detached and PreferencesFormClosed is raised while the
        /// form is still undisposed, so listeners can still read it. Only then is the form disposed
        /// and the field nulled, so the next click builds a new one.
        /// </summary>
        private static void SettingsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            preferencesForm.FormClosed -= SettingsForm_FormClosed;
            preferencesForm.ThemeChanged -= SettingsForm_ThemeChanged;

            PreferencesFormClosed(sender, e);

            preferencesForm.Dispose();
            preferencesForm = null;
        }

        /// <summary>
        /// Hands off to TrialActivator. Since items are recreated on each open, the menu shows the
        /// outcome the next time it opens.
        /// </summary>
        private static void ActivateTrialMenuItem_Click(object sender, EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            TrialActivator.StartTrialActivation();
        }

        /// <summary>
        /// Classic-menu handler: the sender's Tag holds the ItemIdentity set in UpdateContextMenu.
        /// When battery profiles are kept per power scheme, BatteryManager runs SaveData and then
        /// LoadData after ActivateScheme. Any failure, including a failed cast, is logged as
        /// Critical and reported in a localized error box.
        /// </summary>
        private static void PowerSchemeMenuItem_Click(object sender, EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            try
            {
                MenuItem menuItem = (MenuItem)sender;
                if (menuItem.Tag != null)
                {
                    PowerSchemeNative.ActivateScheme((ItemIdentity)menuItem.Tag);

                    if (Setting.UseSeparateBatteryProfilesPerPowerScheme)
                    {
                        BatteryManager.Instance.SaveData();
                        BatteryManager.Instance.LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Critical, ex, null);

                MessageBox.Show(Translate.BatteryBar_ContextMenu_ChangePowerSchemeError, Translate.MessageBox_Error, MessageBoxType.Error);
            }
        }

        /// <summary>
        /// Builds ThemeChangedEventArgs from the Tag of either menu item type, expecting a
        /// ThemeInfo. A failed cast is logged, and any other sender type also leaves ThemeInfo
        /// null. ThemeChanged is raised in every case, so listeners can receive a null ThemeInfo.
        /// </summary>
        private static void ThemeMenuItem_Click(object sender, EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            ThemeChangedEventArgs args = new ThemeChangedEventArgs(null);

            try
            {
                if (sender is MenuItem)
                {
                    args.ThemeInfo = (ThemeInfo)((MenuItem)sender).Tag;
                }
                else if (sender is ToolStripMenuItem)
                {
                    args.ThemeInfo = (ThemeInfo)((ToolStripMenuItem)sender).Tag;
                }
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Critical, ex, null);
                args.ThemeInfo = null;
            }

            ThemeChanged(sender, args);
        }

        /// <summary>
        /// Strip counterpart of PowerSchemeMenuItem_Click. With separate battery profiles per plan,
        /// the current data is saved before the new plan's profile is loaded; failures are logged
        /// without showing a message box.
        /// </summary>
        private static void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            try
            {
                ToolStripItem menuItem = e.ClickedItem;
                // Items without a Tag, such as About or Preferences, pass through here untouched,
                // because their own Click handlers do the work.
                if (menuItem.Tag != null)
                {
                    PowerSchemeNative.ActivateScheme((ItemIdentity)menuItem.Tag);

                    if (Setting.UseSeparateBatteryProfilesPerPowerScheme)
                    {
                        BatteryManager.Instance.SaveData();
                        BatteryManager.Instance.LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Critical, ex, null);
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Holds the empty handlers installed as initial event subscribers in the static
        /// constructor; the single static Instance supplies the delegate target.
        /// </summary>
        private sealed class NoOpHandlers
        {
            public static readonly NoOpHandlers Instance = new NoOpHandlers();

            internal void IgnoreFormClosed(object sender, FormClosedEventArgs e)
            {
            }

            internal void IgnoreThemeChanged(object sender, ThemeChangedEventArgs e)
            {
            }
        }
    }
}
