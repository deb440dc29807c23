/*
 * Shows battery information on a themed button inside a taskbar band, and a hover popup with more
 * detail. The constructor calls ShowDW(true), and the first PrepareToOpen does the one-time setup:
 * it takes a named mutex, creates the controls and popup, hooks global and licence events, and
 * loads settings. Every later open reattaches the battery and timer handlers and refreshes the
 * display. Battery status events are marshalled to the UI thread and go through UpdateBatteryBar,
 * which sets the theme colour, the button text and the popup content. ShowDW(false) and Dispose go
 * through PrepareToClose, which detaches handlers and saves data. WndProc pins the band's width to
 * the MinSize that ResizeToFit computes.
 */
#region Imports

using System;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;

using BatteryBar.COM;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Win32;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Properties;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Update;
using BatteryBar.Utilities.Controls.Themes;

using MessageBox = BatteryBar.Utilities.Controls.MessageBox;
using LicenseManager = BatteryBar.Utilities.Licensing.LicenseManager;

#endregion

namespace BatteryBar
{
    /// <summary>
    /// ComVisible and the fixed Guid expose the class to COM, and the BandObject attribute supplies
    /// the band's name, its style flags (taskbar toolbar, horizontal) and its help text.
    /// </summary>
    [ComVisible(true),
    BandObject("BatteryBar", BandObjectStyle.TaskbarToolBar | BandObjectStyle.Horizontal,
      HelpText = "Displays the life remaining on your battery"),
    Guid("10149daf-506b-4488-8376-df24f0185196")]
    public class BatteryBar : BandObject
    {
        #region Public Members

        /// <summary>
        /// Method:  BatteryBar
        /// Arguments:  None
        /// Description:  BatteryBar constructor.  Initializes battery status bar.
        /// </summary>
        public BatteryBar()
        {
            DebugLog.LogMethod();
            Application.EnableVisualStyles();
            // Saved is subscribed before ShowDW runs, so BatteryBar_Saved is already attached when
            // the band opens.
            this.Saved += new System.EventHandler(this.BatteryBar_Saved);

            // The band opens itself during construction, so the whole first-time load in
            // PrepareToOpen runs inside the constructor.
            this.ShowDW(true);
        }

        /// <summary>
        /// Updates the battery status icon and popup ProgressBar
        /// </summary>
        /// <param name="status"></param>
        private void UpdateBatteryBar(BatteryUpdateStatus status)
        {
            // Dispose sets this flag and nulls themedButton, so a status update that arrives
            // afterwards returns here before touching the button.
            if (this._isDisposed)
            {
                return;
            }

            // A failure in any of the three steps replaces the button text with the localized
            // error message instead of propagating, and Refresh below still runs.
            try
            {
                // Text direction follows the active translation, so switching to a right-to-left
                // language flips the band on the next update.
                this.RightToLeft = Translate.GetCurrentTranslation().TextInfo.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
                this.UpdateBatteryBarColor(status);
                UpdateBatteryBarText(status);
                UpdateTooltipText(status);
            }
            catch(Exception ex)
            {
                themedButton.Text = Translate.MessageBox_Error;
                DebugLog.LogException(DebugLog.LogLevel.Error, ex);
            }

            this.Refresh();
        }

        private void UpdateBatteryBarText(BatteryUpdateStatus Status)
        {
            // The percent is pushed to the button even when the text ends up blank, so the
            // button's own fill still tracks the level.
            themedButton.Percent = Status.Percent;

            // An empty display list means no text at all, and _textDisplayState is not used.
            if (Setting.ToolbarTextDisplay.Count == 0)
            {
                themedButton.Text = String.Empty;
                return;
            }

            // The list can shrink after preferences change. For example, with two entries and a
            // state of 3, the index falls back to 0 before it is used below.
            if (this._textDisplayState >= Setting.ToolbarTextDisplay.Count)
            {
                this._textDisplayState = 0;
            }

            switch (Setting.ToolbarTextDisplay[_textDisplayState])
            {
                case ToolbarTextDisplayState.TimeRemaining:

                    // On AC power, the percent is shown instead of time when the user setting asks
                    // for it.
                    if ((Setting.ShowPercentRemainingWhenCharged && Status.SimplePowerState == BatteryStatusPowerState.Online))
                    {
                        themedButton.Text = Status.Percent.ToString();
                    }
                    else if (Status.SimplePowerState == BatteryStatusPowerState.Discharging)
                    {
                        // A negative SecondsRemaining is treated as unknown, and the percent is
                        // shown in its place.
                        int remaining = Status.SecondsRemaining;

                        themedButton.Text = remaining < 0 ? Status.Percent.ToString() : TimeToString.SecondsToString(remaining);
                    }
                    else if (Status.Capacity == 0 && Status.SimplePowerState == BatteryStatusPowerState.NoBattery)
                    {
                        // The no-battery text is used only when the capacity is zero and the power
                        // state says there is no battery.
                        themedButton.Text = Translate.BatteryBar_NoBattery;
                    }
                    else if (Status.SimplePowerState == BatteryStatusPowerState.Charging)
                    {
                        // While charging, an empty time string falls back to the percent when it
                        // is above zero, or otherwise to the on-AC text.
                        string remainingTime = TimeToString.SecondsToString(Status.SecondsRemaining);

                        if(String.IsNullOrEmpty(remainingTime))
                        {
                            remainingTime = (Status.Percent > 0) ? Status.Percent.ToString() : Translate.BatteryBar_OnAC;
                        }

                        themedButton.Text = remainingTime;
                    }
                    else
                    {
                        // Covers every other power state, including no battery with a non-zero
                        // capacity.
                        if (Setting.ShowPercentRemainingWhenCharged && Status.Percent > 0) 
                            themedButton.Text = Status.Percent.ToString();
                        else
                            themedButton.Text = Translate.BatteryBar_OnAC;
                    }

                    break;



                case ToolbarTextDisplayState.PercentRemaining:
                    themedButton.Text = Status.Percent.ToString();
                    break;

                case ToolbarTextDisplayState.DischargeRate:
                    // Rate is divided by 1000, rounded to DigitsInPercent decimals and made
                    // positive. For example, Rate -12345 with one digit becomes -12.345, then
                    // -12.3, then "12.3W".
                    themedButton.Text = String.Format("{0:N" + Setting.DigitsInPercent + "}W", Math.Abs(Math.Round((float)Status.Rate / 1000, Setting.DigitsInPercent)));
                    break;

                case ToolbarTextDisplayState.CapacityRemaining:
                    // The same scaling applies to capacity. For example, 45000 with one digit is
                    // formatted as "45.0Wh".
                    themedButton.Text = String.Format("{0:N" + Setting.DigitsInPercent + "}Wh", Math.Abs(Math.Round((float)Status.Capacity / 1000, Setting.DigitsInPercent)));
                    break;
              
                default:
                    themedButton.Text = String.Empty;
                    break;
            }
        }
        
