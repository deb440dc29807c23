using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Update;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class UpdateFeedbackTests
    {
        private static readonly string UpdateCaption = string.Format(Translate.Update_BatteryBarUpdate, Utilities.Program.GetApplicationName());
        private static readonly string NoUpdateCaption = Translate.Button_CheckForUpdates.Replace("&", string.Empty);

        /// <summary>
        /// Checks the way the program does, on the UI thread, and answers the dialogs the check opens.
        /// </summary>
        private static List<string> Check(bool manual, DialogResult answer = DialogResult.No, List<string> texts = null)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Idle();
            return Ui.AnswerDialogs(() =>
            {
                if (manual)
                    AutoUpdateManager.CheckForUpdate(true);
                else
                    AutoUpdateManager.CheckForUpdate();
                Idle();
            }, answer, texts);
        }

        /// <summary>
        /// Waits until the update engine has finished, its answer handled.
        /// </summary>
        private static void Idle()
        {
            System.ComponentModel.BackgroundWorker worker = Reflect.Field<System.ComponentModel.BackgroundWorker>(Engine(), "bgWorker");
            Ui.PumpUntil(() => !worker.IsBusy, 20000);
            Ui.Pump(100);
        }

        /// <summary>
        /// The update engine the program made at its first use.
        /// </summary>
        private static AutoUpdate Engine()
        {
            return (AutoUpdate)typeof(AutoUpdateManager).GetField("_autoUpdate", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void ANewerVersionIsOfferedOnceAndTheSameVersionIsNot()
        {
            Setting.Update_LastVersionCheck = new Version();
            List<string> texts = new List<string>();
            using (TestService.Start("stable=9.0.0\nbeta=1.0.0\nfile=BatteryBar-update.txt\n"))
            {
                Assert.Equal(new[] { UpdateCaption }, Check(false, texts: texts));
                Assert.Contains("\nVersion 9.0.0 is ready to download!\n", texts[0]);
                Assert.Empty(Check(false));
                Assert.Equal(new[] { UpdateCaption }, Check(true));
            }
            using (TestService.Start())
                Assert.Equal(new[] { NoUpdateCaption }, Check(true, texts: texts));
            Assert.Equal(Translate.Update_NoUpdateAvailable, texts[1]);
            Assert.DoesNotContain("\\n", texts[1]);
        }

        [Fact]
        public void BetasAreOfferedOnlyWhenAskedFor()
        {
            using (TestService.Start("stable=1.0.0\nbeta=9.1.0\nfile=BatteryBar-update.txt\n"))
            {
                Setting.Update_CheckForBetaReleases = false;
                Assert.Equal(new[] { NoUpdateCaption }, Check(true));
                Setting.Update_CheckForBetaReleases = true;
                List<string> texts = new List<string>();
                Assert.Equal(new[] { UpdateCaption }, Check(true, texts: texts));
                Assert.Contains("\nVersion 9.1.0 is ready to download!\n", texts[0]);
                Setting.Update_CheckForBetaReleases = false;
            }
        }

        [Fact]
        public void YesDownloadsTheOfferedFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "BatteryBar-update.txt");
            File.Delete(file);
            using (LocalService.LocalService service = TestService.Start("stable=9.0.0\nbeta=1.0.0\nfile=BatteryBar-update.txt\n"))
            {
                // The engine took its download address when the program first used it.
                Engine().UpdateServerAddress(service.Address + "download/");
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                Idle();
                List<string> captions = Ui.AnswerDialogs(() =>
                {
                    AutoUpdateManager.CheckForUpdate(true);
                    Idle();
                    Ui.PumpUntil(() => File.Exists(file));
                    Idle();
                }, DialogResult.Yes);
                Assert.Equal(UpdateCaption, captions[0]);
            }
            Assert.Contains("stand-in download", File.ReadAllText(file));
        }

        [Fact]
        public void WithTheServiceDownTheCheckIsQuietUnlessAskedFor()
        {
            TestService.Down();
            Assert.Empty(Check(false));
            Assert.Equal(new[] { NoUpdateCaption }, Check(true));
        }

        [Fact]
        public void FeedbackReachesTheServiceWithItsFieldsOrReportsTheError()
        {
            using (LocalService.LocalService service = TestService.Start())
            using (FeedbackForm form = new FeedbackForm())
            {
                Assert.True(form.Send("Ann", "ann@example.org", FeedbackForm.FeedbackTypes.Enhancement, "More colours"), form.StatusText);
                Assert.Equal("Feedback received, number 1", form.StatusText);
                string stored = File.ReadAllText(service.FeedbackFile);
                Assert.Contains("name: Ann", stored);
                Assert.Contains("email: ann@example.org", stored);
                Assert.Contains("type: Enhancement", stored);
                Assert.Contains("comments: More colours", stored);
            }
            TestService.Down();
            using (FeedbackForm form = new FeedbackForm())
            {
                Assert.False(form.Send("Ann", "ann@example.org", FeedbackForm.FeedbackTypes.Major, "again"));
                Assert.StartsWith(Translate.MessageBox_Error, form.StatusText);
            }
        }
    }
}
