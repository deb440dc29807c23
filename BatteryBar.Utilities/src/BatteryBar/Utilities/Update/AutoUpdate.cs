/*
 * Checks for and installs application updates on one BackgroundWorker. CheckForUpdate and
 * DownloadUpdate give the worker an AutoUpdateEventArgs with an action set. bgWorker_DoWork runs
 * CheckUpdate or Update by that action. The completion handler raises CheckCompleted or
 * UpdateCompleted with the same args object. Args from a finished check hold the server's version
 * data and the chosen update type, and Update reads both from the args that DownloadUpdate is
 * given.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Runtime.CompilerServices;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Update
{
    internal class AutoUpdate
    {
        private BackgroundWorker bgWorker = new BackgroundWorker();
        private EventHandler<AutoUpdateEventArgs> UpdateCompletedHandler;
        private EventHandler<AutoUpdateEventArgs> CheckCompletedHandler;

        private string updateServer;

        public AutoUpdate(string updateServer):this()
        {
            this.UpdateServerAddress(updateServer);
        }
        public AutoUpdate()
        {
            this.bgWorker.DoWork += new DoWorkEventHandler(this.bgWorker_DoWork);
            // e.Result is the args object returned by DoWork, so the action set by CheckUpdate or
            // Update selects the event to raise.
            this.bgWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                AutoUpdateEventArgs args = (AutoUpdateEventArgs)e.Result;

                switch (args.GetAction())
                {
                    case UpdateAction.Check:
                        this.OnCheckCompleted(args);
                        break;
                    case UpdateAction.Download:
                        this.OnUpdateCompleted(args);
                        break;
                    default: break;
                }
            };
        }

        //Fires when an update is completed
        public event EventHandler<AutoUpdateEventArgs> UpdateCompleted
        {
            // Synchronized accessors lock the instance while the delegate field changes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { UpdateCompletedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { UpdateCompletedHandler -= value; }
        }

        //Fires when a check for update is completed
        public event EventHandler<AutoUpdateEventArgs> CheckCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { CheckCompletedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { CheckCompletedHandler -= value; }
        }

        /// <summary>
        /// return value of UpdateServerAddress
        /// </summary>
        /// <returns>String</returns>
        public string UpdateServerAddress()
        {
            return updateServer;
        }
        /// <summary>
        /// Sets the server address
        /// </summary>
        /// <param name="newAddress"></param>
        public void UpdateServerAddress(string newAddress)
        {
            // Adds a trailing slash if missing, so Update can append the application name
            // directly: "S" and "S/" both become "S/".
            if (newAddress.EndsWith("/"))
                updateServer = newAddress;
            else
                updateServer = newAddress + "/";    //append / to the end of the address
        }

        /// <summary>
        /// Queries the server to see if there is an update
        /// </summary>
        private AutoUpdateEventArgs CheckUpdate(AutoUpdateEventArgs args)
        {
            try
            {
                MelneLin.LicenseValidator lv = new MelneLin.LicenseValidator();

                // Asks MelneLin.LicenseValidator for the latest versions, passing the application
                // name, the hardware id and the license key.
                MelneLin.LatestVersion obj = lv.getLatestVersion(
                    Program.GetApplicationName(),
                    HardwareIdentifier.GetHardwareId(),
                    Licensing.LicenseManager.Instance.LicenseData.LicenseKey
                    );

                DebugLog.LogObject(obj);

                args.setSOAPObject(obj);

                // Starts at None. It becomes Stable when the stable version is newer than the
                // current one, which is the assembly version, or Setting.Update_LastVersionCheck
                // if that is higher. With beta checks on, it becomes Beta when the beta beats
                // both. Example with current 2.0: stable 2.1 and beta 2.2 give Beta; stable 2.1
                // and beta 2.1 give Stable; stable 1.9 and beta 2.1 give Beta.
                args.setUpdateType(UpdateTypes.None);

                var strVersion = new Version(obj.StableVersion);

                if (strVersion > args.getCurrentVersion())
                {
                    args.setUpdateType(UpdateTypes.Stable);
                }
                // Only check beta if we're set to check for it
                if (Setting.Update_CheckForBetaReleases)
                {
                    var betaVersion = new Version(obj.BetaVersion);
                    if (betaVersion > args.getCurrentVersion() && betaVersion > strVersion)
                    {
                        args.setUpdateType(UpdateTypes.Beta);
                    }
                }

                args.setSuccessful(true);
            }
            catch (Exception ex)
            {
                // Any failure, including a version string that Version cannot parse, marks the
                // check unsuccessful. The action is still set to Check below, so CheckCompleted is
                // raised.
                args.setSuccessful(false);
                DebugLog.Log("CheckUpdate failed:" + ex.Message);
            }

            args.setAction(UpdateAction.Check);

            return args;
        }

        /// <summary>
        /// Downloads the update and starts the installer
        /// </summary>
        private AutoUpdateEventArgs Update(AutoUpdateEventArgs args)
        {
            args.setSuccessful(true);

            // && binds tighter than ||, so the download is refused when neither a stable nor a
            // beta version is newer, or when the args hold no server data.
            if (!args.StableUpdateAvailable() && !args.BetaUpdateAvailable() || args.getFoundObject() == null)
            {
                args.setSuccessful(false);
            }
            else
            {
                try
                {
                    WebClient r = new WebClient();

                    string APPLICATION_DIR = Program.GetApplicationName();

                    string downloadUrl = UpdateServerAddress() + APPLICATION_DIR + "/";
                    string fileUrl = string.Empty;
 
                    // The file name comes from the server data for the chosen type; args whose
                    // type is None fail here.
                    switch (args.getUpdateType())
                    {
                        case UpdateTypes.Beta:
                            fileUrl = args.getFoundObject().BetaDownloadUrl;
                            break;
                        case UpdateTypes.Stable:
                            fileUrl = args.getFoundObject().StableDownloadUrl;
                            break;
                        default:
                            args.setSuccessful(false);
                            break;
                    }

                    if (args.isSuccessful())
                    {
                        // The target is the temp directory joined with the server's file name and
                        // fully resolved. The trailing separator keeps a sibling such as Temp2
                        // from passing the prefix test for Temp. Example: "setup.exe" gives
                        // <temp>\setup.exe and is kept, "..\setup.exe" resolves outside and is
                        // rejected, and an empty name resolves to the temp directory itself and is
                        // rejected.
                        string tempDir = Path.GetFullPath(Path.GetTempPath());
                        if (!tempDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            tempDir += Path.DirectorySeparatorChar;

                        string fn = Path.GetFullPath(Path.Combine(tempDir, fileUrl));

                        if (!fn.StartsWith(tempDir, StringComparison.OrdinalIgnoreCase) || fn.Length == tempDir.Length)
                        {
                            DebugLog.Log("Update file name rejected: " + fileUrl);
                            args.setSuccessful(false);
                        }
                        else
                        {
                            // Fetched from server/application/fileName, then started. Success
                            // reflects Process.Start's result, not the installer's outcome.
                            r.DownloadFile(downloadUrl + fileUrl, fn);

                            System.Diagnostics.Process proc = new System.Diagnostics.Process();
                            proc.StartInfo.FileName = fn;

                            args.setSuccessful(proc.Start());
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(ex);
                    args.setSuccessful(false);
                }
            }
            args.setAction(UpdateAction.Download);
            return args;
        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, and the args returned become e.Result for the completion
            // handler. Any other action leaves e.Result null.
            AutoUpdateEventArgs args = (AutoUpdateEventArgs)e.Argument;

            switch (args.GetAction())
            {
                case UpdateAction.Check:
                    e.Result = CheckUpdate(args);
                    break;
                case UpdateAction.Download:
                    e.Result = Update(args);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Asynchronously check for an update
        /// </summary>
        public void CheckForUpdate()
        {
            // A check asked for while the worker is busy is not queued. CheckCompleted fires at
            // once on the caller's thread with AlreadyRunning set and Success false.
            if (!bgWorker.IsBusy)
            {
                AutoUpdateEventArgs checkArgs = new AutoUpdateEventArgs();
                checkArgs.setAction(UpdateAction.Check);
                bgWorker.RunWorkerAsync(checkArgs);
            }
            else
            {
                AutoUpdateEventArgs args = new AutoUpdateEventArgs();
                args.SetAlreadyRunning(true);
                OnCheckCompleted(args);
            }
        }

        /// <summary>
        /// Asynchronously download an update
        /// </summary>
        public void DownloadUpdate(AutoUpdateEventArgs args)
        {
            // Unlike CheckForUpdate, this starts the worker directly, and RunWorkerAsync throws
            // InvalidOperationException while the worker is busy.
            args.setAction(UpdateAction.Download);
            bgWorker.RunWorkerAsync(args);
        }

        protected void OnCheckCompleted(AutoUpdateEventArgs e)
        {
            if (CheckCompletedHandler != null)
                CheckCompletedHandler(this, e);
        }
        protected void OnUpdateCompleted(AutoUpdateEventArgs e)
        {
            if (UpdateCompletedHandler != null)
                UpdateCompletedHandler(this, e);
        }
    }
}
