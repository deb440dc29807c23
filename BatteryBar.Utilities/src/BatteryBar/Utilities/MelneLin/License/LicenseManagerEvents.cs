namespace BatteryBar.Utilities.MelneLin.License
{
    internal delegate void RegisterCompletedEventHandler(object sender, RegisterCompletedEventArgs e);

    internal delegate void ValidateCompletedEventHandler(object sender, ValidateCompletedEventArgs e);

    internal delegate void ActivateTrialCompletedEventHandler(object sender, ActivateTrialCompletedEventArgs e);

    internal delegate void DeactivateLicenseCompletedEventHandler(object sender, DeactivateLicenseCompletedEventArgs e);

    internal class ActivateTrialCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ActivateTrialCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public License Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((License)(this.results[0]));
            }
        }
    }

    internal class DeactivateLicenseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal DeactivateLicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
