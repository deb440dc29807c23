using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Localization;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// Notices in the corner of the screen above the taskbar; they stay until closed.
    /// </summary>
    public static class Notification
    {
        public static void Show(string title, string message, Image icon)
        {
            LowBatteryPopup body = new LowBatteryPopup();
            body.Title(title);
            body.Message(message);
            body.Icon(icon);
            body.ShowButtons(false);
            Show(body);
        }

        internal static Popup Show(LowBatteryPopup body)
        {
            body.RefreshLayout();
            Popup popup = new Popup(body);
            popup.AutoClose = false;
            popup.FocusOnOpen = false;
            // The notice is disposed with the meter that shows it, while the display is still there.
            if (Settings.Setting.BatteryBar != null)
            {
                Settings.Setting.BatteryBar.Disposed += delegate { popup.Dispose(); };
            }
            popup.Size = body.Size;
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            popup.Show(new Point(screen.Right - popup.Width, screen.Bottom - popup.Height));
            return popup;
        }
    }

    /// <summary>
    /// The notice after an unhandled error; its button sends the error details.
    /// </summary>
    public static class ErrorNotification
    {
        public static void Show()
        {
            SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
            LowBatteryPopup body = new LowBatteryPopup();
            body.Title(Translate.ErrorNotification_Title);
            body.Message(Translate.ErrorNotification_Message + Environment.NewLine + DebugLog.LastError);
            body.Icon(Properties.Resources.error);
            body.ConfirmText(Translate.ErrorNotification_SubmitErrorReport);
            body.CancelText(null);
            body.ShowButtons(true);
            // The confirm handler runs off the UI thread, so the form is opened back on it.
            body.AddConfirmClicked(delegate { context.Post(delegate { new FeedbackForm().Show(Settings.Setting.BatteryBar, FeedbackForm.FeedbackTypes.Critical); }, null); });
            Notification.Show(body);
        }
    }
}
