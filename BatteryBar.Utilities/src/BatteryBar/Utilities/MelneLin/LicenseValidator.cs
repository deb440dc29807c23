using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace BatteryBar.Utilities.MelneLin
{
    internal delegate void submitFeedbackCompletedEventHandler(object sender, submitFeedbackCompletedEventArgs e);

    internal class submitFeedbackCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal submitFeedbackCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return ((string)(results[0]));
            }
        }
    }

    /// <summary>
    /// The update service's client: asks for the latest stable and beta versions.
    /// </summary>
    [WebServiceBinding(Name = "LicenseValidatorBinding", Namespace = "http://melnelin.example/LicenseManager")]
    internal class LicenseValidator : SoapHttpClientProtocol
    {
        public LicenseValidator()
        {
            this.Url = global::BatteryBar.Utilities.Properties.Settings.Default.Utilities_Code_MelneLin_LicenseValidator;
        }

        [SoapRpcMethod("http://melnelin.example/LicenseManager#getLatestVersion", RequestNamespace = "http://melnelin.example/LicenseManager", ResponseNamespace = "http://melnelin.example/LicenseManager")]
        [return: SoapElement("return")]
        public LatestVersion getLatestVersion(string program, string hardwareID, string licenseKey)
        {
            object[] results = this.Invoke("getLatestVersion", new object[] { program, hardwareID, licenseKey });
            return ((LatestVersion)(results[0]));
        }
    }

    /// <summary>
    /// The latest stable and beta versions and the files to download for them.
    /// </summary>
    [Serializable]
    [SoapType(Namespace = "http://melnelin.example/LicenseManager")]
    public class LatestVersion
    {
        public string StableVersion { get; set; }

        public string BetaVersion { get; set; }

        public string StableDownloadUrl { get; set; }

        public string BetaDownloadUrl { get; set; }
    }

    /// <summary>
    /// The trial status the old service call answered with.
    /// </summary>
    [Serializable]
    [SoapType(Namespace = "http://melnelin.example/LicenseManager")]
    public class TrialStatus
    {
        public string Status { get; set; }

        public int? DaysRemaining { get; set; }

        public DateTime? Date { get; set; }
    }
}
