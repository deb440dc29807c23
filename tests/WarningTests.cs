using System.Diagnostics;
using System.IO;
using System.Reflection;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class WarningTests
    {
        private readonly string _output = Path.Combine(Setting.SettingsPath, "alerts.txt");

        public WarningTests()
        {
            Setting.BatteryWarningType = BatteryWarningType.Percent;
            Setting.BatteryLowPercent = 20;
            Setting.BatteryCriticalPercent = 10;
            Setting.SoftMinimumPercent = 5;
            Setting.ShowLowBatteryWarning = true;
            Setting.ShowCriticalBatteryWarning = true;
            Setting.AutoCloseNotification = false;
            Setting.LowBatteryCustomScript = Script("low");
            Setting.CriticalBatteryCustomScript = Script("critical");
            File.Delete(_output);
        }

        private string Script(string name)
        {
            string file = Path.Combine(Setting.SettingsPath, name + ".sh");
            File.WriteAllText(file, "#!/bin/sh\necho " + name + " >> \"" + _output + "\"\n");
            Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
            return file;
        }

        private static BatteryWarningLevel Shown(BatteryWarning warning)
        {
            Popup popup = Reflect.Field<Popup>(warning, "_popup");
            return popup != null && popup.Visible ? Reflect.Field<BatteryWarningLevel>(warning, "_cachedWarningLevel") : BatteryWarningLevel.None;
        }

        private string Alerts()
        {
            Ui.PumpUntil(() => false, 700);
            return File.Exists(_output) ? File.ReadAllText(_output).Replace("\n", " ").Trim() : string.Empty;
        }

        private static BatteryWarningLevel Check(BatteryWarning warning, string battery)
        {
            warning.CheckBatteryLevel(TestBattery.Poll(battery));
            Ui.Pump(100);
            return Shown(warning);
        }

        [Fact]
        public void LowThenCriticalWarnOnceEachAndPluggingInRearmsThem()
        {
            TestBattery.Set(TestBattery.At(25));
            BatteryWarning warning = new BatteryWarning();
            Assert.Equal(BatteryWarningLevel.None, Check(warning, TestBattery.At(25)));
            Assert.Equal(BatteryWarningLevel.Low, Check(warning, TestBattery.At(15)));
            Ui.AssertNotice(Reflect.Field<Popup>(warning, "_popup"), Reflect.Field<LowBatteryPopup>(warning, "_batteryWarningPanel"));
            Assert.Equal(BatteryWarningLevel.Low, Check(warning, TestBattery.At(14)));
            Assert.Equal("low", Alerts());
            Assert.Equal(BatteryWarningLevel.Critical, Check(warning, TestBattery.At(8)));
            Assert.Equal("low critical", Alerts());
            Assert.Equal("Critical Battery", Reflect.Field<LowBatteryPopup>(warning, "_batteryWarningPanel").Title());

            Assert.Equal(BatteryWarningLevel.None, Check(warning, TestBattery.OnAC));
            Assert.Equal(BatteryWarningLevel.Low, Check(warning, TestBattery.At(15)));
            Assert.Equal("low critical low", Alerts());
            warning.Close();
        }

        [Fact]
        public void MinutesRemainingDecideWhenTheWarningTypeIsTime()
        {
            Setting.BatteryWarningType = BatteryWarningType.Time;
            Setting.BatteryLowMinutes = 15;
            Setting.BatteryCriticalMinutes = 5;
            string twelveMinutes = "ac=0\ncapacity=13500\nfull=45000\nrate=-67500\nid=TEST-1\n";
            TestBattery.Set(twelveMinutes);
            TestBattery.ForgetEstimates();
            TestBattery.Poll(TestBattery.At(40));
            BatteryUpdateStatus status = TestBattery.Poll(twelveMinutes);
            Assert.True(BatteryWarning.IsLowBattery(status));
            Assert.False(BatteryWarning.IsCriticalBattery(status));
            Assert.False(BatteryWarning.IsLowBattery(TestBattery.Set(TestBattery.At(15))));

            BatteryWarning warning = new BatteryWarning();
            Assert.Equal(BatteryWarningLevel.Low, Check(warning, twelveMinutes));
            warning.Close();
        }

        [Fact]
        public void TheWarningClosesItselfAndFollowsUpdates()
        {
            Setting.AutoCloseNotification = true;
            Setting.AutoCloseNotificationTimeout = 1;
            TestBattery.Set(TestBattery.At(25));
            BatteryWarning warning = new BatteryWarning();
            Check(warning, TestBattery.At(25));
            Assert.Equal(BatteryWarningLevel.Low, Check(warning, TestBattery.At(15)));

            warning.UpdateText(null, new BatteryStatusEventArgs(TestBattery.Poll(TestBattery.At(14))));
            Assert.Equal(14, Reflect.Field<BatteryUpdateStatus>(warning, "_cachedStatus").Percent.ToWholeNumber());

            Ui.PumpUntil(() => Shown(warning) == BatteryWarningLevel.None, 4000);
            Assert.Equal(BatteryWarningLevel.None, Shown(warning));
            Setting.AutoCloseNotificationTimeout = 300;
        }

        [Fact]
        public void AnExpiredLicenceSilencesTheWarnings()
        {
            TestBattery.Set(TestBattery.At(25));
            BatteryWarning warning = new BatteryWarning();
            Check(warning, TestBattery.At(25));
            LicenseManager.Instance.LicenseType = LicenseType.Expired;
            try
            {
                Assert.Equal(BatteryWarningLevel.None, Check(warning, TestBattery.At(8)));
                Assert.Equal(string.Empty, Alerts());
            }
            finally
            {
                LicenseManager.Instance.LicenseType = LicenseType.None;
            }
        }

        [Fact]
        public void NoFullAlertAtStartButOneAfterCharging()
        {
            Setting.ShowFullBatteryNotification = true;
            Setting.BatteryFullPercent = 100;
            try
            {
                TestBattery.Set(TestBattery.OnAC);
                BatteryWarning warning = new BatteryWarning();
                Assert.Equal(BatteryWarningLevel.None, Check(warning, TestBattery.OnAC));
                Check(warning, TestBattery.Charging);
                Assert.Equal(BatteryWarningLevel.Full, Check(warning, TestBattery.OnAC));
                warning.Close();
            }
            finally
            {
                Setting.ShowFullBatteryNotification = false;
            }
        }
    }
}
