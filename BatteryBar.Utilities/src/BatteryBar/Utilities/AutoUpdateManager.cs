/*
 * Wraps one AutoUpdate, built in the static constructor from the configured download address, and
 * routes its check and download completion events to the two private handlers. A caller starts a
 * check with CheckForUpdate. CheckComplete then weighs the release version, the last announced
 * version, the beta setting and the manual flag, and asks the user; a Yes answer starts the
 * download. The _manualCheck flag links the start of a check to its completion and is cleared
 * after every completion.
 */
using System;
using System.Windows.Forms;

namespace BatteryBar.Utilities.Update
{
    public static class AutoUpdateManager
    {
        static AutoUpdate _autoUpdate;
        /// <summary>
        /// Set only by CheckForUpdate(true). While it is set, completion also compares against the
        /// running assembly version and shows a message when nothing newer is found.
        /// </summary>
        static bool _manualCheck;

        static AutoUpdateManager()
        {
            _manualCheck = false;
            _autoUpdate = new AutoUpdate(Properties.Settings.Default.Utilities_Update_DownloadAddress);
            _autoUpdate.CheckCompleted += new EventHandler<AutoUpdateEventArgs>(CheckComplete);
            _autoUpdate.UpdateCompleted += new EventHandler<AutoUpdateEventArgs>(DownloadComplete);
        }

        /// <summary>
        /// The caption of the update boxes, with the program's name.
        /// </summary>
        static string UpdateCaption
        {
            get { return string.Format(Localization.Translate.Update_BatteryBarUpdate, Program.GetApplicationName()); }
        }

        public static void CheckForUpdate()
        {
            _autoUpdate.CheckForUpdate();
        }

        public static void CheckForUpdate(bool manualCheck)
        {
            if (manualCheck)
            {
                _manualCheck = manualCheck;
                // new Version() is 0.0, so any successful release compares greater and a version
                // already offered is offered again.
                Settings.Setting.Update_LastVersionCheck = new Version();
            }

            _autoUpdate.CheckForUpdate();
        }

        static void CheckComplete(object sender, AutoUpdateEventArgs e)
        {
            // Example: with 2.1 last announced and 2.1 released, an automatic check shows nothing,
            // while a manual check has first reset the stored value to 0.0 and so prompts.
            if (e.Success && (e.ReleaseVersion > Settings.Setting.Update_LastVersionCheck || (_manualCheck && e.ReleaseVersion > System.Reflection.Assembly.GetAssembly(typeof(Settings.Setting)).GetName().Version)))
            {
                if (!e.IsBeta)
                {
                    // Stored before the box is shown, so later automatic checks stay silent for
                    // this version even when the user answers No.
                    Settings.Setting.Update_LastVersionCheck = e.ReleaseVersion;

                    if (MessageBox.Show(string.Format(Localization.Translate.Update_ReleaseVersionAvailable, e.ReleaseVersion, string.Empty),
                        UpdateCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        _autoUpdate.DownloadUpdate(e);

                }
                else
                {
                    // With beta checks off, a beta is neither stored nor offered, and a manual
                    // check shows no box either, because the "no update" branch belongs to the
                    // outer condition.
                    if (Settings.Setting.Update_CheckForBetaReleases)
                    {
                        Settings.Setting.Update_LastVersionCheck = e.ReleaseVersion;

                        if (MessageBox.Show(string.Format(Localization.Translate.Update_BetaVersionAvailable, e.ReleaseVersion, string.Empty),
                            UpdateCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                _autoUpdate.DownloadUpdate(e);
                    }

                }
            }
            else if (_manualCheck)
            {
                MessageBox.Show(Localization.Translate.Update_NoUpdateAvailable, Localization.Translate.Button_CheckForUpdates.Replace("&", string.Empty), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Cleared for every outcome, so the next check counts as automatic unless it is
            // started with true.
            _manualCheck = false;
        }

        static void DownloadComplete(object sender, AutoUpdateEventArgs e)
        {
            if (!e.Success)
                MessageBox.Show(Localization.Translate.Update_ErrorDownloading, UpdateCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

    }

}
