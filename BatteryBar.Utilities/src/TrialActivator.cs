/// <summary>
/// Runs trial activation on a background worker and reports the outcome in a popup notification.
/// StartTrialActivation creates one shared worker on first use. The worker's DoWork handler calls
/// the license manager's ActivateTrial, and its completion handler receives the response. Starting
/// while a run is still busy shows an error box instead of queuing a second run. On completion,
/// responses that are not Expired go to ShowActivationResult, which builds a popup whose button
/// opens a purchase page. Expired responses produce nothing from the completion path. Any exception
/// raised while handling the result is logged and reported in a message box.
/// </summary>
internal static class TrialActivator {
    
    /// <summary>
    /// Shared by every call. It is created once, so its handlers are attached only once.
    /// </summary>
    private static System.ComponentModel.BackgroundWorker activationWorker;
    
    public static void StartTrialActivation() {
        // Wiring the handlers only inside this block matters. Wiring them on every call would run
        // activation and completion once per attached copy.
        if (TrialActivator.activationWorker == null) {
            TrialActivator.activationWorker = new System.ComponentModel.BackgroundWorker();
            TrialActivator.activationWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(TrialActivator.ActivateInBackground);
            TrialActivator.activationWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(TrialActivator.OnActivationCompleted);
        }
        // BackgroundWorker throws InvalidOperationException if RunWorkerAsync is called while a
        // run is in progress, so a busy worker gets a message instead.
        if (!TrialActivator.activationWorker.IsBusy) {
            TrialActivator.activationWorker.RunWorkerAsync();
        }
        else {
            BatteryBar.Utilities.Controls.MessageBox.Show(BatteryBar.Utilities.Localization.Translate.TrialNotification_InProgress, BatteryBar.Utilities.Localization.Translate.MessageBox_Error);
        }
    }
    
    public static void ShowActivationResult(BatteryBar.Utilities.Licensing.SoapValidationResponse response) {
        LowBatteryPopup popup = new LowBatteryPopup();
        switch (response.ResponseCode) {
            case BatteryBar.Utilities.Licensing.SoapValidationResponseCode.Expired:
                popup.Title(BatteryBar.Utilities.Localization.Translate.TrialNotification_ErrorTitle);
                popup.Message(BatteryBar.Utilities.Localization.Translate.TrialNotification_ExpiredMessage);
                break;
            default:
                popup.Title(BatteryBar.Utilities.Localization.Translate.TrialNotification_ActivatedTitle);
                // Expiration.Value throws when no expiration is set. When reached from
                // OnActivationCompleted, that exception lands in its catch block.
                popup.Message(string.Format(BatteryBar.Utilities.Localization.Translate.TrialNotification_ActivatedMessage, BatteryBar.Utilities.Licensing.LicenseManager.Instance.LicenseData.Expiration.Value.DateTime.ToLocalTime().ToShortDateString()));
                break;
        }
        popup.Icon(BatteryBar.Utilities.Properties.Resources.unlock);
        popup.ConfirmText(BatteryBar.Utilities.Localization.Translate.TrialNotification_LearnMoreButton);
        popup.AddConfirmClicked(new System.EventHandler(TrialActivator.OnLearnMoreClicked));
        popup.CancelText(null);
        popup.ShowButtons(true);
        BatteryBar.Utilities.Controls.Notification.Show(popup);
    }
    
    private static void OnLearnMoreClicked(object sender, System.EventArgs args) {
        try {
            System.Diagnostics.Process.Start("http://www.vendor.example/#purchase");
        }
        catch (System.Exception ex) {
            BatteryBar.Utilities.DebugLog.LogException(BatteryBar.Utilities.DebugLog.LogLevel.Error, ex, null);
            // Only these two exception types are treated as a failure to launch the link, and they
            // are answered with the about message. Any other exception is rethrown with its
            // original stack trace.
            if (ex is System.ComponentModel.Win32Exception || ex is System.IO.FileNotFoundException) {
                BatteryBar.Utilities.Controls.MessageBox.Show(BatteryBar.Utilities.Localization.Translate.TrialNotification_AboutPro, BatteryBar.Utilities.Localization.Translate.BatteryBar_ContextMenu_About, BatteryBar.Utilities.Controls.MessageBoxType.Information);
                return;
            }
            throw;
        }
    }
    
    /// <summary>
    /// Runs on a worker thread. The response goes back to the completion handler through Result,
    /// and no UI is touched here.
    /// </summary>
    private static void ActivateInBackground(object sender, System.ComponentModel.DoWorkEventArgs args) {
        BatteryBar.Utilities.Licensing.SoapValidationResponse response = BatteryBar.Utilities.Licensing.LicenseManager.Instance.ActivateTrial();
        args.Result = response;
    }
    
    private static void OnActivationCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs args) {
        BatteryBar.Utilities.Licensing.SoapValidationResponse response = default;
        System.Exception error = default;
        try {
            // Reading Result rethrows, as TargetInvocationException, any exception ActivateTrial
            // raised in DoWork. Activation failures therefore reach the catch below as well.
            BatteryBar.Utilities.Licensing.SoapValidationResponse result = ((BatteryBar.Utilities.Licensing.SoapValidationResponse)(args.Result));
            response = result;
            if ((response.ResponseCode != BatteryBar.Utilities.Licensing.SoapValidationResponseCode.Expired)) {
                BatteryBar.Utilities.Licensing.SoapValidationResponse activated = ((BatteryBar.Utilities.Licensing.SoapValidationResponse)(args.Result));
                TrialActivator.ShowActivationResult(activated);
            }
        }
        catch (System.Exception ex) {
            error = ex;
            BatteryBar.Utilities.DebugLog.LogException(BatteryBar.Utilities.DebugLog.LogLevel.Critical, error, null);
            BatteryBar.Utilities.Controls.MessageBox.Show(BatteryBar.Utilities.Localization.Translate.TrialNotification_ExceptionOccurred, BatteryBar.Utilities.Localization.Translate.MessageBox_Error);
        }
    }
}
