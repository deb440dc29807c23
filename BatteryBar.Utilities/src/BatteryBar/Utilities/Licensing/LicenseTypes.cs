using System;
using System.Text;

namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// What the stored licence entitles to; None until a licence is validated.
    /// </summary>
    public enum LicenseType { None, Trial, Registered, Expired, Free, Invalid }

    /// <summary>
    /// Why a licence failed validation; Valid and NoResponse are not failures.
    /// </summary>
    public enum LicensingFailureReason { Valid, NoResponse, InvalidSignature, TrialExpired, LicenseExpired, InvalidGUID, InvalidSerialNumber }

    /// <summary>
    /// The licence service's answers; the names are the Status texts the service sends.
    /// </summary>
    public enum SoapValidationResponseCode { Unknown, Success, Expired, InvalidGUID, InvalidSerialNumber, AccessDenied, DatabaseError, ConnectionError, InvalidRequest }

    public class ValidationFailedEventArgs : EventArgs
    {
        private readonly LicensingFailureReason _reason;

        public ValidationFailedEventArgs(LicensingFailureReason reason)
        {
            _reason = reason;
        }

        public LicensingFailureReason Reason { get { return _reason; } }
    }

    public class LicenseValidationEventArgs : ValidationFailedEventArgs
    {
        private readonly SoapValidationResponse _response;

        public LicenseValidationEventArgs(LicensingFailureReason reason, SoapValidationResponse response)
            : base(reason)
        {
            _response = response;
        }

        public SoapValidationResponse Response { get { return _response; } }
    }

    /// <summary>
    /// The licence service's answer to one call.
    /// </summary>
    public struct SoapValidationResponse
    {
        public SoapValidationResponseCode ResponseCode { get; set; }

        public string Username { get; set; }

        public string Signature { get; set; }

        public Timestamp? Expiration { get; set; }

        public Exception Error { get; set; }
    }

    /// <summary>
    /// A moment in Unix seconds (UTC), as the licence service sends it.
    /// </summary>
    public struct Timestamp
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly int _unixTimestamp;

        public Timestamp(int unixTimestamp)
        {
            _unixTimestamp = unixTimestamp;
        }

        public Timestamp(DateTime dateTime)
        {
            _unixTimestamp = (int)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public int UnixTimestamp { get { return _unixTimestamp; } }

        public DateTime DateTime { get { return Epoch.AddSeconds(_unixTimestamp); } }
    }

    internal static class LicenseStrings
    {
        /// <summary>
        /// The licence key of a trial.
        /// </summary>
        public const string Trial = "TRIAL";
    }

    /// <summary>
    /// The product's signing identity. The code holds no key to check a licence signature with,
    /// so no signature is accepted. ajw is a value whose name the code hides: it decodes nothing
    /// and gives empty text.
    /// </summary>
    internal static class ProductIdentity
    {
        public static bool SignatureIsValid(LicenseData data)
        {
            return false;
        }

        public static string ajw()
        {
            return string.Empty;
        }
    }

    internal static class StringEncoding
    {
        /// <summary>
        /// Reads text whose characters are the bytes of UTF-8 text (as a Latin-1 transport
        /// delivers it) back as the UTF-8 text; other text is returned unchanged.
        /// </summary>
        public static string ConvertCharToByte(string text)
        {
            if (text == null)
                return null;
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 0xFF)
                    return text;
                bytes[i] = (byte)text[i];
            }
            try
            {
                return new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (ArgumentException)
            {
                return text;
            }
        }
    }
}
