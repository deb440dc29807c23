using System;
using System.Reflection;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class LicensingTests : IDisposable
    {
        public LicensingTests()
        {
            Setting.License = null;
        }

        public void Dispose()
        {
            Setting.License = null;
            Restart().ValidateLicense();
        }

        /// <summary>
        /// The licence manager a new start of the program makes: it reads the stored licence.
        /// </summary>
        private static LicenseManager Restart()
        {
            LicenseManager manager = (LicenseManager)Activator.CreateInstance(typeof(LicenseManager), true);
            typeof(LicenseManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, manager);
            return manager;
        }

        private static void Store(LicenseData data)
        {
            Setting.License = data.EncodedLicense;
        }

        [Fact]
        public void TrialFromARefusingServiceIsTheLocal31DayTrialAndSurvivesARestart()
        {
            using (TestService.Start())
            {
                SoapValidationResponse response = LicenseManager.Instance.ActivateTrial();
                Assert.Equal(SoapValidationResponseCode.AccessDenied, response.ResponseCode);
            }
            Assert.Equal(LicenseType.Trial, LicenseManager.Instance.LicenseType);
            Assert.Equal(30, LicenseManager.Instance.LicenseData.DaysRemaining);
            Assert.True(string.IsNullOrEmpty(LicenseManager.Instance.LicenseData.Signature));

            Setting.Load();
            LicenseManager restarted = Restart();
            restarted.ValidateLicense();
            Assert.Equal(LicenseType.Trial, restarted.LicenseType);
            Assert.Equal(30, restarted.LicenseData.DaysRemaining);
        }

        [Fact]
        public void ActivatingTheTrialNotifiesItsExpiryDate()
        {
            using (TestService.Start())
            {
                TrialActivator.StartTrialActivation();
                Ui.PumpUntil(() => Ui.NewestNotice() != null, 10000);
            }
            Popup popup = Ui.NewestNotice();
            LowBatteryPopup body = Reflect.Field<LowBatteryPopup>(popup, "_content");
            Ui.AssertNotice(popup, body);
            Assert.Equal(Translate.TrialNotification_ActivatedTitle, body.Title());
            DateTime expiry = LicenseManager.Instance.LicenseData.Expiration.Value.DateTime.ToLocalTime();
            Assert.Equal(string.Format(Translate.TrialNotification_ActivatedMessage, expiry.ToShortDateString()), body.Message());
            Assert.Equal(DateTime.Now.AddDays(31).Date, expiry.Date);
            popup.Close();
        }

        [Fact]
        public void TrialWithTheServiceDownIsTheSameLocalTrial()
        {
            TestService.Down();
            Assert.Equal(SoapValidationResponseCode.ConnectionError, LicenseManager.Instance.ActivateTrial().ResponseCode);
            Assert.Equal(LicenseType.Trial, LicenseManager.Instance.LicenseType);
            Assert.Equal(30, LicenseManager.Instance.LicenseData.DaysRemaining);
        }

        [Fact]
        public void AnExpiredTrialIsReportedOnceAndIsNoneAfterwards()
        {
            Store(new LicenseData { LicenseKey = "TRIAL", Expiration = new Timestamp(DateTime.UtcNow.AddDays(-2)) });
            LicenseManager manager = Restart();
            int reports = 0;
            LicensingFailureReason reason = LicensingFailureReason.Valid;
            manager.OfflineLicenseValidationFailed += (s, e) => { reports++; reason = e.Reason; };

            manager.ValidateLicense();
            Assert.Equal(1, reports);
            Assert.Equal(LicensingFailureReason.TrialExpired, reason);
            Assert.Equal(LicenseType.None, manager.LicenseType);

            Setting.Load();
            manager = Restart();
            manager.OfflineLicenseValidationFailed += (s, e) => reports++;
            manager.ValidateLicense();
            Assert.Equal(1, reports);
            Assert.Equal(LicenseType.None, manager.LicenseType);
        }

        [Fact]
        public void UnsignedTrialsBeyond32DaysAndBadSignaturesAreReset()
        {
            Store(new LicenseData { LicenseKey = "TRIAL", Expiration = new Timestamp(DateTime.UtcNow.AddDays(40)) });
            LicenseManager manager = Restart();
            manager.ValidateLicense();
            Assert.Equal(LicenseType.None, manager.LicenseType);
            Assert.True(string.IsNullOrEmpty(Setting.License));

            Store(new LicenseData { LicenseKey = "TRIAL", Signature = "c2lnbmVk", Expiration = new Timestamp(DateTime.UtcNow.AddDays(10)) });
            manager = Restart();
            manager.ValidateLicense();
            Assert.Equal(LicenseType.None, manager.LicenseType);
            Assert.True(string.IsNullOrEmpty(Setting.License));

            Store(new LicenseData { LicenseKey = "KEY-1", Signature = "c2lnbmVk", Name = "Someone" });
            manager = Restart();
            manager.ValidateLicense();
            Assert.Equal(LicenseType.None, manager.LicenseType);
        }

        [Fact]
        public void ALicenceKeyIsRefusedAndNothingIsStored()
        {
            Restart().ValidateLicense();
            using (TestService.Start())
            using (UpgradeForm form = new UpgradeForm())
            {
                form.Verify("ABCD-EFGH");
                Assert.Equal(Translate.License_Error_DomainBlocked, form.StatusText);
                Assert.True(string.IsNullOrEmpty(Setting.License));
                Assert.Equal(LicenseType.None, LicenseManager.Instance.LicenseType);

                form.Verify(string.Empty);
                Assert.Contains("key", form.StatusText);
            }
        }

        [Fact]
        public void AboutShowsTheTrialAndDeactivationIsRefused()
        {
            TestService.Down();
            LicenseManager.Instance.ActivateTrial();
            using (TestService.Start())
            using (AboutForm form = new AboutForm())
            {
                Assert.Contains(string.Format(Translate.BatteryBar_ContextMenu_TrialDaysRemaining, 30), form.LicenceText());
                form.Deactivate();
                Assert.Equal(Translate.License_DeactivatedError, form.StatusText);
                Assert.Equal(LicenseType.Trial, LicenseManager.Instance.LicenseType);
            }
        }
    }
}
