/// <summary>
/// Shows at most one update notification per instance and raises two events for the popup's
/// buttons. The dismissed event starts with a shared no-op handler, so it can always be invoked.
/// The linkRequested event starts null. OnReadMoreClicked uses that null to choose between raising
/// the event and opening the stored link itself. Subscriptions change through compare-and-swap
/// loops, so concurrent adds and removes do not overwrite each other. ShowUpdate picks the message
/// and icon from the update type, remembers the link, and hands the finished popup to the
/// notification display.
/// </summary>
internal sealed class UpdateNotifier {
    
    private System.EventHandler dismissed;
    
    private System.EventHandler linkRequested;
    
    /// <summary>
    /// Set by ShowUpdate and never cleared here, so later ShowUpdate calls on the same instance
    /// return at once.
    /// </summary>
    private bool isShown;
    
    /// <summary>
    /// Kept for the read-more click, because the click handler receives no link argument.
    /// </summary>
    private string linkUrl;
    
    public UpdateNotifier() {
        System.EventHandler handler;
        // Every instance shares one cached no-op delegate. The unlocked check-then-set may let two
        // threads each create one, which only costs an extra allocation.
        handler = UpdateNotifier.HandlerCache.cachedHandler;
        if ((handler == null)) {
            handler = new System.EventHandler(UpdateNotifier.HandlerCache.Instance.NoOp);
            UpdateNotifier.HandlerCache.cachedHandler = handler;
        }
        // Starting from the no-op lets the cancel lambda in ShowUpdate call Invoke without a null
        // check.
        this.dismissed = handler;
    }
    
    public void AddDismissed(System.EventHandler handler) {
        System.EventHandler current;
        current = this.dismissed;
        System.EventHandler previous;
        // Reads the current list and builds a new combined list; delegates are immutable.
        // CompareExchange swaps it in only if the field still holds the value read. If another
        // thread changed the field, the returned value differs and the loop retries from it.
        do {
            previous = current;
            System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(previous, handler)));
            current = System.Threading.Interlocked.CompareExchange(ref this.dismissed, combined, previous);
        }
        while ((current != previous));
    }
    
    public void RemoveDismissed(System.EventHandler handler) {
        System.EventHandler current;
        current = this.dismissed;
        System.EventHandler previous;
        do {
            previous = current;
            // Delegate.Remove drops the last matching occurrence of the handler. Removing a
            // handler that is not subscribed leaves the list unchanged and ends the loop on the
            // first pass.
            System.EventHandler remaining = ((System.EventHandler)(System.Delegate.Remove(previous, handler)));
            current = System.Threading.Interlocked.CompareExchange(ref this.dismissed, remaining, previous);
        }
        while ((current != previous));
    }
    
    public void AddLinkRequested(System.EventHandler handler) {
        System.EventHandler current;
        current = this.linkRequested;
        System.EventHandler previous;
        do {
            previous = current;
            // linkRequested starts null, and Combine(null, handler) returns handler itself, so the
            // first subscriber needs no special case.
            System.EventHandler combined = ((System.EventHandler)(System.Delegate.Combine(previous, handler)));
            current = System.Threading.Interlocked.CompareExchange(ref this.linkRequested, combined, previous);
        }
        while ((current != previous));
    }
    
    public void RemoveLinkRequested(System.EventHandler handler) {
        System.EventHandler current;
        current = this.linkRequested;
        System.EventHandler previous;
        do {
            previous = current;
            // Removing the last subscriber sets the field back to null, which turns the built-in
            // link opening in OnReadMoreClicked back on.
            System.EventHandler remaining = ((System.EventHandler)(System.Delegate.Remove(previous, handler)));
            current = System.Threading.Interlocked.CompareExchange(ref this.linkRequested, remaining, previous);
        }
        while ((current != previous));
    }
    
    public void ShowUpdate(BatteryBar.Utilities.Update.UpdateTypes updateType, System.Version version, System.DateTime releaseDate, string changes, string link) {
        if (this.isShown) {
            return;
        }
        this.isShown = true;
        this.linkUrl = link;
        LowBatteryPopup popup = new LowBatteryPopup();
        // The cancel button raises dismissed. Its label is set below to the install-update text.
        popup.AddCancelClicked(new System.EventHandler(((object sender, System.EventArgs args) => {
                    this.dismissed.Invoke(this, System.EventArgs.Empty);
                })));
        popup.AddConfirmClicked(new System.EventHandler(this.OnReadMoreClicked));
        switch (updateType) {
            case BatteryBar.Utilities.Update.UpdateTypes.Stable:
                // For stable updates the message is a newline followed by the changes. With empty
                // changes no message is set.
                if ((string.IsNullOrEmpty(changes) == false)) {
                    popup.Message((System.Environment.NewLine + changes));
                }
                popup.Icon(BatteryBar.Utilities.Properties.Resources.upgrade32);
                break;
            case BatteryBar.Utilities.Update.UpdateTypes.Beta:
                popup.Message(BatteryBar.Utilities.Localization.Translate.Update_NotificationBetaWarning);
                if ((string.IsNullOrEmpty(changes) == false)) {
                    // For beta updates the localized warning stays first. The fixed English
                    // warning and the change list follow, separated by blank lines.
                    popup.Message(((popup.Message() 
                                + (System.Environment.NewLine + (System.Environment.NewLine + ("Warning: This update is a work-in-progress and may contain bugs or incomplete features." + (System.Environment.NewLine + (System.Environment.NewLine + ("Changes contained in this update:" + (System.Environment.NewLine + changes))))))))));
                }
                popup.Icon(BatteryBar.Utilities.Properties.Resources.upgrade32_beta);
                break;
            // None sets neither message nor icon, so only the title and buttons are filled in.
            case BatteryBar.Utilities.Update.UpdateTypes.None:
                break;
        }
        popup.Title(string.Format(BatteryBar.Utilities.Localization.Translate.Update_NotificationTitle, version.Major, version.Minor, version.Build));
        popup.CancelText(BatteryBar.Utilities.Localization.Translate.Update_NotificationInstallUpdate);
        popup.ConfirmText(BatteryBar.Utilities.Localization.Translate.Update_NotificationReadMore);
        popup.ShowButtons(true);
        popup.RefreshLayout();
        BatteryBar.Utilities.Controls.Notification.Show(popup);
    }
    
    private void OnReadMoreClicked(object sender, System.EventArgs args) {
        if ((this.linkRequested == null)) {
            if (((string.IsNullOrEmpty(this.linkUrl) == false) 
                        && (this.linkUrl.StartsWith("http://") || this.linkUrl.StartsWith("https://")))) {
                try {
                    System.Diagnostics.Process.Start(this.linkUrl);
                }
                catch (System.Exception ex) when (ex is System.ComponentModel.Win32Exception || ex is System.IO.FileNotFoundException) {
                    BatteryBar.Utilities.Controls.MessageBox.Show(string.Format(BatteryBar.Utilities.Localization.Translate.Update_NotificationErrorOpeningLink, this.linkUrl), BatteryBar.Utilities.Localization.Translate.Update_NotificationReadMore);
                }
            }
        }
        else {
            this.linkRequested.Invoke(this, System.EventArgs.Empty);
        }
    }
    
    /// <summary>
    /// Holds the shared no-op target and the delegate that is cached for it.
    /// </summary>
    private sealed class HandlerCache {
        
        public static System.EventHandler cachedHandler;
        
        public static readonly UpdateNotifier.HandlerCache Instance = new UpdateNotifier.HandlerCache();
        
        internal void NoOp(object sender, System.EventArgs args) {
        }
    }
}