        private void UpdateBatteryBarColor(BatteryUpdateStatus status)
        {
            // Only Online, Charging and Discharging get their own themes; any other state uses the
            // default theme.
            switch (status.SimplePowerState)
            {
                case BatteryStatusPowerState.Online:
                    themedButton.ThemeState = ThemeState.Default;
                    break;
                case BatteryStatusPowerState.Charging:
                    themedButton.ThemeState = ThemeState.Charging;
                    break;
                case BatteryStatusPowerState.Discharging:
                    // Critical is tested before low, so a level that meets both thresholds shows
                    // the critical theme.
                    if (BatteryWarning.IsCriticalBattery(this._battery.Status))
                    {
                        themedButton.ThemeState = ThemeState.CriticalBattery;
                    }
                    else if (BatteryWarning.IsLowBattery(this._battery.Status))
                    {
                        themedButton.ThemeState = ThemeState.LowBattery;
                    }
                    else
                    {
                        themedButton.ThemeState = ThemeState.Discharging;
                    }

                    break;
                default:
                    themedButton.ThemeState = ThemeState.Default;
                    break;
            }
        }
        private void UpdateTooltipText(BatteryUpdateStatus status)
        {
            // The popup content is always refreshed. When the popup is already open, Show is
            // called again so it is redisplayed with the new status.
            this._popupDualStatus.CombinedBatteryUpdateStatus = status;

            if (this._popup.Visible)
            {
                this._popup.Show(this);
            }
        }

        private void SetTooltipTitle()
        {
            try
            {
                // The title takes the major and minor version of this assembly and the build
                // number of the Utilities assembly. For example, 3.2 with utility build 45 passes
                // "3", "2" and "45" to the format.
                System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
                System.Version utilVersion = Assembly.GetAssembly(typeof(Setting)).GetName().Version;

                this._popupDualStatus.Title = String.Format(Translate.PopupStatus_Title, version.Major.ToString(), version.Minor.ToString(), utilVersion.Build.ToString());
            }
            catch
            {
                // If the popup display has not been created yet, the assignment in the try throws
                // and this null check skips the fallback title.
                if (this._popupDualStatus != null)
                {
                    this._popupDualStatus.Title = "BatteryBar";
                }
            }

        }

        /// <summary>
        /// Load user settings from disk
        /// </summary>
        private void LoadSettings()
        {
            // Settings must be loaded before Setting.Font and the current theme are read below.
            Setting.Load();

            if(this.themedButton != null)
            {
                this.themedButton.Font = Setting.Font;

                try
                {
                    // A theme that fails to load is logged and reported, but the rest of the load
                    // still continues to resize and set the title.
                    this.themedButton.ThemeFilename = ThemeManager.CurrentTheme.ThemeFilename;
                }
                catch (Exception ex)
                {
                    DebugLog.Log(DebugLog.LogLevel.Error, "There was an error loading the theme: " + ThemeManager.CurrentTheme.ThemeFilename);
                    DebugLog.LogException(DebugLog.LogLevel.Error, ex);

                    Notification.Show(Translate.Themes_ErrorLoadingTheme, ex.Message, Resources.error);
                }
            }

            // The measurements depend on the font that was just applied, so resizing must follow
            // it.
            this.ResizeToFit();
            this.SetTooltipTitle();
        }

