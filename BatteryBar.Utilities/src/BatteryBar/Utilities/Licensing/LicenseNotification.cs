using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Localization;

namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Tells the user why the licence failed.
    /// </summary>
    public static class LicenseNotification
    {
        public static void Show(LicensingFailureReason reason)
        {
            string message;
            switch (reason)
            {
                case LicensingFailureReason.TrialExpired: message = Translate.License_Error_TrialExpired; break;
                case LicensingFailureReason.LicenseExpired: message = Translate.License_Error_ExpiredKey; break;
                case LicensingFailureReason.InvalidSignature: message = Translate.License_Error_InvalidSignature; break;
                case LicensingFailureReason.InvalidGUID: message = Translate.License_Error_InvalidMachine; break;
                case LicensingFailureReason.InvalidSerialNumber: message = Translate.License_Error_InvalidKey; break;
                default: message = Translate.License_LicensingError; break;
            }
            Notification.Show(Translate.License_Error_LicenseExpiredTitle, message, Properties.Resources.unlock);
        }
    }
}
