using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class BandTests
    {
        public BandTests()
        {
            TestBattery.Set(TestBattery.Discharging);
            TestBattery.ForgetEstimates();
            Setting.ToolbarTextDisplayOnStartup = ToolbarTextDisplayState.TimeRemaining;
            Setting.BatteryBar = null;
        }

        private static ThemedButton Meter(global::BatteryBar.BatteryBar band)
        {
            return Reflect.Field<ThemedButton>(band, "themedButton");
        }

        private static int StatusHandlers(global::BatteryBar.BatteryBar band)
        {
            EventHandler<BatteryStatusEventArgs> handlers = Reflect.Field<EventHandler<BatteryStatusEventArgs>>(BatteryManager.Instance, "StatusUpdated");
            return handlers == null ? 0 : Array.FindAll(handlers.GetInvocationList(), d => d.Target == band).Length;
        }

        [Fact]
        public void TheBandShowsTheMeterInItsHost()
        {
            Ui.Run(() => new BandHost.TaskbarStrip(), host =>
            {
                global::BatteryBar.BatteryBar band = host.Band;
                Assert.True(band.Visible);
                Assert.Equal(TimeToString.SecondsToString(31000 * 3600 / 9500), Meter(band).Text);
                Assert.Equal(host.ClientSize.Height, band.Height);
                Assert.Equal(band.MinSize.Width, band.Width);
                Assert.True(band.Width >= TextRenderer.MeasureText(Meter(band).Text, Meter(band).Font).Width);

                Reflect.Call(band, "themedButton_MouseHover", null, EventArgs.Empty);
                Ui.Pump(100);
                Ui.AssertWhole(Reflect.Field<Popup>(band, "_popup"), Reflect.Field<BatteryStatusDisplay>(band, "_popupDualStatus"));
                Reflect.Call(band, "themedButton_MouseLeave", null, EventArgs.Empty);

                Reflect.Call(band, "themedButton_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Assert.Equal(new Percent(31000, 45000).ToString(), Meter(band).Text);

                File.WriteAllText(TestBattery.FilePath, TestBattery.Charging);
                Ui.Pump(1500);
                Assert.Equal(ThemeState.Charging, Meter(band).ThemeState);

                Reflect.Call(band.ContextMenu, "OnPopup", EventArgs.Empty);
                foreach (MenuItem item in band.ContextMenu.MenuItems)
                    Assert.NotEqual(Translate.BatteryBar_ContextMenu_CloseToolbar, item.Text);
            });
        }

        [Fact]
        public void SavedSavesAtMostEveryTenSecondsAndClosingSavesEverything()
        {
            Popup popup = null;
            Ui.Run(() => new BandHost.TaskbarStrip(), host =>
            {
                popup = Reflect.Field<Popup>(host.Band, "_popup");
                Reflect.Call(host.Band, "themedButton_MouseHover", null, EventArgs.Empty);
                FieldInfo lastSaved = typeof(global::BatteryBar.BatteryBar).GetField("lastSavedCalled", BindingFlags.NonPublic | BindingFlags.Static);
                lastSaved.SetValue(null, DateTime.UtcNow.AddSeconds(-11));
                Setting.SaveSetting("Test/Saved", 1);
                host.Band.Save(true);
                Setting.SaveSetting("Test/Saved", 2);
                host.Band.Save(true);
                Setting.Load();
                Assert.Equal(1, Setting.GetSetting("Test/Saved", 0));

                Setting.SaveSetting("Test/Saved", 3);
                File.Delete(TimeEstimateStore.GetSettingsPath());
            });
            Assert.True(popup.IsDisposed);
            Setting.Load();
            Assert.Equal(3, Setting.GetSetting("Test/Saved", 0));
            Assert.Contains("TEST-1", File.ReadAllText(TimeEstimateStore.GetSettingsPath()));
        }

        [Fact]
        public void HidingUnhooksAndShrinksTheBandAndShowingAttachesOnce()
        {
            Ui.Run(() => new BandHost.TaskbarStrip(), host =>
            {
                global::BatteryBar.BatteryBar band = host.Band;
                Assert.Equal(1, StatusHandlers(band));
                band.ShowDW(false);
                Assert.Equal(0, StatusHandlers(band));
                Assert.Equal(0, band.Width);
                Assert.False(BatteryManager.Instance.TimerEnabled);

                band.ShowDW(true);
                band.ShowDW(true);
                Assert.Equal(1, StatusHandlers(band));
                Assert.True(BatteryManager.Instance.TimerEnabled);
                Assert.True(band.Visible);

                // The menu still closes the hover popup after the band was shown again.
                Reflect.Call(band, "themedButton_MouseHover", null, EventArgs.Empty);
                Reflect.Call(band.ContextMenu, "OnPopup", EventArgs.Empty);
                Assert.False(Reflect.Field<Popup>(band, "_popup").Visible);
            });
        }

        [Fact]
        public void ASecondBandSaysItIsAlreadyRunning()
        {
            Ui.Run(() => new BandHost.TaskbarStrip(), host =>
            {
                global::BatteryBar.BatteryBar second = null;
                Assert.Equal(new[] { Translate.MessageBox_Error }, Ui.AnswerDialogs(() => second = new global::BatteryBar.BatteryBar(), DialogResult.OK).ToArray());
                Assert.Equal(0, StatusHandlers(second));
                second.ShowDW(false);
                second.Dispose();
            });
        }
    }
}