        /// <summary>
        /// Method to resize the control to best fit the text.
        /// </summary>
        private void ResizeToFit()
        {
            // Only logs and returns when the button does not exist yet, because every measurement
            // below needs its font.
            if(themedButton == null)
            {
                DebugLog.LogMethod();
                DebugLog.LogException(DebugLog.LogLevel.Error, new ArgumentNullException("themedButton"), "ResizeToFit called before themedButton was created.");
                return;
            }

            // Find the size of the largest possible percentage value, i.e. 100%.
            Size multiSize = TextRenderer.MeasureText(new Percent(100).ToString(), themedButton.Font);

            // The width and height start from the text for 100 percent and only grow as each
            // enabled display kind is measured.
            int width = multiSize.Width, height = multiSize.Height;

            if(Setting.ToolbarTextDisplay.Count > 0)
            {
                // Find the size of the "OnAC" message so that we can make the control wide enough to display that too.
                if (!Setting.ShowPercentRemainingWhenCharged)
                {
                    // The on-AC message is measured only when it can replace the percent, which is
                    // when ShowPercentRemainingWhenCharged is off.
                    multiSize = TextRenderer.MeasureText(Translate.BatteryBar_OnAC, themedButton.Font);

                    width = Math.Max(width, multiSize.Width);
                    height = Math.Max(height, multiSize.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.PercentRemaining) || Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.DischargeRate))
                {
                    // Eights are used as sample digits with the most decimal places a percent can
                    // carry, and two pixels are added below for spare room.
                    Percent tempPercent = new Percent(88.8888);

                    // Falls back to the settings font if the button has none.
                    multiSize = TextRenderer.MeasureText(tempPercent.ToString(), themedButton.Font ?? Setting.Font);

                    // Add a little extra width so that we can fit in the extra digit.
                    width = Math.Max(width, multiSize.Width + 2);
                    height = Math.Max(height, multiSize.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.CapacityRemaining))
                {
                    // For example, with DigitsInPercent 2 this measures "88.88Wh".
                    string sizeText = "88." + (new String('8', Setting.DigitsInPercent)) + "Wh";

                    multiSize = TextRenderer.MeasureText(sizeText, themedButton.Font);

                    width = Math.Max(width, multiSize.Width);
                    height = Math.Max(height, multiSize.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.TimeRemaining))
                {
                    // Ten hours (36000 seconds) is measured as a long time string.
                    multiSize = TextRenderer.MeasureText(TimeToString.SecondsToString(3600 * 10), themedButton.Font);

                    width = Math.Max(width, multiSize.Width);
                    height = Math.Max(height, multiSize.Height);
                }
            }

            // The button's padding and margin are added to the text width, so the text is not
            // clipped.
            width += themedButton.Padding.Horizontal + themedButton.Margin.Horizontal;


            // The height of this control is fixed by windows, so we use it as the minimum width we want the control to be in the toolbar.
            MinSize = new Size(width, height);

            // A MaxSize height of -1 leaves the height uncapped, because WndProc applies the
            // maximum only when it is positive.
            MaxSize = new Size(width,-1);

            // The width is set directly as well, so the band resizes now rather than on the next
            // position change.
            this.Width = width;

            DebugLog.Log(DebugLog.LogLevel.Info, "New Size: " + this.MinSize.ToString());
        }

        /// <summary>
        /// Reloads all the settings
        /// </summary>
        private void ReloadSettings()
        {
            // Settings are loaded and the band resized before the translation is switched, and the
            // battery data is reloaded last.
            DebugLog.LogMethod();
            LoadSettings();
            Translate.LoadTranslations();
            Translate.SetActiveTranslation(Setting.Translation);

            if (this._battery != null)
            {
                this._battery.LoadData();
            }
        }
        #endregion

        #region Private Members

        

        // Setup the event handlers again after the toolbar has been shown again.  When the toolbar is shown, Windows
        // re-initializes it.  This means that an even message happens after we have set PrepareToClose.  If we 
        // PrepareToClose twice, we get an unbalanced event handlers.  This value stores the state of event handlers so
        // it's safe to attach them again.
        private bool _eventHandlersAttached;

        /// <summary>
        /// This is static, so it is shared by every instance and starts at type load. The first
        /// throttled save therefore comes more than ten seconds after that.
        /// </summary>
        private static DateTime lastSavedCalled = DateTime.UtcNow;

        /// <summary>
        /// This is the Win32 message sent before a window's size or position changes; WndProc
        /// handles it itself.
        /// </summary>
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        #endregion

        // Fields
        private BatteryManager _battery;
        /// <summary>
        /// Holds an index into Setting.ToolbarTextDisplay. It is wrapped on click and tick, and
        /// clamped in UpdateBatteryBarText and after preferences close.
        /// </summary>
        private int _textDisplayState = 0;

        /// <summary>
        /// This is created once in PrepareToOpen and hosts _popupDualStatus. It is closed on mouse
        /// leave, on menu opening and on close.
        /// </summary>
        private Popup _popup;
        private BatteryStatusDisplay _popupDualStatus;

        /// <summary>
        /// Subscribed once to battery status updates for its text, and asked to check the level on
        /// every status event the band handles.
        /// </summary>
        private BatteryWarning _batteryWarning;

        #region Event Handling Members
        
