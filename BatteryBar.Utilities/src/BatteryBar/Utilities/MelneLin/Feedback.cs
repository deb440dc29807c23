using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace BatteryBar.Utilities.MelneLin
{
  [DebuggerStepThrough(), System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.20506.1")]
  [WebServiceBinding(Name = "FeedbackBinding", Namespace = "http://melnelin.example/LicenseManager")]
  internal class Feedback : SoapHttpClientProtocol
  {
    private SendOrPostCallback submitFeedbackOperationCompleted;

    private bool useDefaultCredentialsSetExplicitly;

    public Feedback()
    {
      this.Url = global::BatteryBar.Utilities.Properties.Settings.Default.Utilities_Code_MelneLin_Feedback_Feedback;
      if (this.IsLocalFileSystemWebService(this.Url))
      {
        UseDefaultCredentials = true;
        useDefaultCredentialsSetExplicitly = false;
      }
      else
      {
        useDefaultCredentialsSetExplicitly = true;
      }
    }

    public new string Url
    {
      get
      {
        return base.Url;
      }
      set
      {
        if (IsLocalFileSystemWebService(base.Url) &&
          !useDefaultCredentialsSetExplicitly &&
          !IsLocalFileSystemWebService(value))
        {
          base.UseDefaultCredentials = false;
        }
        base.Url = value;
      }
    }

    public new bool UseDefaultCredentials
    {
      get
      {
        return base.UseDefaultCredentials;
      }
      set
      {
        base.UseDefaultCredentials = value;
        useDefaultCredentialsSetExplicitly = true;
      }
    }

    [SoapRpcMethod("http://melnelin.example/LicenseManager#submitFeedback", RequestNamespace = "http://melnelin.example/LicenseManager", ResponseNamespace = "http://melnelin.example/LicenseManager")]
    [return: SoapElement("return")]
    [TraceExtension("submitFeedback")]
    public string submitFeedback(string program, string licenseKey, string hardwareID, string name, string email, string type, string version, string comments, string errorLog)
    {
      object[] results = this.Invoke("submitFeedback", new object[] {
                        program,
                        licenseKey,
                        hardwareID,
                        name,
						email,
                        type,
                        version,
                        comments,
                        errorLog});
      return ((string)(results[0]));
    }

    public void submitFeedbackAsync(string program, string licenseKey, string hardwareID, string name, string email, string type, string version, string comments, string errorLog)
    {
      this.submitFeedbackAsync(program, licenseKey, hardwareID, name, email, type, version, comments, errorLog, null);
    }

    public void submitFeedbackAsync(string program, string licenseKey, string hardwareID, string name, string email, string type, string version, string comments, string errorLog, object userState)
    {
      if ((this.submitFeedbackOperationCompleted == null))
      {
        this.submitFeedbackOperationCompleted = new SendOrPostCallback(this.OnsubmitFeedbackOperationCompleted);
      }
      this.InvokeAsync("submitFeedback", new object[] {
                        program,
                        licenseKey,
                        hardwareID,
                        name,
						email,
                        type,
                        version,
                        comments,
                        errorLog}, this.submitFeedbackOperationCompleted, userState);
    }

    private void OnsubmitFeedbackOperationCompleted(object arg)
    {
      if ((this.submitFeedbackCompleted != null))
      {
        InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
        this.submitFeedbackCompleted(this, new submitFeedbackCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
      }
    }

    public new void CancelAsync(object userState)
    {
      base.CancelAsync(userState);
    }

    private bool IsLocalFileSystemWebService(string url)
    {
      if (((url == null) ||
        (url == string.Empty)))
      {
        return false;
      }
      Uri wsUri = new Uri(url);
      if (((wsUri.Port >= 1024) &&
        (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
      {
        return true;
      }
      return false;
    }

    public event submitFeedbackCompletedEventHandler submitFeedbackCompleted;
  }

  [DebuggerStepThrough(), System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.4927")]
  public class getLatestVersionCompletedEventArgs : AsyncCompletedEventArgs
  {
    private object[] results;

    internal getLatestVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
      base(exception, cancelled, userState)
    {
      this.results = results;
    }

    public LatestVersion Result
    {
      get
      {
        RaiseExceptionIfNecessary();
        return ((LatestVersion)(results[0]));
      }
    }
  }

  [DebuggerStepThrough(), System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.4927")]
  public class checkTrialStatusCompletedEventArgs : AsyncCompletedEventArgs
  {
    private object[] results;

    internal checkTrialStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
      base(exception, cancelled, userState)
    {
      this.results = results;
    }

    public TrialStatus Result
    {
      get
      {
        RaiseExceptionIfNecessary();
        return ((TrialStatus)(results[0]));
      }
    }
  }
}


namespace BatteryBar.Utilities.MelneLin.License
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.21006.1")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://melnelin.example/soap/license.php")]
  public class License
  {

    private string statusField;

    private string usernameField;

    private string signatureField;

    private System.Nullable<int> expirationField;

    public string Status
    {
      get
      {
        return this.statusField;
      }
      set
      {
        this.statusField = value;
      }
    }

    public string Username
    {
      get
      {
        return this.usernameField;
      }
      set
      {
        this.usernameField = value;
      }
    }

    public string Signature
    {
      get
      {
        return this.signatureField;
      }
      set
      {
        this.signatureField = value;
      }
    }

    [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
    public System.Nullable<int> Expiration
    {
      get
      {
        return this.expirationField;
      }
      set
      {
        this.expirationField = value;
      }
    }
  }
}
