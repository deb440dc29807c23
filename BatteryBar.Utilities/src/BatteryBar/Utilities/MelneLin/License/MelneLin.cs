namespace BatteryBar.Utilities.MelneLin.License {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.21006.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="LicenseManagerBinding", Namespace="http://melnelin.com/soap/license.php")]
    internal class LicenseManager : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback RegisterOperationCompleted;
        private System.Threading.SendOrPostCallback ValidateOperationCompleted;
        private System.Threading.SendOrPostCallback ActivateTrialOperationCompleted;
        private System.Threading.SendOrPostCallback DeactivateLicenseOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;
        public LicenseManager() {
            this.Url = global::BatteryBar.Utilities.Properties.Settings.Default.Utilities_Code_MelneLin_License_LicenseManager;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        protected override System.Net.WebRequest GetWebRequest(Uri uri)
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)base.GetWebRequest(uri);
            request.KeepAlive = false;
            request.ProtocolVersion = System.Net.HttpVersion.Version10;
            return request;
        }
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        // Event handlers
        private RegisterCompletedEventHandler registerCompleted;
        private ValidateCompletedEventHandler validateCompleted;
        private ActivateTrialCompletedEventHandler activateTrialCompleted;
        private DeactivateLicenseCompletedEventHandler deactivateLicenseCompleted;
        public event RegisterCompletedEventHandler RegisterCompleted {
            add {
                RegisterCompletedEventHandler h = registerCompleted;
                RegisterCompletedEventHandler nh;
                do {
                    nh = h;
                    RegisterCompletedEventHandler uh = (RegisterCompletedEventHandler)System.Delegate.Combine(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref registerCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
            remove {
                RegisterCompletedEventHandler h = registerCompleted;
                RegisterCompletedEventHandler nh;
                do {
                    nh = h;
                    RegisterCompletedEventHandler uh = (RegisterCompletedEventHandler)System.Delegate.Remove(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref registerCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
        }
        
        public event ValidateCompletedEventHandler ValidateCompleted {
            add {
                ValidateCompletedEventHandler h = validateCompleted;
                ValidateCompletedEventHandler nh;
                do {
                    nh = h;
                    ValidateCompletedEventHandler uh = (ValidateCompletedEventHandler)System.Delegate.Combine(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref validateCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
            remove {
                ValidateCompletedEventHandler h = validateCompleted;
                ValidateCompletedEventHandler nh;
                do {
                    nh = h;
                    ValidateCompletedEventHandler uh = (ValidateCompletedEventHandler)System.Delegate.Remove(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref validateCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
        }
        
        public event ActivateTrialCompletedEventHandler ActivateTrialCompleted {
            add {
                ActivateTrialCompletedEventHandler h = activateTrialCompleted;
                ActivateTrialCompletedEventHandler nh;
                do {
                    nh = h;
                    ActivateTrialCompletedEventHandler uh = (ActivateTrialCompletedEventHandler)System.Delegate.Combine(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref activateTrialCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
            remove {
                ActivateTrialCompletedEventHandler h = activateTrialCompleted;
                ActivateTrialCompletedEventHandler nh;
                do {
                    nh = h;
                    ActivateTrialCompletedEventHandler uh = (ActivateTrialCompletedEventHandler)System.Delegate.Remove(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref activateTrialCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
        }
        
        public event DeactivateLicenseCompletedEventHandler DeactivateLicenseCompleted {
            add {
                DeactivateLicenseCompletedEventHandler h = deactivateLicenseCompleted;
                DeactivateLicenseCompletedEventHandler nh;
                do {
                    nh = h;
                    DeactivateLicenseCompletedEventHandler uh = (DeactivateLicenseCompletedEventHandler)System.Delegate.Combine(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref deactivateLicenseCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
            remove {
                DeactivateLicenseCompletedEventHandler h = deactivateLicenseCompleted;
                DeactivateLicenseCompletedEventHandler nh;
                do {
                    nh = h;
                    DeactivateLicenseCompletedEventHandler uh = (DeactivateLicenseCompletedEventHandler)System.Delegate.Remove(nh, value);
                    h = System.Threading.Interlocked.CompareExchange(ref deactivateLicenseCompleted, uh, nh);
                } while ((object)h != (object)nh);
            }
        }
        
        [TraceExtensionAttribute("Register")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://melnelin.com/soap/license.php#Register", RequestNamespace="http://melnelin.com/soap/license.php", ResponseNamespace="http://melnelin.com/soap/license.php")]
        public License Register(string auth, string program, string key, string machineID, string guid) {
            object[] results = this.Invoke("Register", new object[] {
                        auth,
                        program,
                        key,
                        machineID,
                        guid});
            return ((License)(results[0]));
        }
        
        public void RegisterAsync(string auth, string program, string key, string machineID, string guid) {
            this.RegisterAsync(auth, program, key, machineID, guid, null);
        }
        
        public void RegisterAsync(string auth, string program, string key, string machineID, string guid, object userState) {
            if ((this.RegisterOperationCompleted == null)) {
                this.RegisterOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRegisterOperationCompleted);
            }
            this.InvokeAsync("Register", new object[] {
                        auth,
                        program,
                        key,
                        machineID,
                        guid}, this.RegisterOperationCompleted, userState);
        }
        
        private void OnRegisterOperationCompleted(object arg) {
            if ((this.registerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.registerCompleted(this, new RegisterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [TraceExtensionAttribute("Validate")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://melnelin.com/soap/license.php#Validate", RequestNamespace="http://melnelin.com/soap/license.php", ResponseNamespace="http://melnelin.com/soap/license.php")]
        public License Validate(string auth, string program, string key, string guid) {
            object[] results = this.Invoke("Validate", new object[] {
                        auth,
                        program,
                        key,
                        guid});
            return ((License)(results[0]));
        }
        
        public void ValidateAsync(string auth, string program, string key, string guid) {
            this.ValidateAsync(auth, program, key, guid, null);
        }
        
        public void ValidateAsync(string auth, string program, string key, string guid, object userState) {
            if ((this.ValidateOperationCompleted == null)) {
                this.ValidateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateOperationCompleted);
            }
            this.InvokeAsync("Validate", new object[] {
                        auth,
                        program,
                        key,
                        guid}, this.ValidateOperationCompleted, userState);
        }
        
        private void OnValidateOperationCompleted(object arg) {
            if ((this.validateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateCompleted(this, new ValidateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [TraceExtensionAttribute("ActivateTrial")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://melnelin.com/soap/license.php#ActivateTrial", RequestNamespace="http://melnelin.com/soap/license.php", ResponseNamespace="http://melnelin.com/soap/license.php")]
        public License ActivateTrial(string auth, string program, string guid, int expiration) {
            object[] results = this.Invoke("ActivateTrial", new object[] {
                        auth,
                        program,
                        guid,
                        expiration});
            return ((License)(results[0]));
        }
        
        public void ActivateTrialAsync(string auth, string program, string guid, int expiration) {
            this.ActivateTrialAsync(auth, program, guid, expiration, null);
        }
        
        public void ActivateTrialAsync(string auth, string program, string guid, int expiration, object userState) {
            if ((this.ActivateTrialOperationCompleted == null)) {
                this.ActivateTrialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateTrialOperationCompleted);
            }
            this.InvokeAsync("ActivateTrial", new object[] {
                        auth,
                        program,
                        guid,
                        expiration}, this.ActivateTrialOperationCompleted, userState);
        }
        
        private void OnActivateTrialOperationCompleted(object arg) {
            if ((this.activateTrialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.activateTrialCompleted(this, new ActivateTrialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [TraceExtensionAttribute("DeactivateLicense")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://melnelin.com/soap/license.php#DeactivateLicense", RequestNamespace="http://melnelin.com/soap/license.php", ResponseNamespace="http://melnelin.com/soap/license.php")]
        public string DeactivateLicense(string auth, string program, string key, string guid) {
            object[] results = this.Invoke("DeactivateLicense", new object[] {
                        auth,
                        program,
                        key,
                        guid});
            return ((string)(results[0]));
        }
        
        public void DeactivateLicenseAsync(string auth, string program, string key, string guid) {
            this.DeactivateLicenseAsync(auth, program, key, guid, null);
        }
        
        public void DeactivateLicenseAsync(string auth, string program, string key, string guid, object userState) {
            if ((this.DeactivateLicenseOperationCompleted == null)) {
                this.DeactivateLicenseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeactivateLicenseOperationCompleted);
            }
            this.InvokeAsync("DeactivateLicense", new object[] {
                        auth,
                        program,
                        key,
                        guid}, this.DeactivateLicenseOperationCompleted, userState);
        }
        
        private void OnDeactivateLicenseOperationCompleted(object arg) {
            if ((this.deactivateLicenseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deactivateLicenseCompleted(this, new DeactivateLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.21006.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class RegisterCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal RegisterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public License Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((License)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.21006.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class ValidateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public License Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((License)(this.results[0]));
            }
        }
    }
}