        /// <summary>
        /// This handler is also attached to MouseDoubleClick, so the second click of a fast pair
        /// advances the display too.
        /// </summary>
        private void themedButton_MouseClick(object sender, MouseEventArgs e)
        {

            // Location is in button coordinates. OnSizeChanged keeps the button at 0,0 with the
            // band's size, so the point can be tested against the band's client area.
            if (e.Button == MouseButtons.Left && this.ClientRectangle.Contains(e.Location))
            {
                // Restarting the timer gives a manual switch the full interval before automatic
                // alternation moves on.
                DisplayTimer.Stop();
                DisplayTimer.Start();

                // Wraps the index. With three entries, 0 becomes 1, 1 becomes 2 and 2 becomes 0.
                // With no entries, Count - 1 is -1, so the index stays at 0.
                this._textDisplayState = (this._textDisplayState >= Setting.ToolbarTextDisplay.Count - 1) ? 0 : this._textDisplayState + 1;

                UpdateBatteryBar(_battery.Status);
            }
        }

        private void themedButton_MouseLeave(object sender, EventArgs e)
        {
            // Because AutoClose is off, the popup closes only from code such as this.
            this._popup.Close();
        }

        private void themedButton_MouseHover(object sender, EventArgs e)
        {
            // When the tooltip setting is off, hovering does nothing.
            if(Setting.ShowTooltip == true)
            {
                if (this.InvokeRequired)
                {
                    // Re-enters this handler on the UI thread, and the original call returns.
                    this.Invoke(new EventHandler(this.themedButton_MouseHover), sender, e);
                    return;
                }

                // The display computes its size first, and the popup window is then sized to match
                // before it is shown.
                this._popupDualStatus.AdjustSize();

                this._popup.Size = this._popupDualStatus.Size;

                this._popup.Show(this);
            }
        }

        private void _battery_StatusUpdated(object sender, BatteryStatusEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Marshalling is skipped after disposal, so a late event from the battery
                // manager's thread does not invoke on a disposed control.
                if(!this._isDisposed)
                {
                    this.Invoke(new EventHandler<BatteryStatusEventArgs>(this._battery_StatusUpdated), sender, e);
                }

                return;
            }

