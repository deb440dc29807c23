/*
 * Shows the battery status in a small borderless window and redraws it by copying the themed
 * button's image into a bitmap that is handed to SetBitmap. The constructor subscribes to license
 * events, loads settings and restores the saved bounds. OnLoad then subscribes to the battery
 * manager's StatusUpdated event and starts the display timer. Each status update passes through
 * UpdateBatteryBar, which sets the theme colour, the text and the popup content and then redraws.
 * Mouse handlers on the button move the window, or resize it from a bottom-right grip. OnClosed
 * saves the bounds and the current text view and removes the subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Update;
using BatteryBar.Utilities.Win32;
using System.Windows.Forms.VisualStyles;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace BatteryBar.Solo
{
    internal class BatteryBarForm : PerPixelAlphaForm
    {
        private BatteryManager _battery;
        /// <summary>
        /// Position in Setting.ToolbarTextDisplay of the view now shown. OnLoad restores it from
        /// ToolbarTextDisplayOnStartup, clicks and timer ticks advance it, and OnClosed saves it
        /// back.
        /// </summary>
        private int _textDisplayState;
        private Popup _popup;
        /// <summary>
        /// The control shown inside _popup. Status and title are pushed into this object, so it
        /// must be the same instance the popup was built with.
        /// </summary>
        private BatteryStatusDisplay _popupDualStatus;
        private BatteryWarning _batteryWarning;
        private enum BatteryBarTextDisplayState { TimeRemaining, PercentRemaining, DischargeRate }
        /// <summary>
        /// Created the first time a gripper is drawn with visual styles on, then reused on every
        /// redraw.
        /// </summary>
        private VisualStyleRenderer sizeGripRenderer;

        public BatteryBarForm()
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            //set the Window Icon
            this.Icon = Properties.Resources.BatteryBar;

            // Any exception during setup is logged, a load-error message is shown and the form
            // closes, so a half-initialized bar is never left running.
            try
            {
                //allow other code to call into the form
                LicenseManager.Instance.OnlineLicenseValidationFailed += LicenseManager_OnlineLicenseValidationFailed;
                LicenseManager.Instance.OfflineLicenseValidationFailed += LicenseManager_OfflineLicenseValidationFailed;
                Setting.BatteryBar = this;

                // Setup System Information for use by other components
                SystemInfoInit.Init();

                //load the battery info
                _battery = BatteryBar.Utilities.Batteries.BatteryManager.Instance;

                //intialize the form
                this.Text = "";
                // InitializeComponent creates themedButton, and everything below that touches the
                // button depends on it. Refresh returns early while the button has no image yet.
                InitializeComponent();
                this.Refresh();

                //Load Settings
                try
                {
                    Location = Settings.Location;
                    Size = Settings.Size;
                    // Checks the bounds of the screen holding most of the window. For example, a
                    // saved Location of (5000, 5000) on a single 1920x1080 screen leaves both the
                    // top-left and bottom-right corners outside it, so the bar moves to (0,0).
                    Rectangle bounds = Screen.FromControl(this).Bounds;
                    if (!bounds.Contains(Right, Bottom) && !bounds.Contains(Location))
                    {
                        Location = Point.Empty;
                    }
                }
                catch (Exception)
                {
                }
                // Replaces the designer's TopMost = true with the saved choice.
                this.TopMost = Settings.AlwaysOnTop;
                _batteryWarning = new BatteryWarning();
                // The warning text follows every status update from the moment the form is built.
                // The form's own status handler is only attached later, in OnLoad.
                _battery.StatusUpdated += new EventHandler<BatteryStatusEventArgs>(_batteryWarning.UpdateText);

                //setup the Popup Status Display
                DebugLog.Log(DebugLog.LogLevel.Info, "Creating Popup control");
                // The display is stored in _popupDualStatus as it is handed to the popup, so later
                // status and title updates reach the popup's content.
                _popup = new Popup(_popupDualStatus = new BatteryStatusDisplay());
                _popup.AutoClose = false;
                _popup.FocusOnOpen = false;
                _popup.AnimationDuration = 250;

                _popup.ShowingAnimation = _popup.HidingAnimation = PopupAnimations.None;

                DebugLog.Log(DebugLog.LogLevel.Info, "Creating event handlers");
                themedButton.MouseEnter += themedButton_MouseEnter;
                themedButton.MouseHover += new EventHandler(themedButton_MouseHover);
                themedButton.MouseLeave += new EventHandler(themedButton_MouseLeave);
                themedButton.MouseClick += new MouseEventHandler(themedButton_MouseClick);
                // Double clicks go to the same handler as clicks, so each click of a double click
                // advances the text view.
                themedButton.MouseDoubleClick += new MouseEventHandler(themedButton_MouseClick);
                themedButton.MouseDown += themedButton_MouseDown;
                themedButton.MouseUp += themedButton_MouseUp;
                themedButton.MouseMove += themedButton_MouseMove;

                //generate settings that do not exist
                LoadSettings();

                // Runs after LoadSettings because Setting.Translation is only valid once
                // Setting.Load has run.
                Translate.SetActiveTranslation(Setting.Translation);
                LicenseManager.Instance.ValidateLicense();

                _battery.OnApplicationStart();
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, ex);
                BatteryBar.Utilities.Controls.MessageBox.Show(Translate.Settings_LoadError, Translate.MessageBox_Error);
                this.Close();
            }
        }

        /// <summary>
        /// Parameterless delegate used to marshal Refresh, and the preferences-closed work, onto
        /// the UI thread.
        /// </summary>
        private delegate void RefreshDelegate();

        /// <summary>
        /// Calls made inside this class bind to this method rather than Control.Refresh. From
        /// another thread it re-invokes itself synchronously on the UI thread and then stops.
        /// </summary>
        private void Refresh()
        {
            if (this.InvokeRequired)
            {
                Invoke(new RefreshDelegate(Refresh));
                return;
            }

            DebugLog.LogMethod(DebugLog.LogLevel.Debug);
            if ((themedButton == null) || (themedButton.Image == null))
            {
                return;
            }

            // Draws on a copy, so the gripper is added only to what is shown and never to the
            // button's own image.
            Bitmap themedButtonImage = (Bitmap)themedButton.Image.Clone();
            Graphics g = Graphics.FromImage(themedButtonImage);
            if (this.IsMouseHovering) { this.DrawSizeGripper(g); }
            g.Save();
            g.Dispose();
            this.SetBitmap(themedButtonImage);

        }

        /// <summary>
        /// Renders a 16x16 gripper off-screen, using the visual-style gripper when styles are
        /// active and ControlPaint otherwise. It then blends the gripper into the button's
        /// bottom-right corner at half opacity.
        /// </summary>
        private void DrawSizeGripper(Graphics gfx)
        {
            //We want to stay away from the border around the control
            int xOffset = 3;
            int yOffset = 3;
            int sizeGripSize = 16;

            //Draw to an off-screen image
            using (Bitmap gripImage = new Bitmap(sizeGripSize, sizeGripSize))
            {
                using (Graphics offScreenGraphics = Graphics.FromImage(gripImage))
                {
                    if (Application.RenderWithVisualStyles == true)
                    {
                        if (this.sizeGripRenderer == null)
                        {
                            this.sizeGripRenderer = new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal);
                        }

                        this.sizeGripRenderer.DrawBackground(offScreenGraphics, new Rectangle(new Point(0, 0), new Size(sizeGripSize, sizeGripSize)));
                    }
                    else
                    {
                        ControlPaint.DrawSizeGrip(offScreenGraphics, System.Drawing.Color.Black, 0, 0, sizeGripSize, sizeGripSize);
                    }
                }

                //Now draw the off screen image to the themedbuttons image scaled for translucency
                GraphicsState translucentGraphics = gfx.Save();
                // Draws in raw bitmap pixels, whatever transform the caller set; Restore below
                // puts the caller's state back.
                gfx.ResetTransform();

                ImageAttributes ia = new ImageAttributes();
                ColorMatrix cm = new ColorMatrix();
                // Matrix33 scales the alpha channel, so every gripper pixel is drawn at 50% of its
                // opacity.
                cm.Matrix33 = 0.5f;
                ia.SetColorMatrix(cm);
                DebugLog.Log(DebugLog.LogLevel.Info, "Draw SizeGrip");
                // With a 73x33 button the gripper goes into the rectangle at (54,14) sized 16x16,
                // which is 3 px in from the right and bottom edges.
                gfx.DrawImage(gripImage,
                    new Rectangle(themedButton.Width - sizeGripSize - xOffset, themedButton.Height - sizeGripSize - yOffset, sizeGripSize, sizeGripSize),
                    0, 0, sizeGripSize, sizeGripSize,
                    GraphicsUnit.Pixel, ia);
                ia.Dispose();

                gfx.Restore(translucentGraphics);
            }


        }

        /// <summary>
        /// True between a left MouseDown and MouseUp, or until the pointer leaves the button.
        /// MouseMove only drags while this is set.
        /// </summary>
        protected bool IsMouseDown { get; set; }
        /// <summary>
        /// Set on hover and cleared on leave. Refresh draws the size gripper only while this is
        /// true.
        /// </summary>
        protected bool IsMouseHovering { get; set; }
        /// <summary>
        /// Chosen at MouseDown: true when the press landed in SizeGripRectangle, which makes
        /// MouseMove resize instead of move.
        /// </summary>
        protected bool IsResizing { get; set; }
        /// <summary>
        /// Hit area for resizing: the bottom-right 15x15 pixels of the button, for example
        /// (58,18,15,15) on a 73x33 button.
        /// </summary>
        protected Rectangle SizeGripRectangle
        {
            get
            {
                return new Rectangle(themedButton.Width - 15, themedButton.Height - 15, 15, 15);
            }
        }
        /// <summary>
        /// In move mode this is the press point in button coordinates. In resize mode it is set in
        /// screen coordinates.
        /// </summary>
        protected Point MouseDownPosition { get; set; }
        /// <summary>
        /// Distance from the press point to the button's bottom-right corner. Resizing uses it so
        /// the corner keeps the same offset from the pointer.
        /// </summary>
        protected Point MouseDownPositionFromEdge { get; set; }

        /// <summary>
        /// Does nothing once the form is being disposed, since status events can still arrive then.
        /// </summary>
        private void UpdateBatteryBar(BatteryUpdateStatus status)
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }

            try
            {
                //Update based on how the langauge is RTL or LTR
                if (Translate.GetCurrentTranslation().TextInfo.IsRightToLeft)
                {
                    this.RightToLeftLayout = true;
                    RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                }
                else
                {
                    this.RightToLeftLayout = false;
                    RightToLeft = System.Windows.Forms.RightToLeft.No;
                }
                UpdateBatteryBarColor(status);
                UpdateBatteryBarText(status);
                UpdateTooltipText(status);
            }
            catch (Exception ex)
            {
                themedButton.Text = Translate.MessageBox_Error;
                DebugLog.LogException(DebugLog.LogLevel.Error, ex);
            }
            // Runs outside the try, so the error text is pushed to the window too.
            this.Refresh();
        }

        /// <summary>
        /// Picks the text for the current view. The button's Percent is set first, whatever the
        /// view, including the empty list.
        /// </summary>
        private void UpdateBatteryBarText(BatteryUpdateStatus Status)
        {
            themedButton.Percent = Status.Percent;

            if (Setting.ToolbarTextDisplay.Count == 0)
            {
                themedButton.Text = string.Empty;
                return;
            }

            // _textDisplayState indexes the user's configured list, not the enum. It must be kept
            // within Count; the empty list is handled above so indexing never runs on it, and an
            // index left past a list that Preferences shrank goes back to the first view.
            if (_textDisplayState >= Setting.ToolbarTextDisplay.Count)
            {
                _textDisplayState = 0;
            }

            switch (Setting.ToolbarTextDisplay[_textDisplayState])
            {
                case ToolbarTextDisplayState.TimeRemaining:
                    // Branches for the time view are tried in this order: on AC with percent
                    // wanted shows the percent; discharging shows the time left; no battery shows
                    // a message; charging shows the time to full; otherwise the percent or the
                    // on-AC text.
                    if (Setting.ShowPercentRemainingWhenCharged
                        && Status.SimplePowerState == BatteryStatusPowerState.Online)
                    {
                        themedButton.Text = Status.Percent.ToString();
                    }
                    else if (Status.SimplePowerState == BatteryStatusPowerState.Discharging)
                    {
                        // A negative SecondsRemaining means no estimate is available. For example,
                        // -1 falls back to the percent text.
                        int value = Status.SecondsRemaining;
                        themedButton.Text = ((value < 0) ? Status.Percent.ToString() : TimeToString.SecondsToString(value));
                    }
                    else if (Status.Capacity == 0 && Status.SimplePowerState == BatteryStatusPowerState.NoBattery)
                    {
                        themedButton.Text = Translate.BatteryBar_NoBattery;
                    }
                    else if (Status.SimplePowerState == BatteryStatusPowerState.Charging)
                    {
                        // An empty time string when charging falls back to the percent, or to the
                        // on-AC text when the percent is not above zero.
                        string str = TimeToString.SecondsToString(Status.SecondsRemaining);
                        if (string.IsNullOrEmpty(str))
                            str = Status.Percent > 0 ? Status.Percent.ToString() : Translate.BatteryBar_OnAC;
                        themedButton.Text = str;
                    }
                    else if (Setting.ShowPercentRemainingWhenCharged
                             && Status.Percent > 0)
                    {
                        themedButton.Text = Status.Percent.ToString();
                    }
                    else
                    {
                        themedButton.Text = Translate.BatteryBar_OnAC;
                    }
                    break;
                case ToolbarTextDisplayState.PercentRemaining:
                    themedButton.Text = Status.Percent.ToString();
                    break;
                case ToolbarTextDisplayState.DischargeRate:
                    // Rate is divided by 1000 and shown in watts, rounded to DigitsInPercent
                    // places, with the sign dropped. For example, Rate -12345 with 1 digit gives
                    // "12.3W", using the current culture's separators.
                    themedButton.Text = string.Format("{0:N" + Setting.DigitsInPercent + "}W", Math.Abs(Math.Round((Status.Rate / 1000.0f), Setting.DigitsInPercent)));
                    break;
                case ToolbarTextDisplayState.CapacityRemaining:
                    // Same scaling for Capacity, shown in watt-hours. For example, Capacity 45600
                    // with 1 digit gives "45.6Wh".
                    themedButton.Text = string.Format("{0:N" + Setting.DigitsInPercent + "}Wh", Math.Abs(Math.Round(Status.Capacity / 1000.0f, Setting.DigitsInPercent)));
                    break;
                case ToolbarTextDisplayState.TimeFinished:
                    // Clock time at which SecondsRemaining runs out, counted from now.
                    DateTime calculatedTime = DateTime.Now.AddSeconds(Status.SecondsRemaining);
                    themedButton.Text = calculatedTime.ToShortTimeString();
                    break;
                case ToolbarTextDisplayState.None:
                default:
                    themedButton.Text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Maps the power state to a theme colour. Unknown states and no-battery use the default
        /// theme.
        /// </summary>
        private void UpdateBatteryBarColor(BatteryUpdateStatus status)
        {
            switch (status.SimplePowerState)
            {
                case BatteryStatusPowerState.Online:
                    themedButton.ThemeState = ThemeState.Default;
                    break;
                case BatteryStatusPowerState.Charging:
                    themedButton.ThemeState = ThemeState.Charging;
                    break;
                case BatteryStatusPowerState.Discharging:
                    // Both thresholds are checked against the manager's current Status. Critical
                    // is tested first, so it wins when a level is both low and critical.
                    if (BatteryWarning.IsCriticalBattery(_battery.Status))
                    {
                        themedButton.ThemeState = ThemeState.CriticalBattery;
                        break;
                    }
                    if (BatteryWarning.IsLowBattery(_battery.Status))
                    {
                        themedButton.ThemeState = ThemeState.LowBattery;
                        break;
                    }
                    themedButton.ThemeState = ThemeState.Discharging;
                    break;
                default:
                    themedButton.ThemeState = ThemeState.Default;
                    break;
            }
        }

        /// <summary>
        /// Always stores the status in the display. A visible popup is shown again so it reflects
        /// the new data; a closed popup picks up the data on the next hover.
        /// </summary>
        private void UpdateTooltipText(BatteryUpdateStatus status)
        {
            _popupDualStatus.CombinedBatteryUpdateStatus = status;
            if (_popup.Visible)
            {
                _popup.Show(this);
            }
        }

        /// <summary>
        /// Builds the popup title from this assembly's major and minor version and the utilities
        /// assembly's build number. For example, 3.4 with utilities build 2 passes "3", "4" and "2"
        /// to the format.
        /// </summary>
        private void SetTooltipTitle()
        {
            try
            {
                Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                Version utilitiesVersion = System.Reflection.Assembly.GetAssembly(typeof(Setting)).GetName().Version;
                _popupDualStatus.Title = String.Format(Translate.PopupStatus_Title, v.Major.ToString(),
                                                  v.Minor.ToString(),
                                                  utilitiesVersion.Build.ToString());
            }
            catch
            {
                // Any failure, including a display that does not exist yet, leaves a plain title.
                // The null check stops that fallback from throwing.
                if (_popupDualStatus != null) _popupDualStatus.Title = "BatteryBar";
            }
        }

        /// <summary>
        /// Loads the settings and applies the font and theme. It then recomputes the minimum size
        /// and the title, so the size is measured with the font just set.
        /// </summary>
        private void LoadSettings()
        {
            //load
            Setting.Load();

            //Set My Ui Directly
            if (themedButton != null)
            {
                // Set before ResizeToFit below, which measures text with this font.
                themedButton.Font = Setting.Font;

                try
                {
                    // A theme that fails to load is logged and reported, and the rest of the
                    // settings still apply.
                    themedButton.ThemeFilename = (ThemeManager.CurrentTheme).ThemeFilename;
                }
                catch (Exception ex)
                {
                    DebugLog.Log(DebugLog.LogLevel.Error, "There was an error loading the theme: " + (ThemeManager.CurrentTheme).ThemeFilename);
                    DebugLog.LogException(DebugLog.LogLevel.Error, ex);
                    Notification.Show(Translate.Themes_ErrorLoadingTheme, ex.Message, BatteryBar.Utilities.Properties.Resources.error);
                }


            }
            ResizeToFit();
            SetTooltipTitle();
        }

        /// <summary>
        /// Sets MinimumSize to fit the widest sample text of every enabled view and grows the form
        /// up to it. The form never shrinks here.
        /// </summary>
        private void ResizeToFit()
        {
            if (themedButton == null)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, new ArgumentNullException("themedButton"));
                return;
            }

            Size size;
            int width, height;

            // The baseline is always the text of a 100 percent value, even when the view list is
            // empty.
            BatteryBar.Utilities.Percent mp = new Percent(100);
            size = TextRenderer.MeasureText(mp.ToString(), themedButton.Font);
            width = size.Width;
            height = size.Height;

            if (Setting.ToolbarTextDisplay.Count > 0)
            {
                // The on-AC text can appear in the time view whenever percent-when-charged is off.
                if (!Setting.ShowPercentRemainingWhenCharged)
                {
                    //Check the size when OnAC
                    size = TextRenderer.MeasureText(Translate.BatteryBar_OnAC, themedButton.Font);
                    width = Math.Max(width, size.Width);
                    height = Math.Max(height, size.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.PercentRemaining) ||
                    Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.DischargeRate))
                {
                    // 88.8888 percent serves as a wide sample for the percent and discharge-rate
                    // views, with 2 px of extra room.
                    mp = new Percent(88.8888);
                    size = TextRenderer.MeasureText(mp.ToString(), (themedButton.Font == null) ? Setting.Font : themedButton.Font);
                    width = Math.Max(width, size.Width + 2);
                    height = Math.Max(height, size.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.CapacityRemaining))
                {
                    // Uses the widest digit. For example, DigitsInPercent 2 measures "88.88Wh".
                    size = TextRenderer.MeasureText("88." + new string('8', Setting.DigitsInPercent) + "Wh", themedButton.Font);
                    width = Math.Max(width, size.Width);
                    height = Math.Max(height, size.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.TimeRemaining))
                {
                    // 36000 seconds, ten hours, is the sample for the time-remaining text.
                    size = TextRenderer.MeasureText(TimeToString.SecondsToString(36000), themedButton.Font);
                    width = Math.Max(width, size.Width);
                    height = Math.Max(height, size.Height);
                }

                if (Setting.ToolbarTextDisplay.Contains(ToolbarTextDisplayState.TimeFinished))
                {
                    DateTime time = DateTime.Now;
                    // Today's date at 12:00 is the sample for the clock-time view.
                    time = time.Date; time = time.AddHours(12);
                    size = TextRenderer.MeasureText(time.ToShortTimeString(), themedButton.Font);
                    width = Math.Max(width, size.Width);
                    height = Math.Max(height, size.Height);
                }

            }

            // account for margins
            width += themedButton.Padding.Horizontal + themedButton.Margin.Horizontal;

            // Padding and margin are added to the width only. The form is enlarged only when it is
            // below the new minimum on either axis.
            this.MinimumSize = new Size(width, height);

            //keep the size of the battery bar
            if (this.Width < this.MinimumSize.Width)
            {
                this.Width = this.MinimumSize.Width;
            }
            if (this.Height < this.MinimumSize.Height)
            {
                this.Height = this.MinimumSize.Height;
            }

            DebugLog.Log(DebugLog.LogLevel.Info, "New Size: " + this.MinimumSize.ToString());
            this.Refresh();

        }

        /// <summary>
        /// Settings are loaded first, then translations are reloaded and reactivated, then the
        /// battery manager reloads its data.
        /// </summary>
        private void ReloadSettings()
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);
            LoadSettings();

            Translate.LoadTranslations();
            Translate.SetActiveTranslation(Setting.Translation);

            if (_battery != null)
            {
                _battery.LoadData();
            }
        }

        #region UI Events
        /// <summary>
        /// Closes the popup and drops both the hover and the pressed state, so the next redraw has
        /// no gripper and dragging stops.
        /// </summary>
        private void themedButton_MouseLeave(object sender, EventArgs e)
        {
            this.IsMouseHovering = false;
            this.IsMouseDown = false;
            _popup.Close();
            this.Refresh();
        }

        /// <summary>
        /// When tooltips are on, the popup is sized to the display's adjusted size before it opens.
        /// From another thread the handler re-runs itself on the UI thread.
        /// </summary>
        private void themedButton_MouseHover(object sender, EventArgs e)
        {
            this.IsMouseHovering = true;
            if (Setting.ShowTooltip)
            {
                if (this.InvokeRequired) { Invoke(new EventHandler(themedButton_MouseHover), new object[] { sender, e }); }
                else
                {
                    this._popupDualStatus.AdjustSize();
                    _popup.Size = _popupDualStatus.Size;
                    _popup.Show(this);
                }

            }
            this.Refresh();
        }

        /// <summary>
        /// Moving keeps the grabbed point under the pointer. For example, a press at (10,5) with
        /// the pointer then at screen (300,200) puts the form at (290,195).
        /// </summary>
        private void themedButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsMouseDown)
            {
                _popup.Close();
                // The button is docked at (0,0) and fills the form, so its mouse coordinates match
                // the form's client coordinates used by PointToScreen.
                Point ScreenPosition = this.PointToScreen(e.Location);
                // The new size is pointer minus form location plus the edge offset. For example, a
                // form at (100,100) with offset (8,8) and the pointer at (200,150) becomes 108x58.
                if (this.IsResizing)
                {
                    Cursor = Cursors.SizeNWSE;
                    DebugLog.Log(DebugLog.LogLevel.Info, "X: {0}  Y: {1}", ScreenPosition.X - this.Location.X + this.MouseDownPositionFromEdge.X, ScreenPosition.Y - this.Location.Y + MouseDownPositionFromEdge.Y);
                    //We're resizing
                    this.Size = new Size(ScreenPosition.X - this.Location.X + this.MouseDownPositionFromEdge.X,
                        ScreenPosition.Y - this.Location.Y + this.MouseDownPositionFromEdge.Y);
                    Refresh();
                }
                else
                {
                    //We're moving
                    Location = new Point(ScreenPosition.X - MouseDownPosition.X, ScreenPosition.Y - MouseDownPosition.Y);
                }
            }
            else
            {
                // With no button pressed, the cursor only signals whether a press here would
                // resize.
                if (this.SizeGripRectangle.Contains(e.Location))
                {
                    Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Ends any drag or resize and redraws.
        /// </summary>
        private void themedButton_MouseUp(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            this.IsMouseDown = false;
            this.IsResizing = false;
            this.Refresh();
        }

        /// <summary>
        /// Only the left button starts a drag. The grip hit test decides whether it moves or
        /// resizes.
        /// </summary>
        private void themedButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.IsMouseDown = true;
                this.IsResizing = this.SizeGripRectangle.Contains(e.Location);

                if (this.IsResizing)
                {
                    // For example, a press at (65,25) on a 73x33 button stores (8,8).
                    this.MouseDownPositionFromEdge = (new Point(themedButton.Width - e.Location.X, themedButton.Height - e.Location.Y));
                    this.MouseDownPosition = this.PointToScreen(e.Location);
                }
                else
                {
                    MouseDownPosition = e.Location;
                }
            }
        }

        private void themedButton_MouseEnter(object sender, EventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// The bar is updated before the warning check so the text and colour are current when the
        /// warning runs.
        /// </summary>
        private void _battery_StatusUpdated(object sender, BatteryStatusEventArgs e)
        {
            UpdateBatteryBar(e.Status);
            _batteryWarning.CheckBatteryLevel(e.Status);
            this.Refresh();
        }

        /// <summary>
        /// Saves the bounds, closes the warning and stores the current view for the next start. It
        /// then stops and detaches the battery, timer, license and menu events before saving the
        /// battery data and settings.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            //save settings details
            Settings.Size = this.Size;
            Settings.Location = this.Location;

            this._batteryWarning.Close();
            // An empty list has no view to save, and indexing it would throw.
            if (Setting.ToolbarTextDisplay.Count > 0)
            {
                Setting.ToolbarTextDisplayOnStartup = Setting.ToolbarTextDisplay[_textDisplayState];
            }

            if (_battery != null)
            {
                _battery.TimerEnabled = false;
                _battery.StatusUpdated -= new EventHandler<BatteryStatusEventArgs>(_battery_StatusUpdated);
                this.DisplayTimer.Tick -= new EventHandler(DisplayTimer_Tick);
            }

            LicenseManager.Instance.OnlineLicenseValidationFailed -= LicenseManager_OnlineLicenseValidationFailed;
            LicenseManager.Instance.OfflineLicenseValidationFailed -= LicenseManager_OfflineLicenseValidationFailed;
            BatteryBarContextMenu.PreferencesFormClosed -= new EventHandler<FormClosedEventArgs>(BatteryBarContextMenu_PreferencesFormClosed);
            BatteryBarContextMenu.ThemeChanged -= new EventHandler<ThemeChangedEventArgs>(BatteryBarContextMenu_ThemeChanged);
            _battery.SaveData();
            Settings.Save();

            base.OnClosed(e);
        }

        /// <summary>
        /// Subscriptions and timers start here, after the window handle exists. Settings are
        /// reloaded and the saved startup view is restored before the first status is drawn.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);

            if (Setting.Update_AutoUpdateEnabled)
            {
                AutoUpdateManager.CheckForUpdate();
            }

            this.SetTooltipTitle();

            BatteryBarContextMenu.PreferencesFormClosed += BatteryBarContextMenu_PreferencesFormClosed;
            BatteryBarContextMenu.ThemeChanged += new EventHandler<ThemeChangedEventArgs>(BatteryBarContextMenu_ThemeChanged);
            // Reading Handle creates the window handle if it is not there yet, so the menu gets a
            // valid parent.
            BatteryBarContextMenu.ParentWindowHandle = this.Handle;

            // Vista and later use the classic ContextMenu; older systems use a ContextMenuStrip.
            // Each gets its own opening handler, which adds the same entries.
            if (OSHelper.IsVistaOrGreater)
            {
                ContextMenu = BatteryBarContextMenu.GetContextMenu();
                this.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);
            }
            else
            {
                ContextMenuStrip = BatteryBarContextMenu.GetContextMenuStrip();
                ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_Opening);
            }

            this.ResizeToFit();

            _battery.StatusUpdated += new EventHandler<BatteryStatusEventArgs>(_battery_StatusUpdated);
            this.DisplayTimer.Tick += new EventHandler(DisplayTimer_Tick);
            _battery.TimerEnabled = true;
            this.DisplayTimer.Enabled = true;

            // Runs after the timers and the StatusUpdated handler are attached, so the battery
            // reload can raise updates that reach this form.
            ReloadSettings();

            // A saved view that is no longer in the list leaves the index unchanged.
            if (Setting.ToolbarTextDisplay.Contains(Setting.ToolbarTextDisplayOnStartup))
            {
                _textDisplayState = Setting.ToolbarTextDisplay.IndexOf(Setting.ToolbarTextDisplayOnStartup);
            }
            UpdateBatteryBar(_battery.Status);

            this.Invalidate();
            base.OnLoad(e);
        }

        /// <summary>
        /// Each time the strip opens, the popup closes and an always-on-top toggle and an exit
        /// entry are appended to the strip.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_popup.Visible) { _popup.Close(); }
            ((ContextMenuStrip)sender).Items.Add(new ToolStripSeparator());
            ((ContextMenuStrip)sender).Items.Add(new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_AlwaysOnTop, null, new EventHandler(this.ContextMenu_AlwaysOnTop)) { Checked = Settings.AlwaysOnTop });
            ((ContextMenuStrip)sender).Items.Add(new ToolStripSeparator());
            ((ContextMenuStrip)sender).Items.Add(new ToolStripMenuItem(Translate.BatteryBar_ContextMenu_Exit, null, new EventHandler(this.ContextMenu_Exit)));
        }

        /// <summary>
        /// Classic-menu version of the same additions; "-" items become separators.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            if (_popup.Visible) { _popup.Close(); }
            ((ContextMenu)sender).MenuItems.Add(new MenuItem("-"));
            ((ContextMenu)sender).MenuItems.Add(new MenuItem(Translate.BatteryBar_ContextMenu_AlwaysOnTop, new EventHandler(this.ContextMenu_AlwaysOnTop)) { Checked = Settings.AlwaysOnTop });
            ((ContextMenu)sender).MenuItems.Add(new MenuItem("-"));
            ((ContextMenu)sender).MenuItems.Add(new MenuItem(Translate.BatteryBar_ContextMenu_Exit, new EventHandler(this.ContextMenu_Exit)));
        }

        /// <summary>
        /// The setting and the window's TopMost are flipped together so they stay in step.
        /// </summary>
        private void ContextMenu_AlwaysOnTop(object sender, EventArgs e)
        {
            Settings.AlwaysOnTop = !Settings.AlwaysOnTop;
            TopMost = Settings.AlwaysOnTop;
            DebugLog.Log(DebugLog.LogLevel.Info, "Assembly Name: " + System.Reflection.Assembly.GetEntryAssembly().FullName);
        }

        private void ContextMenu_Exit(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps the button at the origin and the size of the form, then redraws the bitmap at the
        /// new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (!this.Disposing && themedButton != null)
            {
                themedButton.Location = new Point(0, 0);
                themedButton.Height = this.Height;
                themedButton.Width = this.Width;
                this.Refresh();
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Fires every DisplayTimer interval (5000 ms) but only advances the view when alternating
        /// is on.
        /// </summary>
        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            if (Setting.AlternateTimeAndPercent)
            {
                // Wraps to the first view. With 3 views the index goes 0, 1, 2, 0; with 0 or 1
                // views it stays at 0.
                _textDisplayState = (_textDisplayState >= (Setting.ToolbarTextDisplay.Count - 1)) ? 0 : (_textDisplayState + 1);
                UpdateBatteryBarText(_battery.Status);
                // The new text reaches the window only with its bitmap.
                this.Refresh();
            }
        }

        /// <summary>
        /// A left click inside the form advances to the next view and redraws everything.
        /// </summary>
        private void themedButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.ClientRectangle.Contains(e.Location))
                {
                    // Restarting the timer gives the view picked by the click a full interval
                    // before the timer moves on.
                    DisplayTimer.Stop();
                    DisplayTimer.Start();
                    _textDisplayState = (_textDisplayState >= (Setting.ToolbarTextDisplay.Count - 1)) ? 0 : (_textDisplayState + 1);
                    UpdateBatteryBar(_battery.Status);
                }
            }
        }

        /// <summary>
        /// Applies the new theme file. On failure the previous file is restored and the error is
        /// reported. In either case the display state is reset and the size re-measured.
        /// </summary>
        private void BatteryBarContextMenu_ThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            if (e.ThemeInfo != null && this.themedButton != null)
            {
                string oldThemeFilename = themedButton.ThemeFilename;
                try
                {
                    themedButton.ThemeFilename = e.ThemeInfo.ThemeFilename;
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Error, ex, "There was an error loading the theme: " + e.ThemeInfo.ThemeFilename);
                    Notification.Show(Translate.Themes_ErrorLoadingTheme, ex.Message, BatteryBar.Utilities.Properties.Resources.error);
                    themedButton.ThemeFilename = oldThemeFilename;
                }
                themedButton.DisplayState = DisplayState.None;
                ResizeToFit();

            }
            else
            {
                DebugLog.Log(DebugLog.LogLevel.Warning, "ThemeChanged Event passed a null value or null filename");
            }


        }

        /// <summary>
        /// Runs on the UI thread: settings are reloaded and the bar redrawn with the current
        /// status.
        /// </summary>
        private void BatteryBarContextMenu_PreferencesFormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RefreshDelegate(
                                delegate()
                                {
                                    this.ReloadSettings();
                                    UpdateBatteryBar(_battery.Status);
                                }));
            }
            else
            {
                ReloadSettings();
                UpdateBatteryBar(_battery.Status);
            }
        }

        /// <summary>
        /// Logs the reason, then runs the shared handler on the UI thread.
        /// </summary>
        private void LicenseManager_OfflineLicenseValidationFailed(object sender, ValidationFailedEventArgs e)
        {
            DebugLog.Log(DebugLog.LogLevel.Error, e.Reason.ToString());
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ValidationFailedEventArgs>(LicenseManager_Handler), new object[] { sender, e });
            }
            else
            {
                LicenseManager_Handler(sender, e);
            }
        }

        /// <summary>
        /// Wraps the online reason in ValidationFailedEventArgs so both failure kinds share
        /// LicenseManager_Handler.
        /// </summary>
        private void LicenseManager_OnlineLicenseValidationFailed(object sender, LicenseValidationEventArgs e)
        {
            DebugLog.Log(DebugLog.LogLevel.Error, e.Reason.ToString());
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<ValidationFailedEventArgs>(LicenseManager_Handler),
                            new object[] { sender, new ValidationFailedEventArgs(e.Reason) });
            }
            else
            {
                LicenseManager_Handler(sender, new ValidationFailedEventArgs(e.Reason));
            }
        }

        private void LicenseManager_Handler(object sender, ValidationFailedEventArgs e)
        {
            // Only reasons ordered after NoResponse in the enum show a notification. The title is
            // refreshed for every reason.
            if (e.Reason > LicensingFailureReason.NoResponse)
            {
                LicenseNotification.Show(e.Reason);
            }
            this.SetTooltipTitle();
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Docked to fill the form. Its image is the source of every bitmap shown by Refresh.
        /// </summary>
        private ThemedButton themedButton;
        /// <summary>
        /// Cycles the text views every 5000 ms while alternating is on; clicks restart it.
        /// </summary>
        private Timer DisplayTimer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The timer is owned by components. The popup is not part of components, so it is
            // disposed separately.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (_popup != null))
            {
                _popup.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the button and timer. The form starts at 73x33 with no control box or taskbar
        /// entry, and the window title set here is cleared again by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.themedButton = new ThemedButton();
            this.DisplayTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.themedButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.themedButton.Location = new System.Drawing.Point(0, 0);
            this.themedButton.Name = "themedButton";
            this.themedButton.Size = new System.Drawing.Size(73, 33);
            this.themedButton.TabIndex = 0;
            this.DisplayTimer.Interval = 5000;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(73, 33);
            this.ControlBox = false;
            this.Controls.Add(this.themedButton);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BatteryBarForm";
            this.ShowInTaskbar = false;
            this.Text = "BatteryBar";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
