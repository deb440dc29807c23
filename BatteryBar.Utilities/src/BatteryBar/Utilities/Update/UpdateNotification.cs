using System;
using System.Diagnostics;
using System.ComponentModel;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Properties;

namespace BatteryBar.Utilities.Update
{
    /// <summary>
    /// Shows at most one update popup at a time and forwards its two buttons to the install and
    /// read-more events.
    /// </summary>
    internal class UpdateNotification
    {
        // The update event passed with the notification
        private EventHandler InstallUpdateEvent;
        // The more information event passed with the notification
        private EventHandler ReadMoreEvent;

        // Whether or not a notification is being show at the moment
        private bool IsShowingNotification;

        // An external link to detailed information
        private string ExternalReadMoreLink;

        // The handler used when no install handler is attached
        private static EventHandler NoEvent;

        /// <summary>
        /// Constructor for the notification using no custom event handlers
        /// </summary>
        public UpdateNotification()
        {
            // The no-op handler is shared by every instance, so an install click with no
            // subscriber still has a delegate to invoke.
            if (NoEvent == null)
                NoEvent = new EventHandler(NoEventHandler);
            // Starting from the no-op handler means ClickInstallUpdate can invoke the delegate
            // without a null check; removing every subscriber leaves the no-op in place.
            InstallUpdateEvent = NoEvent;
        }

        // An event to install updates
        public event EventHandler InstallUpdateClicked
        {
            add { InstallUpdateEvent += value; }
            remove { InstallUpdateEvent -= value; }
        }

        // An event to read more information
        public event EventHandler ReadMoreClicked
        {
            add { ReadMoreEvent += value; }
            remove { ReadMoreEvent -= value; }
        }

        /// <summary>
        /// Displays the passed update for the user to read, view, or install
        /// </summary>
        /// <param name="type">The type of update to show</param>
        /// <param name="newVersion">The version of the new update to show</param>
        /// <param name="newVersionDate">The date of the new software version</param>
        /// <param name="info">A short description of the update</param>
        /// <param name="externalLink">A link to external information</param>
        public void Show(UpdateTypes type, Version newVersion, DateTime newVersionDate, string info, string externalLink)
        {
            // Confirm that we are not already showing an update
            if (IsShowingNotification)
                return;

            // This flag is set here and never reset in this class, so each instance shows only one
            // popup in its lifetime.
            IsShowingNotification = true;

            // Store the external link for later
            ExternalReadMoreLink = externalLink;

            // Create the new notification and show it
            NotificationPopup update = new NotificationPopup();
            update.Button1Clicked += new EventHandler(ClickInstallUpdate);
            // A read-more subscriber takes over completely; the stored link is opened only when
            // nobody has subscribed.
            update.Button2Clicked += (sender, e) =>
            {
                // Check which function should be executed
                if (ReadMoreEvent == null)
                {
                    // If the link isn't null and is a web link then open it
                    if (!string.IsNullOrEmpty(ExternalReadMoreLink) && ExternalReadMoreLink.StartsWith(Program.WebsiteHomepage))
                    {
                        // The link is opened only when it starts with the program's homepage, so
                        // any other address is ignored without a message.
                        try
                        {
                            Process.Start(ExternalReadMoreLink);
                        } // If there's an error (unlikely) open up a message box with the error
                        catch (Exception ex)
                        {
                            // Only failures to launch the link are reported to the user; any other
                            // exception is rethrown.
                            if (ex is Win32Exception || ex is System.IO.FileNotFoundException)
                                MessageBox.Show(string.Format(Translate.Update_NotificationErrorOpeningLink, ExternalReadMoreLink), Translate.Update_NotificationReadMore);
                            else
                                throw;
                        }
                    }
                }
                else
                    ReadMoreEvent(this, EventArgs.Empty);
                return;
            };

            // Update the main program's look to match that of the update type
            switch (type)
            {
                case UpdateTypes.Stable:
                    // Check if we should display a custom message on the choice screen
                    if (!string.IsNullOrEmpty(info))
                        update.AddChoiceText(Translate.Update_NotificationImportant + info);

                    // Build the notification popup with the important image
                    update.ChoiceImage = Resources.upgrade32;
                    break;

                // The beta warning is added before the custom text.
                case UpdateTypes.Beta:
                    // Build the notification popup with the important and beta warning messages prepended
                    update.AddChoiceText(Translate.Update_NotificationBetaWarning);
                    // Check if we should display a custom message on the choice screen
                    if (!string.IsNullOrEmpty(info))
                        update.AddChoiceText(Translate.Update_NotificationImportant + info);

                    update.ChoiceImage = Resources.upgrade32_beta;
                    break;

                // No image or extra text is added, but the title and buttons below are still set
                // and the popup is shown.
                case UpdateTypes.None:
                    break;
            }

            // Add the update title and text
            update.Title = string.Format(Translate.Update_NotificationTitle, newVersion.Major, newVersion.Minor, newVersion.Build);
            update.Button1Text = Translate.Update_NotificationInstallUpdate;
            update.Button2Text = Translate.Update_NotificationReadMore;
            update.IsUpdatePopup = true;
            // Resize after all text is set so the popup fits its final content.
            update.AdjustSize();
            Notification.ShowNotificationPopup(update);
        }

        private void ClickInstallUpdate(object sender, EventArgs e)
        {
            // Raise event
            InstallUpdateEvent(this, EventArgs.Empty);
        }

        // An event handler for when an update notification is shown without any event handlers
        private static void NoEventHandler(object sender, EventArgs e) { }
    }
}
