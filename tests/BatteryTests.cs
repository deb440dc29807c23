using System;
using System.IO;
using System.Threading;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class BatteryTests
    {
        [Fact]
        public void StatusComesFromTheDeviceAndFollowsIt()
        {
            BatteryUpdateStatus status = TestBattery.Set(TestBattery.Discharging);
            Assert.Equal(68.9, status.Percent.Percentage, 1);
            Assert.Equal(BatteryStatusPowerState.Discharging, status.SimplePowerState);
            Assert.Equal(-9500, status.Rate);
            Assert.Equal(31000 * 3600 / 9500, status.SecondsRemaining);

            BatteryStatusEventArgs raised = null;
            EventHandler<BatteryStatusEventArgs> handler = (s, e) => raised = e;
            BatteryManager.Instance.StatusUpdated += handler;
            BatteryManager.Instance.TimerEnabled = true;
            try
            {
                File.WriteAllText(TestBattery.FilePath, TestBattery.Charging);
                Ui.PumpUntil(() => raised != null);
            }
            finally
            {
                BatteryManager.Instance.TimerEnabled = false;
                BatteryManager.Instance.StatusUpdated -= handler;
            }
            Assert.NotNull(raised);
            Assert.Equal(BatteryStatusPowerState.Charging, raised.Status.SimplePowerState);

            File.WriteAllText(TestBattery.FilePath, string.Empty);
            BatteryManager.Instance.OnApplicationStart();
            Assert.Equal(BatteryStatusPowerState.NoBattery, BatteryManager.Instance.Status.SimplePowerState);
            Assert.Equal(BatteryStatusPowerState.NoBattery, TestBattery.Set(string.Empty).SimplePowerState);
        }

        [Fact]
        public void LearnedEstimatesAreSavedAndReadBackPerPowerPlan()
        {
            TestBattery.Set(TestBattery.Discharging);
            Setting.UseSeparateBatteryProfilesPerPowerScheme = true;
            try
            {
                ItemIdentity balanced = PowerSchemeNative.FindSchemeByName("Balanced");
                PowerSchemeNative.ActivateScheme(balanced);
                File.WriteAllText(TimeEstimateStore.GetSettingsPath(), "<TimeEstimateList><TimeEstimate Model=\"TEST-1\" ManagementType=\"Discharge\" BatteryName=\"Balanced\">"
                    + "<DischargeTimeEstimate><PercentSegment position=\"40\" totalValue=\"x\" numberOfOccurences=\"1\" />"
                    + "<PercentSegment position=\"50\" totalValue=\"60\" numberOfOccurences=\"3\" /></DischargeTimeEstimate></TimeEstimate></TimeEstimateList>");
                TimeEstimateStore.LoadDocument();
                BatteryManager.Instance.LoadData();
                IProfiledBattery battery = BatteryManager.Instance.GetBatteries()[0];
                Assert.Equal(3, battery.GetDischargeProfile().GetSampleCount(50));
                Assert.Equal(60.0, battery.GetDischargeProfile().GetAverageTime(50));
                // A segment that does not parse is left empty and takes its neighbours' time.
                Assert.Equal(60.0, battery.GetDischargeProfile().GetAverageTime(40));

                BatteryManager.Instance.SaveData();
                TimeEstimateStore.LoadDocument();
                PowerSchemeNative.ActivateScheme(PowerSchemeNative.FindSchemeByName("Power saver"));
                BatteryManager.Instance.LoadData();
                Assert.Equal(0, BatteryManager.Instance.GetBatteries()[0].GetDischargeProfile().GetSampleCount(50));

                PowerSchemeNative.ActivateScheme(balanced);
                BatteryManager.Instance.LoadData();
                Assert.Equal(3, BatteryManager.Instance.GetBatteries()[0].GetDischargeProfile().GetSampleCount(50));
            }
            finally
            {
                Setting.UseSeparateBatteryProfilesPerPowerScheme = false;
            }
        }

        [Fact]
        public void RateIsEstimatedWhenTheDeviceReportsNone()
        {
            TestBattery.Set("ac=0\ncapacity=30000\nfull=45000\nrate=0\nid=TEST-1\n");
            for (int step = 1; step <= 6; step++)
            {
                Thread.Sleep(200);
                TestBattery.Poll("ac=0\ncapacity=" + (30000 - step * 10) + "\nfull=45000\nrate=0\nid=TEST-1\n");
            }
            BatteryUpdateStatus status = BatteryManager.Instance.Status;
            Assert.True(status.IsRateEstimated);
            // 10 mWh every 0.2 s is 180 W.
            Assert.InRange(status.Rate, -180000 * 3 / 2, -180000 / 2);
        }

        [Fact]
        public void PowerPlansAreListedSwitchedAndFollowTheMains()
        {
            Assert.Equal(new[] { "Balanced", "High performance", "Power saver" }, PowerSchemeNative.EnumerateSchemes().ConvertAll(p => p.Name).ToArray());
            PowerSchemeNative.ActivateScheme(PowerSchemeNative.FindSchemeByName("High performance"));
            Assert.Equal("High performance", PowerSchemeNative.GetActiveScheme().Name);
            Assert.Null(PowerSchemeNative.FindSchemeByName("No such plan"));

            Setting.PowerSaving_SwitchPowerProfileOnBattery = "Power saver";
            Setting.PowerSaving_SwitchPowerProfileOnPluggedIn = "Balanced";
            try
            {
                TestBattery.Set(TestBattery.OnAC);
                TestBattery.Poll(TestBattery.Discharging);
                Assert.Equal("Power saver", PowerSchemeNative.GetActiveScheme().Name);
                TestBattery.Poll(TestBattery.Charging);
                Assert.Equal("Balanced", PowerSchemeNative.GetActiveScheme().Name);
            }
            finally
            {
                Setting.PowerSaving_SwitchPowerProfileOnBattery = string.Empty;
                Setting.PowerSaving_SwitchPowerProfileOnPluggedIn = string.Empty;
            }
        }

        [Fact]
        public void TimeSinceTheLastChargeStartsWhenDischargeBegins()
        {
            TestBattery.Set(TestBattery.Charging);
            BatteryUpdateStatus status = TestBattery.Poll(TestBattery.Discharging);
            Assert.Equal(status.Percent, BatteryManager.Instance.Tracker.GetPercent());
            Assert.Equal(0, BatteryManager.Instance.Tracker.GetTickCount());
        }

        [Fact]
        public void PercentIsTruncatedToItsWholeNumberAndPrintedWithTheSetDigits()
        {
            Assert.Equal(68, new Percent(31000, 45000).ToWholeNumber());
            Assert.Equal(99, new Percent(99.99).ToWholeNumber());
            Assert.Equal(0, new Percent(5, 0).Percentage);
            Setting.DigitsInPercent = 2;
            Assert.Equal(68.89.ToString("F2") + "%", new Percent(31000, 45000).ToString());
            Setting.DigitsInPercent = 1;
        }
    }
}