            // The display is updated before the warning checks the level, with the same status
            // object.
            this.UpdateBatteryBar(e.Status);
            this._batteryWarning.CheckBatteryLevel(e.Status);
        }

        /// <summary>
        /// Overridden with an empty body, so composition changes have no effect on this band.
        /// </summary>
        public override void SetCompositionState(bool fCompositionEnabled)
        {
        }
        
        // Method to show or hide the visible form.
        public override void ShowDW(bool fShow)
        {
            DebugLog.LogMethod();

            // Showing runs the first-time load or the reattach path; hiding detaches handlers and
            // saves, and Visible is set only after either one.
            if (fShow)
            {
                DebugLog.Log(DebugLog.LogLevel.Info, "Show");
                PrepareToOpen();
            }
            else
            {
                DebugLog.Log(DebugLog.LogLevel.Info, "Hide");
                PrepareToClose();
            }

            this.Visible = fShow;
        }

        /// <summary>
        /// Recomputed on each open, and it decides whether the context menu gains a close-toolbar
        /// item.
        /// </summary>
        private bool _showCloseToolbar;
        /// <summary>
        /// Set only after a load that completes without error. It gates the one-time setup, the
        /// reattach path and all of PrepareToClose.
        /// </summary>
        private bool _hasLoaded;
        /// <summary>
        /// Holds the single-instance mutex for as long as a loaded band exists. Dispose releases
        /// it.
        /// </summary>
        private Mutex _mutex;

        private void PrepareToOpen()
        {
            DebugLog.LogMethod();
            DebugLog.Log(DebugLog.LogLevel.Info, "Hasloaded [{0}]", this._hasLoaded.ToString());

            if (!this._hasLoaded)
            {
                // Create a new mutex to prevent multiple instances of BatteryBar.
                bool newMutex = true;
                // Ownership is requested with the creation. The mutex is owned only when newMutex
                // comes back true, which is why the release in finally checks it.
                Mutex mutex = new Mutex(true, "BatteryBar", out newMutex);

                try
                {
                    DebugLog.Log(DebugLog.LogLevel.Info, "Created Mutex.  New [{0}]", newMutex.ToString());

                    if (!newMutex)
                    {
                        // When another band already holds the mutex, this instance reports it and
                        // exits the application, and _hasLoaded stays false.
                        MessageBox.Show(Translate.BatteryBar_SingleInstance, Translate.MessageBox_Error, MessageBoxType.Error);
                        
                        Application.Exit();
                    }
                    else
                    {
                        try
                        {
                            // Register what should happen when the application thread has an exception.
                            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(currentDomain_UnhandledException);
                            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

                            // Register events from the license manager component.  This is what converts
                            // raw events (such as we failed to connect to the internet) into user-friendly
                            // events such as show me a message box.
                            LicenseManager.Instance.OnlineLicenseValidationFailed += new EventHandler<LicenseValidationEventArgs>(LicenseManager_OnlineLicenseValidationFailed);
                            LicenseManager.Instance.OfflineLicenseValidationFailed += new EventHandler<ValidationFailedEventArgs>(LicenseManager_OfflineLicenseValidationFailed);
                            
                            // Set a global control reference
                            Setting.BatteryBar = this;

                            // Grab hardware components.
                            if (LicenseManager.Instance.LicenseType != LicenseType.Invalid)
                            {
                                // Hardware information is initialized only for a licence type
                                // other than Invalid.
                                SystemInfoInit.Init();
                            }

                            // Create the BatteryBar GUI.
                            this._battery = BatteryManager.Instance;
                            this.Title = "";

                            // An integral size of 1x1 lets the host resize the band in one-pixel
                            // steps.
                            this.IntegralSize = new Size(1, 1);
                            // This creates themedButton and DisplayTimer, which everything below
                            // depends on.
                            this.InitializeComponent();

                            this._batteryWarning = new BatteryWarning();
                            // The warning's text handler is attached here, outside the reattach
                            // block, so it stays subscribed while the band is hidden.
                            this._battery.StatusUpdated += new EventHandler<BatteryStatusEventArgs>(this._batteryWarning.UpdateText);

                            DebugLog.Log(DebugLog.LogLevel.Info, "Creating Popup control");

                            // The status display is stored in its own field while it is wrapped as
                            // the popup's content.
                            this._popup = new Popup(this._popupDualStatus = new BatteryStatusDisplay());
                            // AutoClose and focus are both turned off, so the popup never takes
                            // focus and closes only from this class.
                            this._popup.AutoClose = false;
                            this._popup.FocusOnOpen = false;
                            this._popup.AnimationDuration = 250;
                            this._popup.ShowingAnimation = PopupAnimations.None;
                            this._popup.HidingAnimation = PopupAnimations.None;

                            DebugLog.Log(DebugLog.LogLevel.Info, "Creating event handlers");

                            // Setup GUI event handlers.
                            this.themedButton.MouseHover += new EventHandler(this.themedButton_MouseHover);
                            this.themedButton.MouseLeave += new EventHandler(this.themedButton_MouseLeave);
                            
                            // Clicks and double clicks share one handler.
                            this.themedButton.MouseClick += new MouseEventHandler(this.themedButton_MouseClick);
                            this.themedButton.MouseDoubleClick += new MouseEventHandler(this.themedButton_MouseClick);
                            
                            // Load all the settings for the first time
                            this.LoadSettings();

                            // The startup choice is applied only when it is still in the list;
                            // otherwise the index stays at 0.
                            if(Setting.ToolbarTextDisplay.Contains(Setting.ToolbarTextDisplayOnStartup))
                            {
                                this._textDisplayState = Setting.ToolbarTextDisplay.IndexOf(Setting.ToolbarTextDisplayOnStartup);
                            }

                            // Just in case the "current thread" when this object was created did not use the main GUI thread, we set the translation
                            // again after the GUI has been initialized.
                            Translate.SetActiveTranslation(Setting.Translation);
                        
                            // We've completed loading this thing.
                            LicenseManager.Instance.ValidateLicense();
                            // Reached only if licence validation returns without throwing.
                            this._hasLoaded = true;
                        }
                        catch (Exception ex)
                        {
                            DebugLog.LogException(DebugLog.LogLevel.Error, ex);

                            // Any error in the setup reports a settings load error and exits the
                            // application, leaving the band unloaded.
                            MessageBox.Show(Translate.Settings_LoadError, Translate.MessageBox_Error);
                          
                            Application.Exit();

                            this._hasLoaded = false;
                        }
                    }
                }
                finally
                {
                    // A loaded band holds the mutex until it is disposed, so a second band finds it.
                    if (this._hasLoaded)
                    {
                        // A loaded band keeps the mutex it owns. Otherwise the mutex is released,
                        // but only when it was owned, and then disposed.
                        this._mutex = mutex;
                    }
                    else if(mutex != null)
                    {
                        if (newMutex)
                        {
                            mutex.ReleaseMutex();
                        }
                        mutex.Dispose();
                    }
                }
            }

            if (this._hasLoaded)
            {
                // The flag stops a second subscription when the band is shown again without an
                // earlier close; PrepareToClose clears it.
                if (!_eventHandlersAttached)
                {
                    this._battery.StatusUpdated += new EventHandler<BatteryStatusEventArgs>(this._battery_StatusUpdated);
                    this.DisplayTimer.Tick += new System.EventHandler(this.DisplayTimer_Tick);
                    this._eventHandlersAttached = true;
                }

                this._battery.TimerEnabled = true;
                this.DisplayTimer.Enabled = true;
                // The close-toolbar item appears only when BarExplorerHook.dll sits next to the
                // assembly that defines API.
                this._showCloseToolbar = File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetAssembly(typeof(API)).Location), "BarExplorerHook.dll"));

                // On the first open this runs LoadSettings a second time, after the load above.
                ReloadSettings();

                this.Invalidate();

                // The display is drawn from the current status at once, without waiting for the
                // next battery event.
                this.UpdateBatteryBar(this._battery.Status);
            }
        }

        /// <summary>
        /// Method:  BatteryBar_Saved
        /// Arguments:  None
        /// Description:  Save all of the battery usage data to disk periodically and on
        /// application exit.
        /// </summary>    
        private void BatteryBar_Saved(object sender, EventArgs e)
        {
            DateTime now = DateTime.UtcNow;
            // The gap is measured against the static time of the last save, in UTC.
            TimeSpan timeSinceLastCall = now.Subtract(lastSavedCalled);
            double seconds = timeSinceLastCall.TotalSeconds;

            DebugLog.Log(DebugLog.LogLevel.Info, "Saved Event Raised at [{0}]. Last event raised [{1}] seconds ago.", DateTime.UtcNow.ToLongTimeString(), seconds.ToString());

            // The Saved event is raised often, so add a timeout before resaving the data.  This has the effect of saving
            // all the usage logs every ten seconds, by itself, and saving everything when we close.
            if (seconds > 10)
            {
                lastSavedCalled = DateTime.UtcNow;
                this._battery.SaveData();
                Setting.Save();
                DebugLog.Flush();
            }
        }

        private void PrepareToClose()
        {
            DebugLog.LogMethod();
            // A band refused as a second instance, or whose settings failed to load, has no
            // warning, battery manager or menu to close, and saves nothing.
            if (!this._hasLoaded)
            {
                // Without this return, the calls below would reach fields that are only set by a
                // completed load.
                return;
            }
            // The warning is closed first, and the popup only if it was created.
            this._batteryWarning.Close();

            if (this._popup != null)
            {
                this._popup.Close();
            }
            
            if (Setting.ToolbarTextDisplay.Count > 0)
            {
                // The entry on show when the band closes becomes the startup choice that
                // PrepareToOpen restores next time.
                Setting.ToolbarTextDisplayOnStartup = Setting.ToolbarTextDisplay[_textDisplayState];
            }
            
            if (this._battery != null)
            {
                this._battery.TimerEnabled = false;
                // Clearing the flag lets PrepareToOpen attach the status and tick handlers again
                // on the next show.
                this._battery.StatusUpdated -= new EventHandler<BatteryStatusEventArgs>(this._battery_StatusUpdated);
                this._eventHandlersAttached = false;
            }

            if(this.DisplayTimer != null)
            {
                this.DisplayTimer.Enabled = false;
                // The tick handler is removed here and reattached on the next show, together with
                // the status handler.
                this.DisplayTimer.Tick -= new System.EventHandler(this.DisplayTimer_Tick);
            }

            // The band collapses to zero size while hidden, and the next ResizeToFit restores its
            // width.
            this.MinSize = new Size(0,0);
            this.MaxSize = new Size(0, 0);
            this.Width = 0;

            // The crash, licence, preferences, theme and menu handlers are attached once, at load,
            // so they stay while the band is hidden and are removed when it is disposed.
            if (this._isDisposed)
            {
                AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(currentDomain_UnhandledException);
                Application.ThreadException -= new ThreadExceptionEventHandler(Application_ThreadException);

                LicenseManager.Instance.OnlineLicenseValidationFailed -= new EventHandler<LicenseValidationEventArgs>(LicenseManager_OnlineLicenseValidationFailed);
                LicenseManager.Instance.OfflineLicenseValidationFailed -= new EventHandler<ValidationFailedEventArgs>(LicenseManager_OfflineLicenseValidationFailed);

                BatteryBarContextMenu.PreferencesFormClosed -= new EventHandler<FormClosedEventArgs>(BatteryBarContextMenu_PreferencesFormClosed);
                BatteryBarContextMenu.ThemeChanged -= new EventHandler<ThemeChangedEventArgs>(BatteryBarContextMenu_ThemeChanged);

                if(OSHelper.IsVistaOrGreater)
                {
                    ContextMenu.Popup -= new EventHandler(ContextMenu_Popup);
                }
                else
                {
                    ContextMenuStrip.Opening -= new CancelEventHandler(ContextMenuStrip_Opening);
                }
            }
            
            // Closing always saves the battery data, the settings and the log, without the
            // ten-second throttle.
            this._battery.SaveData();
            Setting.Save();
            DebugLog.Flush();
        }

        protected override void OnLoad(EventArgs e)
        {
            DebugLog.LogMethod();

            if (Setting.Update_AutoUpdateEnabled)
            {
                // The update check runs during load only when auto-update is enabled.
                AutoUpdateManager.CheckForUpdate();
            }

            this.SetTooltipTitle();

            Rect parentRect;
            // The band takes the height of its parent window, but only when the window rectangle
            // can be read and its height is positive.
            if (API.GetWindowRect(hWndParent, out parentRect))
            {
                if (parentRect.Height > 0)
                {
                    this.Height = parentRect.Height;
                }
            }


            // The menu events are attached here once, and PrepareToClose removes them only on
            // disposal.
            BatteryBarContextMenu.PreferencesFormClosed += new EventHandler<FormClosedEventArgs>(BatteryBarContextMenu_PreferencesFormClosed);
            BatteryBarContextMenu.ThemeChanged += new EventHandler<ThemeChangedEventArgs>(BatteryBarContextMenu_ThemeChanged);
            // The menu is given the window the band sits in.
            BatteryBarContextMenu.ParentWindowHandle = this.hWndParent;

            // Vista and later use a classic ContextMenu; older systems use a ContextMenuStrip.
            // PrepareToClose detaches from whichever one was chosen.
            if(OSHelper.IsVistaOrGreater)
            {
                this.ContextMenu = BatteryBarContextMenu.GetContextMenu();
                this.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);
            }
            else
            {
                ContextMenuStrip = BatteryBarContextMenu.GetContextMenuStrip();
                ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
            }



            // Resizing after the menu is set up uses the settings font loaded in PrepareToOpen.
            this.ResizeToFit();

            base.OnLoad(e);
        }

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // An open hover popup is closed before the menu appears.
            if (this._popup != null && this._popup.Visible)
            {
                this._popup.Close();
            }

            // A separator and a close-toolbar item are appended to the menu being opened whenever
            // the hook DLL was found.
            if (this._showCloseToolbar)
            {
                ((ContextMenu)sender).MenuItems.Add(new MenuItem("-"));
                ((ContextMenu)sender).MenuItems.Add(new MenuItem(Translate.BatteryBar_ContextMenu_CloseToolbar, new EventHandler(this.ContextMenu_CloseToolbar)));
            }
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Does the same as ContextMenu_Popup, for the strip menu used on older systems.
            if (this._popup != null && this._popup.Visible)
            {
                this._popup.Close();
            }

            if (this._showCloseToolbar)
            {
                ((ContextMenuStrip)sender).Items.Add(new ToolStripSeparator());
                ((ContextMenuStrip)sender).Items.Add(new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_CloseToolbar, null, new EventHandler(this.ContextMenu_CloseToolbar)));
            }
        }

        void ContextMenu_CloseToolbar(object sender, EventArgs e)
        {
            // Hides the toolbar through the API helper.
            API.HideToolbar();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The button is made to fill the band, except while disposing or before the button
            // exists.
            if (!this.Disposing && this.themedButton != null)
            {
                this.themedButton.Location = new Point(0, 0);
                this.themedButton.Height = this.Height;
                this.themedButton.Width = this.Width;
            }

            base.OnSizeChanged(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_WINDOWPOSCHANGING)
            {
                // The WINDOWPOS structure is copied out of LParam, changed, and then written back
                // below.
                WindowPos posChanging = (WindowPos)Marshal.PtrToStructure(m.LParam, typeof(WindowPos));

                // A clear bit 1 (SWP_NOSIZE) means the size is changing. The width is then always
                // forced to MinSize.Width, and the height is clamped.
                if ((posChanging.flags & 1) != 1)
                {
                    // For example, with MinSize (60, 24), a request for 200 by 20 becomes 60 by
                    // 24.
                    posChanging.cx = this.MinSize.Width;

                    if (posChanging.cy < this.MinSize.Height)
                    {
                        posChanging.cy = this.MinSize.Height;
                    }
                    // The maximum height applies only when it is positive, so the -1 from
                    // ResizeToFit and the 0 from PrepareToClose leave it uncapped.
                    if (this.MaxSize.Height > 0)
                    {
                        if (posChanging.cy > this.MaxSize.Height)
                        {
                            posChanging.cy = this.MaxSize.Height;
                        }
                    }
                }

                // The structure is written back in every case, and this message is never passed to
                // the base WndProc.
                Marshal.StructureToPtr(posChanging, m.LParam, true);
                this.Refresh();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Makes the disposal work run at most once, and signals late handlers and PrepareToClose
        /// that the band is gone.
        /// </summary>
        bool _isDisposed;

        protected override void Dispose(bool disposing)
        {
            DebugLog.LogMethod();

            if (!this._isDisposed)
            {
                // The flag is set before PrepareToClose, so that method also removes the global,
                // licence and menu handlers.
                this._isDisposed = true;

                if (disposing)
                {
                    this.PrepareToClose();

                    // Child controls are disposed before their mouse handlers are removed and the
                    // collection is cleared.
                    foreach (Control c in this.Controls)
                    {
                        if (!c.IsDisposed)
                        {
                            c.Dispose();
                        }
                    }

                    // Remove event handler that may indirectly keep a reference to the battery manager loaded
                    if (this.themedButton != null)
                    {
                        this.themedButton.MouseHover -= new EventHandler(this.themedButton_MouseHover);
                        this.themedButton.MouseLeave -= new EventHandler(this.themedButton_MouseLeave);

                        this.themedButton.MouseClick -= new MouseEventHandler(this.themedButton_MouseClick);
                        this.themedButton.MouseDoubleClick -= new MouseEventHandler(this.themedButton_MouseClick);
                    }

                    // A null button makes OnSizeChanged, ResizeToFit and the theme handler skip
                    // their work.
                    this.themedButton = null;
                    this.Controls.Clear();

                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }

                    if (this._popup != null)
                    {
                        this._popup.Dispose();
                    }

                    if (this._mutex != null)
                    {
                        // The mutex is released only when a completed load kept it.
                        this._mutex.ReleaseMutex();
                        this._mutex.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Thread exceptions go through the same handler, marked as not terminating, so they
            // never dispose the band.
            currentDomain_UnhandledException(sender, new UnhandledExceptionEventArgs(e.Exception, false));
        }

        /// <summary>
        /// Approximates a crash handler during an unhandled exception.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only objects of type Exception or a subclass go on. An exact ThreadAbortException is
            // ignored.
            if (e.ExceptionObject == null)
            {
                return;
            }

            if (e.ExceptionObject.GetType() != typeof(Exception) && !e.ExceptionObject.GetType().IsSubclassOf(typeof(Exception)))
            {
                return;
            }

            if (e.ExceptionObject.GetType() == typeof(ThreadAbortException))
            {
                return;
            }

            DebugLog.LogMethod();

            Exception exception = (Exception)e.ExceptionObject;

            DebugLog.LogException(DebugLog.LogLevel.Throw, exception, "** Unhandled Exception **");

            // Every unhandled exception that passes the filters is logged and shown to the user.
            ErrorNotification.Show();

            // Only a terminating exception disposes the band, which saves data through
            // PrepareToClose.
            if (e.IsTerminating)
            {
                this.Dispose(true);
            }
        }
        #endregion



        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            // Alternation runs only when the setting is on, and it uses the same wrap as a click.
            if(Setting.AlternateTimeAndPercent)
            {
                this._textDisplayState = (this._textDisplayState >= Setting.ToolbarTextDisplay.Count - 1) ? 0 : this._textDisplayState + 1;

                // Only the text changes on a tick; the colour and popup wait for the next status
                // update.
                this.UpdateBatteryBarText(this._battery.Status);
            }
        }

        private void BatteryBarContextMenu_ThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            if(e.ThemeInfo != null && this.themedButton != null)
            {
                // The previous theme file is kept so that a theme which fails to load can be
                // swapped back.
                string oldThemeFilename = this.themedButton.ThemeFilename;

                try
                {
                    this.themedButton.ThemeFilename = e.ThemeInfo.ThemeFilename;
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Error, ex, "There was an error loading the theme: " + e.ThemeInfo.ThemeFilename);

                    Notification.Show(Translate.Themes_ErrorLoadingTheme, ex.Message, Resources.error);

                    this.themedButton.ThemeFilename = oldThemeFilename;
                }

                // The display state is reset after every theme change event, including a failed
                // one.
                this.themedButton.DisplayState = DisplayState.None;

                // The band is resized after a theme change.
                this.ResizeToFit();
            }
            else
            {
                DebugLog.Log(DebugLog.LogLevel.Warning, "ThemeChanged Event passed a null value or null filename");
            }
        }

        private void BatteryBarContextMenu_PreferencesFormClosed(object sender, FormClosedEventArgs e)
        {
            if(this.InvokeRequired)
            {
                // Re-enters this handler on the UI thread.
                this.Invoke(new System.Windows.Forms.FormClosedEventHandler(BatteryBarContextMenu_PreferencesFormClosed), sender, e);
                return;
            }

            this.ReloadSettings();

            // The settings may have shortened the display list, so the index is clamped before the
            // display is redrawn.
            if(this._textDisplayState >= Setting.ToolbarTextDisplay.Count)
            {
                this._textDisplayState = 0;
            }

            this.UpdateBatteryBar(_battery.Status);
        }

        /// <summary>
        /// Method to handle the LicenseValidationFailed event raised by the LicenseManager component.  This is generally called
        /// once on startup when the program is checking for updates.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LicenseManager_OfflineLicenseValidationFailed(object sender, ValidationFailedEventArgs e)
        {
            // The reason is logged on the raising thread before the call is marshalled to the UI
            // thread.
            DebugLog.Log(DebugLog.LogLevel.Error, e.Reason.ToString());

            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ValidationFailedEventArgs>(LicenseManager_Handler), sender, e);
                return;
            }

            LicenseManager_Handler(sender, e);
        }

        void LicenseManager_OnlineLicenseValidationFailed(object sender, LicenseValidationEventArgs e)
        {
            DebugLog.Log(DebugLog.LogLevel.Error, e.Reason.ToString());

            if (this.InvokeRequired)
            {
                // The online arguments are turned into ValidationFailedEventArgs with the same
                // reason, so both failure kinds share LicenseManager_Handler.
                this.Invoke(new EventHandler<ValidationFailedEventArgs>(LicenseManager_Handler), sender, new ValidationFailedEventArgs(e.Reason));
                return;
            }

            LicenseManager_Handler(sender, new ValidationFailedEventArgs(e.Reason));
        }

        void LicenseManager_Handler(object sender, ValidationFailedEventArgs e)
        {
            // A Valid reason shows no notification, but the popup title is refreshed in both
            // cases.
            if (e.Reason != LicensingFailureReason.Valid)
            {
                LicenseNotification.Show(e.Reason);
            }

            SetTooltipTitle();
        }

        #region Windows Forms Designer Components

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set in InitializeComponent to fire every 5000 ms. It drives alternation and restarts
        /// after each manual click.
        /// </summary>
        private System.Windows.Forms.Timer DisplayTimer;
        /// <summary>
        /// This is created in InitializeComponent and set to null in Dispose, which is why several
        /// methods check it for null.
        /// </summary>
        private ThemedButton themedButton;

        /// <summary>
        /// Method:  InitializeComponent
        /// Arguments:  None
        /// Description:  Initializes program controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.themedButton = new ThemedButton();
            this.DisplayTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // themedButton
            // 
            this.themedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButton.BackColor = System.Drawing.Color.Transparent;
            this.themedButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.themedButton.Location = new System.Drawing.Point(0, 3);
            this.themedButton.Name = "themedButton";
            this.themedButton.Size = new System.Drawing.Size(50, 24);
            this.themedButton.TabIndex = 0;
            this.themedButton.ThemeState = ThemeState.Default;
            // 
            // DisplayTimer
            // 
            this.DisplayTimer.Interval = 5000;
            // 
            // BatteryBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(106F, 106F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.themedButton);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BatteryBar";
            this.Size = new System.Drawing.Size(50, 24);
            this.Title = "";
            this.ResumeLayout(false);

        }

        #endregion



    }
}
