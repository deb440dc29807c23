using System;
using System.Collections.Generic;
using System.Threading;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Batteries
{
    /// <summary>
    /// Keeps one BatteryMonitor per battery, polls them while TimerEnabled is on and raises
    /// StatusUpdated with the combined reading, on the thread that created the manager when it
    /// has a message loop. On a change between mains and battery it switches to the power plan
    /// the settings name for the new state.
    /// </summary>
    public sealed class BatteryManager
    {
        private const int PollInterval = 1000;

        private static readonly object _instanceLock = new object();
        private static BatteryManager _instance;

        private readonly object _lock = new object();
        private readonly SynchronizationContext _context;
        private readonly Timer _timer;
        private readonly BatteryTracker _tracker = new BatteryTracker();
        private List<BatteryMonitor> _batteries = new List<BatteryMonitor>();
        private BatteryUpdateStatus _status;
        private bool _timerEnabled;
        private bool _updated;

        public event EventHandler<BatteryStatusEventArgs> StatusUpdated;

        private BatteryManager()
        {
            _context = SynchronizationContext.Current;
            _timer = new Timer(delegate { Poll(false); });
            Enumerate();
            LoadData();
            Poll(true);
        }

        public static BatteryManager Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    if (_instance == null)
                        _instance = new BatteryManager();
                    return _instance;
                }
            }
        }

        /// <summary>
        /// All batteries together: capacities and rates added, states combined.
        /// </summary>
        public BatteryUpdateStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Time since the battery last started to discharge, for the status popup.
        /// </summary>
        internal BatteryTracker Tracker
        {
            get { return _tracker; }
        }

        public bool TimerEnabled
        {
            get { return _timerEnabled; }
            set
            {
                _timerEnabled = value;
                _timer.Change(value ? PollInterval : Timeout.Infinite, value ? PollInterval : Timeout.Infinite);
            }
        }

        internal List<IProfiledBattery> GetBatteries()
        {
            lock (_lock)
            {
                return _batteries.ConvertAll<IProfiledBattery>(b => b);
            }
        }

        public void LoadData()
        {
            foreach (BatteryMonitor battery in Monitors())
                battery.LoadEstimates();
        }

        public void SaveData()
        {
            foreach (BatteryMonitor battery in Monitors())
            {
                try
                {
                    battery.SaveEstimates();
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Error, ex, Translate.Settings_SaveProfilesError);
                }
            }
        }

        /// <summary>
        /// Saves the estimates and finds the batteries again, e.g. after the battery identity
        /// setting changed.
        /// </summary>
        public void Refresh()
        {
            SaveData();
            foreach (BatteryMonitor battery in Monitors())
                battery.Dispose();
            Enumerate();
            LoadData();
            Poll(true);
        }

        /// <summary>
        /// Start of the standalone program: reads every battery once.
        /// </summary>
        public void OnApplicationStart()
        {
            Poll(true);
        }

        private List<BatteryMonitor> Monitors()
        {
            lock (_lock)
            {
                return new List<BatteryMonitor>(_batteries);
            }
        }

        private void Enumerate()
        {
            List<BatteryMonitor> batteries = new List<BatteryMonitor>();
            try
            {
                foreach (string path in Battery.GetDevicePaths())
                    batteries.Add(new BatteryMonitor(path));
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, ex, Translate.BatteryManager_GetSystemBatteriesError);
            }
            // Without a battery device the system battery stands for the machine.
            if (batteries.Count == 0)
                batteries.Add(new BatteryMonitor());
            foreach (BatteryMonitor battery in batteries)
                battery.RegisterForBatteryStatus(Battery_StatusUpdated);
            lock (_lock)
            {
                _batteries = batteries;
            }
        }

        private void Poll(bool force)
        {
            BatteryUpdateStatus previous = _status;
            lock (_lock)
            {
                _updated = false;
                BatteryUpdateStatus combined = new BatteryUpdateStatus();
                bool first = true;
                foreach (BatteryMonitor battery in _batteries)
                {
                    battery.UpdateStatus(force);
                    combined = first ? battery.Status : BatteryUpdateStatus.Combine(combined, battery.Status);
                    first = false;
                }
                _status = combined;
                if (!_updated && !force)
                    return;
            }
            if (previous.SimplePowerState != _status.SimplePowerState)
                OnPowerStateChanged(previous);
            Raise(new BatteryStatusEventArgs(_status));
        }

        private void Battery_StatusUpdated(object sender, BatteryStatusEventArgs e)
        {
            ((BatteryMonitor)sender).HandlePowerStateChange();
            _updated = true;
        }

        private void OnPowerStateChanged(BatteryUpdateStatus previous)
        {
            if (_status.SimplePowerState == BatteryStatusPowerState.Discharging)
                _tracker.Reset(_status.Percent);

            bool wasOnBattery = previous.SimplePowerState == BatteryStatusPowerState.Discharging;
            bool onBattery = _status.SimplePowerState == BatteryStatusPowerState.Discharging;
            if (previous.Timestamp == default(DateTime) || wasOnBattery == onBattery)
                return;
            try
            {
                ItemIdentity scheme = PowerSchemeNative.FindSchemeByName(onBattery ? Setting.PowerSaving_SwitchPowerProfileOnBattery : Setting.PowerSaving_SwitchPowerProfileOnPluggedIn);
                if (scheme != null)
                {
                    PowerSchemeNative.ActivateScheme(scheme);
                    if (Setting.UseSeparateBatteryProfilesPerPowerScheme)
                    {
                        SaveData();
                        LoadData();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, ex, "Power plan switch failed");
            }
        }

        private void Raise(BatteryStatusEventArgs e)
        {
            EventHandler<BatteryStatusEventArgs> handler = StatusUpdated;
            if (handler == null)
                return;
            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(delegate { handler(this, e); }, null);
            else
                handler(this, e);
        }
    }
}
