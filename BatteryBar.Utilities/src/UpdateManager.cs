/*
 * Checks a licensing server for newer stable or beta releases on a BackgroundWorker and, when
 * asked, downloads one through an UpdateDownloadForm. StartUpdateCheck packs a Check action into
 * an UpdateCheckEventArgs, DoWork fills in the latest version and update type, and
 * RunWorkerCompleted routes the result by action to the check-completed or download-requested
 * handlers. Those handlers live in two delegate fields updated with compare-and-swap loops.
 * DownloadUpdate is called separately with a finished check's arguments and resolves the download
 * URL against the base address.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.MelneLin;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Update;
using System.Windows.Forms;
using MessageBox = BatteryBar.Utilities.Controls.MessageBox;
using LicenseManager = BatteryBar.Utilities.Licensing.LicenseManager;

internal sealed class UpdateManager
{
    /// <summary>
    /// Chains to the parameterless constructor first so the worker events are wired before the base
    /// address is set.
    /// </summary>
    public UpdateManager(String updatePath) : this()
    {
        SetBaseAddress(updatePath);
    }
    
    //Variables
    
    private String updatePath;
    /// <summary>
    /// Delegate fields behind the two add/remove method pairs; a null field means no handler is
    /// attached and the matching On method raises nothing.
    /// </summary>
    private EventHandler<UpdateCheckEventArgs> updateCheckCompleted;
    private EventHandler<UpdateCheckEventArgs> updateDownloadRequested;

    /// <summary>
    /// One worker per manager, so at most one check runs at a time; StartUpdateCheck consults
    /// IsBusy before reusing it.
    /// </summary>
    private BackgroundWorker updateBackgroundWorker = new BackgroundWorker();

    //Constructor

    public UpdateManager()
    {
        updateBackgroundWorker.DoWork += new DoWorkEventHandler(UpdateBackgroundWorker_DoWork);
        // Routes the args returned by DoWork by their action; CheckForUpdate always sets the
        // action to Check before returning, so a completed check reaches the check-completed
        // handlers.
        updateBackgroundWorker.RunWorkerCompleted += delegate(Object x, RunWorkerCompletedEventArgs y)
        {
            UpdateCheckEventArgs args = (UpdateCheckEventArgs)y.Result;
            switch (args.GetAction())
            {
                case UpdateAction.Check:
                    OnUpdateCheckCompleted(args);
                    break;
                case UpdateAction.Download:
                    OnUpdateDownloadRequested(args);
                    break;
            }
        };
    }

    //Backing Events
    
    public void AddUpdateDownloadRequestedHandler(EventHandler<UpdateCheckEventArgs> value)
    {
        // Lock-free add: reads the current delegate, builds the combined list and swaps it in only
        // if the field still holds what was read; if another thread changed it in between,
        // CompareExchange returns the newer value and the loop retries with it.
        EventHandler<UpdateCheckEventArgs> current = this.updateDownloadRequested;
        EventHandler<UpdateCheckEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<UpdateCheckEventArgs> combined = (EventHandler<UpdateCheckEventArgs>)Delegate.Combine(previous, value);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<UpdateCheckEventArgs>>(ref this.updateDownloadRequested, combined, previous);
        }
        while (current != previous);
    }
    
    /// <summary>
    /// Same retry loop as the add methods; removing a handler that was never added leaves the list
    /// unchanged.
    /// </summary>
    public void RemoveUpdateDownloadRequestedHandler(EventHandler<UpdateCheckEventArgs> value)
    {
        EventHandler<UpdateCheckEventArgs> current = this.updateDownloadRequested;
        EventHandler<UpdateCheckEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<UpdateCheckEventArgs> remaining = (EventHandler<UpdateCheckEventArgs>)Delegate.Remove(previous, value);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<UpdateCheckEventArgs>>(ref this.updateDownloadRequested, remaining, previous);
        }
        while (current != previous);
    }

    public void AddUpdateCheckCompletedHandler(EventHandler<UpdateCheckEventArgs> value)
    {
        EventHandler<UpdateCheckEventArgs> current = this.updateCheckCompleted;
        EventHandler<UpdateCheckEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<UpdateCheckEventArgs> combined = (EventHandler<UpdateCheckEventArgs>)Delegate.Combine(previous, value);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<UpdateCheckEventArgs>>(ref this.updateCheckCompleted, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveUpdateCheckCompletedHandler(EventHandler<UpdateCheckEventArgs> value)
    {
        EventHandler<UpdateCheckEventArgs> current = this.updateCheckCompleted;
        EventHandler<UpdateCheckEventArgs> previous;
        do
        {
            previous = current;
            EventHandler<UpdateCheckEventArgs> remaining = (EventHandler<UpdateCheckEventArgs>)Delegate.Remove(previous, value);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<UpdateCheckEventArgs>>(ref this.updateCheckCompleted, remaining, previous);
        }
        while (current != previous);
    }

    public String GetBaseAddress()
    {
        return updatePath;
    }

    public void SetBaseAddress(String value)
    {
        // Appends the StringTable suffix only when missing, so a path that already ends with it is
        // not doubled; a null value throws on EndsWith.
        if (value.EndsWith(StringTable.aaa(-1649977991)))
        {
            updatePath = value;
        }
        else
        {
            updatePath = value + StringTable.aaa(-1649977991);
        }
    }

    //Methods
    
    private UpdateCheckEventArgs CheckForUpdate(UpdateCheckEventArgs args)
    {
        // Runs on the worker thread: any exception, including a null or malformed version string
        // rejected by the Version constructor, is caught, logged and recorded as
        // SetDismissed(false).
        LatestVersion data = null;
        LicenseData licenseData = new LicenseData();

        try
        {
            LicenseValidator license = new LicenseValidator();
            String product = StringTable.aaa(-1649943151);
            String versionSdkId = HardwareIdentifier.GetHardwareId();
            // The license key of the currently loaded license is sent with the product entry and
            // hardware ID when asking for the latest version.
            licenseData = LicenseManager.Instance.LicenseData;
            data = license.getLatestVersion(product, versionSdkId, licenseData.LicenseKey);

            DebugLog.LogObject(DebugLog.LogLevel.Info, data);

            args.SetLatestVersion(data);
            // Starts from None so that a stable version that is not newer leaves no update
            // flagged.
            args.SetUpdateTypes(UpdateTypes.None);
            Version latestVersion = new Version(data.StableVersion);
            if (latestVersion > args.GetCurrentVersion())
            {
                ///New version is greater than current version.
                args.SetUpdateTypes(UpdateTypes.Stable);
            }

            // Beta overrides only when beta checks are enabled and the beta is newer than both the
            // running version and the stable release: running 1.0, stable 1.2, beta 1.3 gives
            // Beta; beta 1.1 leaves Stable; running 1.3 with beta 1.3 leaves whatever the stable
            // comparison set.
            if (Setting.Update_CheckForBetaReleases)
            {
                Version latestVersionBeta = new Version(data.BetaVersion);
                if (latestVersionBeta > args.GetCurrentVersion() && latestVersionBeta > latestVersion)
                {
                    args.SetUpdateTypes(UpdateTypes.Beta);
                }
            }

            // True marks a check that completed, with or without an update, as opposed to the
            // false set when it threw.
            args.SetDismissed(true);
        }
        catch (Exception ex)
        {
            args.SetDismissed(false);
            DebugLog.Log(DebugLog.LogLevel.Error, "Update > CheckForUpdate > Error: " + ex.Message);
        }
        // The action is set to Check on both paths so RunWorkerCompleted routes the result to the
        // check-completed handlers.
        args.SetAction(UpdateAction.Check);
        return args;
    }

    private void UpdateBackgroundWorker_DoWork(Object sender, DoWorkEventArgs e)
    {
        UpdateCheckEventArgs args = (UpdateCheckEventArgs)e.Argument;
        switch (args.GetAction())
        {
            case UpdateAction.Check:
                e.Result = CheckForUpdate(args);
                break;
            // Download requests do nothing on the worker and set no Result; downloading is done by
            // DownloadUpdate on the calling thread.
            case UpdateAction.Download:
                break;
            default:
                break;
        }
    }

    public void StartUpdateCheck()
    {
        // Starting a busy BackgroundWorker throws InvalidOperationException, hence the IsBusy
        // check.
        if (updateBackgroundWorker.IsBusy == false)
        {
            UpdateCheckEventArgs args = new UpdateCheckEventArgs();
            args.SetAction(UpdateAction.Check);
            updateBackgroundWorker.RunWorkerAsync(args);
        }
        else
        {
            ///Update check already in progress.
            UpdateCheckEventArgs args = new UpdateCheckEventArgs();
            // While a check is running, handlers are called synchronously on this thread with
            // fresh arguments flagged as update-available.
            args.SetUpdateAvailable(true);
            OnUpdateCheckCompleted(args);
        }
    }

    public void DownloadUpdate(UpdateCheckEventArgs eventArgs)
    {
        // Nothing to download unless the check flagged a stable or beta update and kept the
        // version data; such calls only record SetDismissed(false).
        if ((eventArgs.IsBetaUpdate() || eventArgs.IsStableUpdate()) == false || eventArgs.GetLatestVersion() == null)
        {
            eventArgs.SetDismissed(false);
            return;
        }
        // Relative download paths are resolved against the base address plus a second StringTable
        // segment.
        String baseUrl = GetBaseAddress() + StringTable.aaa(-1649975652);
        String latestDownloadUrl = String.Empty;
        if (eventArgs.GetUpdateTypes() == UpdateTypes.Beta)
        {
            latestDownloadUrl = eventArgs.GetLatestVersion().BetaDownloadUrl;
        }
        else if (eventArgs.GetUpdateTypes() == UpdateTypes.Stable)
        {
            latestDownloadUrl = eventArgs.GetLatestVersion().StableDownloadUrl;
        }
        if (String.IsNullOrEmpty(latestDownloadUrl) == false)
        {
            Uri downloadFile = null;
            if (latestDownloadUrl.ToUpperInvariant().StartsWith("HTTP://") || latestDownloadUrl.ToUpperInvariant().StartsWith("HTTPS://") || latestDownloadUrl.ToUpperInvariant().StartsWith("FTP://"))
            {
                downloadFile = new Uri(latestDownloadUrl);
            }
            else
            {
                downloadFile = new Uri(baseUrl + latestDownloadUrl);
            }

            // The form is shown before handlers are attached, but StartDownload is called last, so
            // every handler is in place before the download can complete or fail.
            UpdateDownloadForm dialog = new UpdateDownloadForm();
            dialog.Show();
            // On completion the form stays open and only switches its status text to the
            // install-in-progress message.
            dialog.AddCompleted(delegate(Object sender, EventArgs args)
            {
                ((UpdateDownloadForm)sender).SetStatusText(Translate.Update_InstallInProgress);
            });
            // A failed download closes the form before the error box appears.
            dialog.AddFailed(delegate(Object sender, EventArgs args)
            {
                ((Form)sender).Close();
                MessageBox.Show(Translate.Update_ErrorDownloading, Translate.Update_BatteryBarUpdate, MessageBoxType.Error);
            });
            // Dismissal closes the form and shows the informational message from
            // UpdateManager_DownloadComplete.
            dialog.AddDismissed(new EventHandler<EventArgs>(UpdateManager_DownloadComplete));
            dialog.StartDownload(downloadFile, eventArgs.GetCurrentVersion());
        }
    }

    private void UpdateManager_DownloadComplete(Object sender, EventArgs e)
    {
        ((Form)sender).Close();
        MessageBox.Show(StringTable.aaa(-1649975648), StringTable.aaa(-1649975805), MessageBoxType.Information);
    }

    protected void OnUpdateDownloadRequested(UpdateCheckEventArgs e)
    {
        // Called only from the worker's completion handler when the returned action is Download.
        if (this.updateDownloadRequested != null)
        {
            this.updateDownloadRequested(this, e);
        }
    }
    protected void OnUpdateCheckCompleted(UpdateCheckEventArgs e)
    {
        // Raises synchronously on the caller's thread, from RunWorkerCompleted after a check or
        // from StartUpdateCheck when a check is already running.
        if (this.updateCheckCompleted != null)
        {
            this.updateCheckCompleted(this, e);
        }
    }
}
