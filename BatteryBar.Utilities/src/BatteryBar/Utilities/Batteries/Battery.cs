using System;
using System.Collections.Generic;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Win32;

namespace BatteryBar.Utilities.Batteries
{
    /// <summary>
    /// One battery device, or, made without a device path, the system battery that stands for the
    /// machine when no battery device exists. UpdateStatus reads the device and hands the reading
    /// to OnStatusUpdated.
    /// </summary>
    internal class Battery : IDisposable
    {
        /// <summary>
        /// Path of the system battery, the one that reads the machine's power status.
        /// </summary>
        internal const string SystemBattery = "";

        private readonly string _devicePath;
        private IBatteryDevice _device;
        private BatteryUpdateStatus _status;
        private BatteryDetails _details;
        private string _uniqueID;

        public Battery()
            : this(SystemBattery) { }

        public Battery(string instance)
        {
            _devicePath = instance;
            Reset();
        }

        /// <summary>
        /// The paths of the battery devices present now.
        /// </summary>
        public static List<string> GetDevicePaths()
        {
            return IsWindows ? WindowsBatteryDevice.Enumerate() : BatteryFileDevice.Enumerate();
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public string DevicePath { get { return _devicePath; } }

        public bool IsValid { get { return _device != null && _device.IsValid; } }

        /// <summary>
        /// The latest reading, as the device reported it.
        /// </summary>
        public BatteryUpdateStatus Status { get { return _status; } }

        public BatteryDetails Details { get { return _details; } }

        public string UniqueID
        {
            get { return _uniqueID; }
            set { _uniqueID = value; }
        }

        /// <summary>
        /// Opens the device again and reads its identity, as after a battery swap.
        /// </summary>
        public void Reset()
        {
            if (_device != null)
                _device.Dispose();
            _device = _devicePath == SystemBattery ? null : (IsWindows ? (IBatteryDevice)new WindowsBatteryDevice(_devicePath) : new BatteryFileDevice(_devicePath));

            if (!IsValid)
            {
                _uniqueID = "System Battery";
                return;
            }
            // The alternate identity is the model name with its serial number, for batteries that
            // report no unique id of their own.
            _uniqueID = _device.QueryString(BatteryInformationLevel.BatteryUniqueID);
            if (Setting.UseAlternateBatteryUniqueID || string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = (_device.QueryString(BatteryInformationLevel.BatteryDeviceName) + " " + _device.QueryString(BatteryInformationLevel.BatterySerialNumber)).Trim();
            }
        }

        /// <summary>
        /// Reads the device; a failed read counts as no battery.
        /// </summary>
        public void UpdateStatus(bool forceUpdate)
        {
            try
            {
                _status = IsValid ? ReadDevice() : ReadSystem();
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, ex, "Battery read failed: " + _devicePath);
                _status = new BatteryUpdateStatus(BatteryStatusPowerState.NoBattery | BatteryStatusPowerState.Online, 0, 0, 0, -1);
            }
            OnStatusUpdated();
        }

        private BatteryUpdateStatus ReadDevice()
        {
            BatteryInformation information = _device.QueryInformation();
            _details = new BatteryDetails(information);
            BatteryStatus status = _device.QueryStatus();
            uint estimate = _device.QueryEstimatedTime();

            // 0xFFFFFFFF is an unknown capacity or time, 0x80000000 an unknown rate.
            uint capacity = status.Capacity == uint.MaxValue ? 0 : status.Capacity;
            int rate = status.Rate == int.MinValue ? 0 : status.Rate;
            int seconds = estimate == uint.MaxValue ? -1 : (int)estimate;
            return new BatteryUpdateStatus((BatteryStatusPowerState)status.PowerState, capacity, information.FullChargedCapacity, rate, seconds);
        }

        private static BatteryUpdateStatus ReadSystem()
        {
            bool acOnline = IsWindows ? WindowsBatteryDevice.IsSystemOnAC() : BatteryFileDevice.IsSystemOnAC();
            return new BatteryUpdateStatus(BatteryStatusPowerState.NoBattery | (acOnline ? BatteryStatusPowerState.Online : 0), 0, 0, 0, -1);
        }

        protected virtual void OnStatusUpdated()
        {
        }

        public virtual void Dispose()
        {
            if (_device != null)
            {
                _device.Dispose();
                _device = null;
            }
        }
    }

    /// <summary>
    /// What the battery driver answers, one query at a time.
    /// </summary>
    internal interface IBatteryDevice : IDisposable
    {
        bool IsValid { get; }

        BatteryInformation QueryInformation();

        string QueryString(BatteryInformationLevel level);

        /// <summary>
        /// Seconds until empty at the present rate; 0xFFFFFFFF when unknown.
        /// </summary>
        uint QueryEstimatedTime();

        BatteryStatus QueryStatus();
    }

    /// <summary>
    /// A battery as the profile window sees it: its reading, its learned estimates and their
    /// power plan.
    /// </summary>
    internal interface IProfiledBattery
    {
        string UniqueID { get; }

        BatteryUpdateStatus Status { get; }

        ItemIdentity GetScheme();

        TimeEstimate GetDischargeProfile();

        TimeEstimate GetRechargeProfile();

        void RegisterForBatteryStatus(EventHandler<BatteryStatusEventArgs> handler);

        void UnregisterForBatteryStatus(EventHandler<BatteryStatusEventArgs> handler);

        void UpdateStatus(bool forceUpdate);
    }
}
