/*
 * Carries the state of one update check between the update code and its handlers: whether an
 * update exists, whether it was dismissed, the requested action and the fetched latest-version
 * data. IsStableUpdate and IsBetaUpdate compare that data with the running version on every call.
 * The stored update types are set separately and are not derived from that comparison.
 */
using System;
using System.Reflection;
using BatteryBar.Utilities.MelneLin;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Update;

namespace BatteryBar.Utilities {
    internal sealed class UpdateCheckEventArgs : EventArgs {
        private Version currentVersion;
        private Boolean updateAvailable;
        private Boolean dismissed;
        private UpdateAction action;
        private UpdateTypes updateTypes;
        private LatestVersion latestVersion;
        /// <summary>
        /// These defaults describe a plain check with nothing found yet; with no latest version
        /// set, both update queries return false.
        /// </summary>
        public UpdateCheckEventArgs() {
            this.SetUpdateAvailable(false);
            this.SetDismissed(false);
            this.SetAction(UpdateAction.Check);
            this.SetLatestVersion(null);
        }
        /// <summary>
        /// Resolved once and then cached: the assembly's version, raised to the last recorded
        /// version check if that is higher, so a version already recorded does not count as new.
        /// </summary>
        public Version GetCurrentVersion() {
            if (currentVersion == null) {
                currentVersion = Assembly.GetAssembly(typeof(UpdateManager)).GetName().Version;
                if (Setting.Update_LastVersionCheck > currentVersion) {
                    currentVersion = Setting.Update_LastVersionCheck;
                }
            }
            return currentVersion;
        }
        public Boolean IsStableUpdate() {
            return ((this.ComputeUpdateTypes() & UpdateTypes.Stable) == UpdateTypes.Stable);
        }
        public Boolean IsBetaUpdate() {
            return ((this.ComputeUpdateTypes() & UpdateTypes.Beta) == UpdateTypes.Beta);
        }
        public Boolean GetUpdateAvailable() {
            return updateAvailable;
        }
        public void SetUpdateAvailable(Boolean value) {
            updateAvailable = value;
        }
        public Boolean GetDismissed() {
            return dismissed;
        }
        public void SetDismissed(Boolean value) {
            dismissed = value;
        }
        public UpdateAction GetAction() {
            return action;
        }
        public void SetAction(UpdateAction value) {
            action = value;
        }
        private UpdateTypes ComputeUpdateTypes() {
            UpdateTypes result = UpdateTypes.None;
            if (GetLatestVersion() == null) {
                return UpdateTypes.None;
            }
            // Version parsing throws if either string is null or malformed. Example: with current
            // 1.3, stable 1.3 and beta 1.4, only the Beta flag is set.
            Version stable = new Version(GetLatestVersion().StableVersion);
            Version beta = new Version(GetLatestVersion().BetaVersion);
            if (stable > GetCurrentVersion()) {
                result |= UpdateTypes.Stable;
            }
            if (beta > GetCurrentVersion()) {
                result |= UpdateTypes.Beta;
            }
            return result;
        }
        public UpdateTypes GetUpdateTypes() {
            return updateTypes;
        }
        public void SetUpdateTypes(UpdateTypes value) {
            updateTypes = value;
        }
        public LatestVersion GetLatestVersion() {
            return latestVersion;
        }
        public void SetLatestVersion(LatestVersion value) {
            latestVersion = value;
        }
    }
}
