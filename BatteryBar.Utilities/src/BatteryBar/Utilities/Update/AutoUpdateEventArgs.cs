using System;
using System.Reflection;
using BatteryBar.Utilities.MelneLin;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Update
{
    internal class AutoUpdateEventArgs : EventArgs
    {
        private Version currentVersion;
        private bool BoolAlreadyRunning;
        private bool successful;
        private UpdateAction action;

        private UpdateTypes updateType;

        private LatestVersion objFoundObject;

        public AutoUpdateEventArgs()
        {
            this.SetAlreadyRunning(false);
            this.setSuccessful(false);
            this.setAction(UpdateAction.Check);
            setSOAPObject(null);
        }

        /// <summary>
        /// Get the current version
        /// </summary>
        /// <returns>Version</returns>
        public bool Success
        {
            get { return isSuccessful(); }
        }

        public bool IsBeta
        {
            get { return getUpdateType() == UpdateTypes.Beta; }
        }

        /// <summary>
        /// The version the check found to offer; 0.0 when it found none.
        /// </summary>
        public Version ReleaseVersion
        {
            get
            {
                if (getFoundObject() == null || getUpdateType() == UpdateTypes.None)
                    return new Version();
                return new Version(IsBeta ? getFoundObject().BetaVersion : getFoundObject().StableVersion);
            }
        }

        public Version getCurrentVersion()
        {
            if (currentVersion == null)
            {
                this.currentVersion = Assembly.GetAssembly(typeof(AutoUpdate)).GetName().Version;
                if (Setting.Update_LastVersionCheck > this.currentVersion)
                    this.currentVersion = Setting.Update_LastVersionCheck;
            }
            return this.currentVersion;
        }

        /// <summary>
        /// returns true if a newer stable version is available
        /// NOTE: this will always return false if you dont call this during/after the check for update event
        /// </summary>
        /// <returns>Boolean</returns>
        public Boolean StableUpdateAvailable()
        {
            return (getUpdateAvailable() & UpdateTypes.Stable) == UpdateTypes.Stable;            
        }

        /// <summary>
        /// returns true if a newer beta version is available
        /// NOTE: this will always return false if you dont call this during/after the check for update event
        /// </summary>
        /// <returns>Boolean</returns>
        public Boolean BetaUpdateAvailable()
        {
            return (getUpdateAvailable() & UpdateTypes.Beta) == UpdateTypes.Beta;
        }

        /// <summary>
        /// If a check for update is already in progress
        /// </summary>
        /// <returns>Boolean</returns>
        public bool AlreadyRunning()
        {
            return BoolAlreadyRunning;
        }

        /// <summary>
        /// Alerts the eventhandler that the function was already running
        /// used to see if we are busy or not
        /// </summary>
        /// <param name="running">bool</param>
        public void SetAlreadyRunning(bool running)
        {
            this.BoolAlreadyRunning = running;
        }

        /// <summary>
        /// Get the status
        /// </summary>
        /// <returns>Bool</returns>
        public bool isSuccessful()
        {
            return successful;
        }

        /// <summary>
        /// Sets the succefull state
        /// </summary>
        /// <param name="state"></param>
        public void setSuccessful(bool state)
        {
            this.successful = state;
        }

        /// <summary>
        /// Get the current action
        /// </summary>
        public UpdateAction GetAction()
        {
            return action;
        }

        /// <summary>
        /// set action
        /// </summary>
        /// <param name="action"></param>
        public void setAction(UpdateAction action)
        {
            this.action = action;
        }


        /// <summary>
        /// returns what type(s) of update are available
        /// </summary>
        private UpdateTypes getUpdateAvailable()
        {
            UpdateTypes result = UpdateTypes.None;
            if (getFoundObject() == null)
                return UpdateTypes.None;

            var strVersion = new Version(getFoundObject().StableVersion);
            var betaVersion = new Version(getFoundObject().BetaVersion);

            if (strVersion > getCurrentVersion())
            {
                result |= UpdateTypes.Stable;
            }
            if (betaVersion > getCurrentVersion())
            {
                result |= UpdateTypes.Beta;
            }

            return result;
        }

        /// <summary>
        /// return value of getUpdateType
        /// </summary>
        /// <returns>UpdateTypes</returns>
        public UpdateTypes getUpdateType()
        {
            return this.updateType;
        }

        /// <summary>
        /// sets the updatetype to be downloaded
        /// </summary>
        /// <param name="t">UpdateTypes</param>
        public void setUpdateType(UpdateTypes t)
        {
            this.updateType = t;
        }

        /// <summary>
        /// return value of _FoundObject
        /// </summary>
        /// <returns>Object</returns>
        public LatestVersion getFoundObject()
        {
            return this.objFoundObject;
        }
        /// <summary>
        /// Sets the _foundobject (return value of CheckUpdate WS)
        /// </summary>
        /// <param name="obj"></param>
        public void setSOAPObject(LatestVersion obj)
        {
            this.objFoundObject = obj;
        }
    }
}
