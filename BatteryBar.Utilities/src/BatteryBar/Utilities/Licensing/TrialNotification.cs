/*
 * Runs the trial activation on a background worker and reports its outcome in a notification popup
 * whose button opens a web page. ActivateTrial starts the single shared worker. Its DoWork handler
 * stores the TrialStatus from LicenseManager as the result, and the completion handler passes that
 * status to Show.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Properties;

namespace BatteryBar.Utilities.Licensing
{
    static class TrialNotification
    {
        /// <summary>
        /// Created once on first use and then reused, so the handlers are attached only once.
        /// </summary>
        private static BackgroundWorker trialWorker;

        public static void ActivateTrial()
        {
            if (trialWorker == null)
            {
                trialWorker = new BackgroundWorker();
                trialWorker.DoWork += TrialWorker_DoWork;
                trialWorker.RunWorkerCompleted += TrialWorker_RunWorkerCompleted;
            }

            // A second request while activation is still running is refused with a message instead
            // of starting another run.
            if (!trialWorker.IsBusy)
            {
                trialWorker.RunWorkerAsync();
            }
            else
            {
                MessageBox.Show(Translate.TrialNotification_InProgress, Translate.MessageBox_Error);
            }
        }

        public static void Show(TrialStatus status)
        {
            NotificationPopup popup = new NotificationPopup();

            // Unknown and any unlisted state get the activated title and message; only Error and
            // Expired show the error title.
            switch (status.TrialState)
            {
                case TrialStates.Error:
                    popup.Title = Translate.TrialNotification_ErrorTitle;
                    popup.Message = Translate.TrialNotification_ExceptionOccurred;
                    break;
                case TrialStates.Expired:
                    popup.Title = Translate.TrialNotification_ErrorTitle;
                    popup.Message = Translate.TrialNotification_ExpiredMessage;
                    break;
                case TrialStates.Unknown:
                default:
                    popup.Title = Translate.TrialNotification_ActivatedTitle;
                    popup.Message = Translate.TrialNotification_ActivatedMessage;
                    break;
            }
            popup.Icon = Resources.unlock;
            popup.Button2Text = Translate.TrialNotification_LearnMoreButton;
            // Each call builds a new popup, so the handler is attached once per popup.
            popup.Button2Clicked += new EventHandler(TrialNotification_Button2Clicked);
            popup.Button1Text = null;
            popup.DisableTransparency = true;
            Notification.ShowNotificationPopup(popup);
        }

        static void TrialNotification_Button2Clicked(object sender, EventArgs e)
        {
            try
            {
                Process.Start(Strings.url_procompare);
            }
            catch (Exception ex)
            {
                DebugLog.LogException(ex);
                // Only these two exception types fall back to an information box; any other
                // exception is logged and rethrown.
                if (ex is System.ComponentModel.Win32Exception || ex is FileNotFoundException)
                {
                    MessageBox.Show(Translate.TrialNotification_AboutPro, Translate.BatteryBar_ContextMenu_About, MessageBoxType.Information);
                }
                else
                {
                    throw;
                }
            }
        }

        private static void TrialWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            TrialStatus status = LicenseManager.ActivateTrial();
            e.Result = status;
        }

        private static void TrialWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // e.Result throws when DoWork threw, so a failed activation also ends in the catch
                // below and its error message.
                Show((TrialStatus)e.Result);
            }
            catch (Exception ex)
            {
                DebugLog.LogException(ex);
                MessageBox.Show(Translate.TrialNotification_ExceptionOccurred, Translate.MessageBox_Error);
            }
        }
    }
}
