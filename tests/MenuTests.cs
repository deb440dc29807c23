using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class MenuTests
    {
        private static List<MenuItem> Items()
        {
            BatteryBarContextMenu.UpdateContextMenu();
            List<MenuItem> items = new List<MenuItem>();
            foreach (MenuItem item in BatteryBarContextMenu.GetContextMenu().MenuItems)
                items.Add(item);
            return items;
        }

        private static List<string> Texts()
        {
            return Items().ConvertAll(i => i.Text);
        }

        private static MenuItem Item(string text)
        {
            return Items().Find(i => i.Text == text);
        }

        internal static void NoLicence()
        {
            Setting.License = null;
            typeof(LicenseManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(typeof(LicenseManager), true));
            LicenseManager.Instance.ValidateLicense();
        }

        [Fact]
        public void TheMenuOffersWhatTheLicenceAllows()
        {
            NoLicence();
            Setting.EnableDebugLogging = false;
            Assert.Equal(new[] { Translate.BatteryBar_ContextMenu_About, Translate.BatteryBar_ContextMenu_UpgradeToPro, Translate.BatteryBar_ContextMenu_ActivateTrial }, Texts().ToArray());

            TestService.Down();
            LicenseManager.Instance.ActivateTrial();
            try
            {
                Assert.Equal(new[] { Translate.BatteryBar_ContextMenu_About, Translate.BatteryBar_ContextMenu_UpgradeToPro,
                    string.Format(Translate.BatteryBar_ContextMenu_TrialDaysRemaining, 30), Translate.BatteryBar_ContextMenu_Preferences,
                    Translate.BatteryBar_ContextMenu_BatteryProfile, "-", "Balanced", "High performance", "Power saver" }, Texts().ToArray());
                Assert.False(Item(string.Format(Translate.BatteryBar_ContextMenu_TrialDaysRemaining, 30)).Enabled);
            }
            finally
            {
                NoLicence();
            }
        }

        [Fact]
        public void APowerPlanItemSwitchesThePlan()
        {
            TestService.Down();
            LicenseManager.Instance.ActivateTrial();
            try
            {
                PowerSchemeNative.ActivateScheme(PowerSchemeNative.FindSchemeByName("Balanced"));
                Assert.True(Item("Balanced").Checked);
                Item("Power saver").PerformClick();
                Assert.Equal("Power saver", PowerSchemeNative.GetActiveScheme().Name);
                Assert.True(Item("Power saver").Checked);
                Assert.False(Item("Balanced").Checked);
            }
            finally
            {
                NoLicence();
            }
        }

        [Fact]
        public void TheProfileWindowChartsTheLearnedTimes()
        {
            TestBattery.Set(TestBattery.Discharging);
            File.WriteAllText(TimeEstimateStore.GetSettingsPath(), "<TimeEstimateList>"
                + "<TimeEstimate Model=\"TEST-1\" ManagementType=\"Discharge\"><DischargeTimeEstimate><PercentSegment position=\"50\" totalValue=\"60\" numberOfOccurences=\"3\" /></DischargeTimeEstimate></TimeEstimate>"
                + "<TimeEstimate Model=\"TEST-1\" ManagementType=\"Recharge\"><DischargeTimeEstimate><PercentSegment position=\"40\" totalValue=\"90\" numberOfOccurences=\"2\" /></DischargeTimeEstimate></TimeEstimate>"
                + "</TimeEstimateList>");
            TimeEstimateStore.LoadDocument();
            BatteryManager.Instance.LoadData();
            using (BatteryProfileDetailsForm form = new BatteryProfileDetailsForm())
            {
                form.Show();
                Ui.Pump(300);
                BatteryGraph chart = Reflect.Field<BatteryGraph>(form, "chart1");
                IProfiledBattery battery = BatteryManager.Instance.GetBatteries()[0];
                // With the profile list on <None>, the live battery (which has no scheme) is charted.
                Assert.Same(battery.GetDischargeProfile(), chart.TimeEstimate);
                Assert.Equal(3, chart.TimeEstimate.GetSampleCount(50));
                Assert.Equal(68, chart.CurrentPercentage);

                // The battery timer reads the battery on its own thread; the chart follows on the UI thread.
                File.WriteAllText(TestBattery.FilePath, TestBattery.At(50));
                Exception error = null;
                Control.CheckForIllegalCrossThreadCalls = true;
                try
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(delegate
                    {
                        try { battery.UpdateStatus(true); }
                        catch (Exception ex) { error = ex; }
                    });
                    Ui.PumpUntil(() => chart.CurrentPercentage == 50 || error != null);
                }
                finally
                {
                    Control.CheckForIllegalCrossThreadCalls = false;
                }
                Assert.Null(error);
                Assert.Equal(50, chart.CurrentPercentage);

                Reflect.Field<RadioButton>(form, "rechargeButton").Checked = true;
                Ui.Pump(100);
                Assert.IsType<RechargeTimeEstimate>(chart.TimeEstimate);
                Assert.Equal(2, chart.TimeEstimate.GetSampleCount(40));
                form.Close();
            }
        }

        [Fact]
        public void TheLoggingToggleWritesTheLogAndAsksForFeedbackWhenTurnedOff()
        {
            using (Form owner = new Form())
            {
                owner.Show();
                Setting.BatteryBar = owner;
                Setting.EnableDebugLogging = true;
                File.Delete(DebugLog.GetLogFile());
                DebugLog.Log(DebugLog.LogLevel.Info, "written while logging");

                MenuItem toggle = Item(Translate.BatteryBar_ContextMenu_EnableLogging);
                Assert.True(toggle.Checked);
                toggle.PerformClick();
                Ui.Pump(200);

                Assert.False(Setting.EnableDebugLogging);
                Assert.Contains("written while logging", File.ReadAllText(DebugLog.GetLogFile()));
                Assert.Null(Item(Translate.BatteryBar_ContextMenu_EnableLogging));
                Form feedback = null;
                foreach (Form form in Application.OpenForms)
                    if (form is FeedbackForm)
                        feedback = form;
                Assert.NotNull(feedback);
                feedback.Close();
                Setting.BatteryBar = null;
            }
        }
    }
}
