using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class SoloTests
    {
        public SoloTests()
        {
            TestBattery.Set(TestBattery.Discharging);
            TestBattery.ForgetEstimates();
            Setting.ToolbarTextDisplayOnStartup = ToolbarTextDisplayState.TimeRemaining;
            Setting.Save();
        }

        private static ThemedButton Meter(Solo.BatteryBarForm form)
        {
            return Reflect.Field<ThemedButton>(form, "themedButton");
        }

        /// <summary>
        /// A method of Solo's Program class, where the program starts.
        /// </summary>
        private static MethodInfo ProgramMethod(string name)
        {
            return typeof(Solo.BatteryBarForm).Assembly.GetType("BatteryBar.Solo.Program").GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
        }

        /// <summary>
        /// Clicks the meter; the window stays wide enough for the text of each mode.
        /// </summary>
        private static string Click(Solo.BatteryBarForm form)
        {
            Reflect.Call(form, "themedButton_MouseClick", Meter(form), new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.True(form.MinimumSize.Width >= TextRenderer.MeasureText(Meter(form).Text, Meter(form).Font).Width, Meter(form).Text);
            return Meter(form).Text;
        }

        [Fact]
        public void StartsWithTheTimeRemainingDrawnAtOnce()
        {
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                Assert.Equal(TimeToString.SecondsToString(31000 * 3600 / 9500), Meter(form).Text);
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                Assert.NotNull(form.BackgroundImage);
                Assert.Same(form, Setting.BatteryBar);
            });
        }

        [Fact]
        public void ClicksCycleTheTextModesAndTheModeShownIsKeptForTheNextStart()
        {
            Setting.ToolbarTextDisplay = new System.Collections.Generic.List<ToolbarTextDisplayState>(new[] { ToolbarTextDisplayState.TimeRemaining,
                ToolbarTextDisplayState.PercentRemaining, ToolbarTextDisplayState.DischargeRate, ToolbarTextDisplayState.CapacityRemaining, ToolbarTextDisplayState.TimeFinished });
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                Assert.Equal(new Percent(31000, 45000).ToString(), Click(form));
                Assert.Equal(string.Format("{0:N1}W", 9.5), Click(form));
                Assert.Equal(string.Format("{0:N1}Wh", 31.0), Click(form));
                Assert.Equal(DateTime.Now.AddSeconds(31000 * 3600 / 9500).ToShortTimeString(), Click(form));
                Assert.Equal(TimeToString.SecondsToString(31000 * 3600 / 9500), Click(form));
                Click(form);
            });
            Assert.Equal(ToolbarTextDisplayState.PercentRemaining, Setting.ToolbarTextDisplayOnStartup);
            Setting.Load();
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                Assert.Equal(new Percent(31000, 45000).ToString(), Meter(form).Text);
            });
            // A kept mode no longer in the list (a Pro setting) starts at the list's first.
            TestService.Down();
            Utilities.Licensing.LicenseManager.Instance.ActivateTrial();
            Setting.ToolbarTextDisplay = new System.Collections.Generic.List<ToolbarTextDisplayState>(new[] { ToolbarTextDisplayState.DischargeRate, ToolbarTextDisplayState.TimeRemaining });
            Setting.Save();
            try
            {
                Ui.Run(() => new Solo.BatteryBarForm(), form =>
                {
                    Assert.Equal(string.Format("{0:N1}W", 9.5), Meter(form).Text);
                    Click(form);
                    // Preferences closed with a shorter list: the window goes back to the first mode.
                    Setting.ToolbarTextDisplay = new System.Collections.Generic.List<ToolbarTextDisplayState>(new[] { ToolbarTextDisplayState.DischargeRate });
                    Setting.Save();
                    Reflect.Call(form, "BatteryBarContextMenu_PreferencesFormClosed", null, null);
                    Assert.Equal(string.Format("{0:N1}W", 9.5), Meter(form).Text);
                });
            }
            finally
            {
                MenuTests.NoLicence();
            }
        }

        [Fact]
        public void TheTimerCyclesTheModesWhenAlternating()
        {
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                Assert.True(Reflect.Field<System.Windows.Forms.Timer>(form, "DisplayTimer").Enabled);
                Setting.AlternateTimeAndPercent = true;
                Image shown = form.BackgroundImage;
                Reflect.Call(form, "DisplayTimer_Tick", null, EventArgs.Empty);
                Assert.Equal(new Percent(31000, 45000).ToString(), Meter(form).Text);
                Assert.NotSame(shown, form.BackgroundImage);
                Setting.AlternateTimeAndPercent = false;
            });
        }

        [Fact]
        public void TheColourFollowsTheBattery()
        {
            Setting.BatteryLowPercent = 30;
            Setting.BatteryCriticalPercent = 15;
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                Assert.Equal(ThemeState.Discharging, Meter(form).ThemeState);
                Func<string, ThemeState> after = battery =>
                {
                    System.IO.File.WriteAllText(TestBattery.FilePath, battery);
                    Ui.Pump(1500);
                    return Meter(form).ThemeState;
                };
                Assert.Equal(ThemeState.Charging, after(TestBattery.Charging));
                Assert.Equal(Translate.Unknown, Meter(form).Text);
                Assert.Equal(ThemeState.Default, after(TestBattery.OnAC));
                Assert.Equal(ThemeState.LowBattery, after(TestBattery.At(25)));
                Assert.Equal(ThemeState.CriticalBattery, after(TestBattery.At(10)));
            });
        }

        [Fact]
        public void HoveringShowsTheStatusPopupAndLeavingOrTheMenuClosesIt()
        {
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                Popup popup = Reflect.Field<Popup>(form, "_popup");
                Reflect.Call(form, "themedButton_MouseHover", null, EventArgs.Empty);
                Ui.Pump(100);
                Ui.AssertWhole(popup, Reflect.Field<BatteryStatusDisplay>(form, "_popupDualStatus"));
                Reflect.Call(form, "themedButton_MouseLeave", null, EventArgs.Empty);
                Assert.False(popup.Visible);

                Reflect.Call(form, "themedButton_MouseHover", null, EventArgs.Empty);
                Reflect.Call(form.ContextMenu, "OnPopup", EventArgs.Empty);
                Assert.False(popup.Visible);
                Assert.Contains(Translate.BatteryBar_ContextMenu_AlwaysOnTop, form.ContextMenu.MenuItems.Cast().ConvertAll(i => i.Text));
                Assert.Equal(Translate.BatteryBar_ContextMenu_Exit, form.ContextMenu.MenuItems[form.ContextMenu.MenuItems.Count - 1].Text);
            });
        }

        [Fact]
        public void PlaceSizeAndAlwaysOnTopAreRememberedAndExitCloses()
        {
            Ui.Run(() => new Solo.BatteryBarForm(), form =>
            {
                form.Location = new Point(120, 80);
                form.Size = new Size(150, 40);
                bool onTop = form.TopMost;
                Reflect.Call(form, "ContextMenu_AlwaysOnTop", null, EventArgs.Empty);
                Assert.Equal(!onTop, form.TopMost);
                Reflect.Call(form, "ContextMenu_Exit", null, EventArgs.Empty);
                Assert.True(form.IsDisposed || !form.Visible);

                Setting.Load();
                Ui.Run(() => new Solo.BatteryBarForm(), again =>
                {
                    Assert.Equal(new Point(120, 80), again.Location);
                    Assert.Equal(new Size(150, 40), again.Size);
                    Assert.Equal(!onTop, again.TopMost);
                    again.Location = new Point(-5000, -5000);
                });
                Setting.Load();
                Ui.Run(() => new Solo.BatteryBarForm(), third =>
                {
                    Assert.Equal(Point.Empty, third.Location);
                    Reflect.Call(third, "ContextMenu_AlwaysOnTop", null, EventArgs.Empty);
                });
            });
        }

        [Fact]
        public void ExitFromTheMenuEndsTheRunCleanlyWithTheLogWritten()
        {
            Setting.BatteryBar = null;
            Setting.EnableDebugLogging = true;
            Setting.Save();
            DebugLog.Flush();
            string log = Path.Combine(Setting.SettingsPath, "BatteryBar.log");
            File.Delete(log);
            string lastError = DebugLog.LastError;
            Popup popup = null, notice = null;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += delegate
                {
                    timer.Stop();
                    Solo.BatteryBarForm form = (Solo.BatteryBarForm)Setting.BatteryBar;
                    popup = Reflect.Field<Popup>(form, "_popup");
                    Reflect.Call(form, "themedButton_MouseHover", null, EventArgs.Empty);
                    Reflect.Call(form, "LicenseManager_OfflineLicenseValidationFailed", null, new ValidationFailedEventArgs(LicensingFailureReason.TrialExpired));
                    notice = Ui.NewestNotice();
                    Ui.AssertNotice(notice, Reflect.Field<LowBatteryPopup>(notice, "_content"));
                    Reflect.Call(form.ContextMenu, "OnPopup", EventArgs.Empty);
                    form.ContextMenu.MenuItems[form.ContextMenu.MenuItems.Count - 1].PerformClick();
                    // Mono raises the meter's mouse-up after the menu the right button opened is gone.
                    Reflect.Call(Meter(form), "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                };
                timer.Start();
                ProgramMethod("Main").Invoke(null, null);
            }
            Setting.EnableDebugLogging = false;
            Setting.Save();
            Assert.True(popup.IsDisposed);
            Assert.True(notice.IsDisposed);
            Assert.Equal(lastError, DebugLog.LastError);
            Assert.Contains("BatteryBarForm.OnClosed", File.ReadAllText(log));
        }

        [Fact]
        public void AnUnhandledErrorIsLoggedAndNotified()
        {
            MethodInfo handler = ProgramMethod("Application_ThreadException");
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Setting.BatteryBar = null;
            handler.Invoke(null, new object[] { null, new ThreadExceptionEventArgs(new InvalidOperationException("broken on purpose")) });
            Assert.Equal("broken on purpose", DebugLog.LastError);
            Assert.Contains("** Unhandled Exception **", DebugLog.ReadLog());

            Popup popup = Ui.NewestNotice();
            LowBatteryPopup body = Reflect.Field<LowBatteryPopup>(popup, "_content");
            Ui.AssertNotice(popup, body);
            Assert.Equal(Translate.ErrorNotification_Title, body.Title());
            Button submit = Reflect.Field<Button>(body, "confirmButton");
            Assert.Equal(Translate.ErrorNotification_SubmitErrorReport, submit.Text);
            ThemeTests.Click(submit);
            Ui.PumpUntil(() => Application.OpenForms.Cast().Exists(f => f is FeedbackForm));
            FeedbackForm feedback = (FeedbackForm)Application.OpenForms.Cast().Find(f => f is FeedbackForm);
            Assert.Equal((int)FeedbackForm.FeedbackTypes.Critical, Reflect.Field<ComboBox>(feedback, "_type").SelectedIndex);
            feedback.Close();
            Assert.False(popup.Visible);
        }

        [Fact]
        public void ASecondStartSaysItIsAlreadyRunning()
        {
            MethodInfo main = ProgramMethod("Main");
            bool created;
            Setting.BatteryBar = null;
            using (Mutex running = new Mutex(true, "BatteryBar", out created))
            {
                Assert.Equal(new[] { Translate.MessageBox_Error }, Ui.AnswerDialogs(() => main.Invoke(null, null), DialogResult.OK).ToArray());
                running.ReleaseMutex();
            }
        }
    }

    internal static class MenuItems
    {
        public static System.Collections.Generic.List<MenuItem> Cast(this Menu.MenuItemCollection items)
        {
            System.Collections.Generic.List<MenuItem> list = new System.Collections.Generic.List<MenuItem>();
            foreach (MenuItem item in items)
                list.Add(item);
            return list;
        }
    }
}
