using System;

namespace BatteryBar.Utilities.Batteries
{
    /// <summary>
    /// Power state of a battery; the values are the Win32 BATTERY_STATUS PowerState bits.
    /// </summary>
    [Flags]
    public enum BatteryStatusPowerState
    {
        Unknown = 0,
        Online = 1,
        Discharging = 2,
        Charging = 4,
        Critical = 8,
        NoBattery = 16
    }

    /// <summary>
    /// The battery alerts, from none to full.
    /// </summary>
    public enum BatteryWarningLevel { None, Low, Critical, SoftMinimum, Full }

    /// <summary>
    /// One reading of a battery, or of all batteries together. Capacities are mWh, the rate is mW
    /// (negative while discharging). Equal readings are those the device reported alike; the
    /// estimates this program adds and the time of the reading take no part.
    /// </summary>
    public struct BatteryUpdateStatus
    {
        private BatteryStatusPowerState _powerState;
        private uint _capacity;
        private uint _fullCapacity;
        private int _deviceRate;
        private int _rate;
        private bool _isRateEstimated;
        private int _rawSecondsRemaining;
        private int _estimatedSecondsRemaining;
        private DateTime _timestamp;

        public BatteryUpdateStatus(BatteryStatusPowerState powerState, uint capacity, uint fullCapacity, int rate, int rawSecondsRemaining)
        {
            _powerState = powerState;
            _capacity = capacity;
            _fullCapacity = fullCapacity;
            _deviceRate = _rate = rate;
            _isRateEstimated = false;
            _rawSecondsRemaining = rawSecondsRemaining;
            _estimatedSecondsRemaining = 0;
            _timestamp = DateTime.Now;
        }

        public BatteryStatusPowerState PowerState { get { return _powerState; } }

        /// <summary>
        /// The one state that describes the battery: no battery, charging, discharging or on AC.
        /// </summary>
        public BatteryStatusPowerState SimplePowerState
        {
            get
            {
                if ((_powerState & BatteryStatusPowerState.NoBattery) != 0)
                    return BatteryStatusPowerState.NoBattery;
                if ((_powerState & BatteryStatusPowerState.Charging) != 0)
                    return BatteryStatusPowerState.Charging;
                if ((_powerState & BatteryStatusPowerState.Discharging) != 0)
                    return BatteryStatusPowerState.Discharging;
                if ((_powerState & BatteryStatusPowerState.Online) != 0)
                    return BatteryStatusPowerState.Online;
                return BatteryStatusPowerState.Unknown;
            }
        }

        public uint Capacity { get { return _capacity; } }

        public uint FullCapacity { get { return _fullCapacity; } }

        public Percent Percent { get { return new Percent(_capacity, _fullCapacity); } }

        public int Rate
        {
            get { return _rate; }
            set { _rate = value; }
        }

        public bool IsRateEstimated
        {
            get { return _isRateEstimated; }
            set { _isRateEstimated = value; }
        }

        /// <summary>
        /// The operating system's estimate in seconds; 0 or less when unknown.
        /// </summary>
        public int RawSecondsRemaining { get { return _rawSecondsRemaining; } }

        /// <summary>
        /// This program's learned estimate in seconds; 0 or less when unknown.
        /// </summary>
        public int EstimatedSecondsRemaining
        {
            get { return _estimatedSecondsRemaining; }
            set { _estimatedSecondsRemaining = value; }
        }

        /// <summary>
        /// The time to show: the learned estimate when statistical time is on and one exists, else
        /// the operating system's; negative when neither is known.
        /// </summary>
        public int SecondsRemaining
        {
            get
            {
                if (Settings.Setting.UseStatisticalBatteryTime && _estimatedSecondsRemaining > 0)
                    return _estimatedSecondsRemaining;
                return _rawSecondsRemaining > 0 ? _rawSecondsRemaining : -1;
            }
        }

        public DateTime Timestamp { get { return _timestamp; } }

        /// <summary>
        /// Adds another battery's reading: capacities and rates add up, the states are combined.
        /// </summary>
        public static BatteryUpdateStatus Combine(BatteryUpdateStatus a, BatteryUpdateStatus b)
        {
            BatteryUpdateStatus sum = a;
            sum._powerState = (a._powerState | b._powerState) & ~BatteryStatusPowerState.NoBattery;
            sum._capacity = a._capacity + b._capacity;
            sum._fullCapacity = a._fullCapacity + b._fullCapacity;
            sum._deviceRate = a._deviceRate + b._deviceRate;
            sum._rate = a._rate + b._rate;
            sum._isRateEstimated = a._isRateEstimated || b._isRateEstimated;
            sum._rawSecondsRemaining = Math.Max(a._rawSecondsRemaining, 0) + Math.Max(b._rawSecondsRemaining, 0);
            sum._estimatedSecondsRemaining = Math.Max(a._estimatedSecondsRemaining, 0) + Math.Max(b._estimatedSecondsRemaining, 0);
            return sum;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is BatteryUpdateStatus))
                return false;
            BatteryUpdateStatus other = (BatteryUpdateStatus)obj;
            return _powerState == other._powerState && _capacity == other._capacity && _fullCapacity == other._fullCapacity
                && _deviceRate == other._deviceRate && _rawSecondsRemaining == other._rawSecondsRemaining;
        }

        public override int GetHashCode()
        {
            return (int)_capacity ^ ((int)_powerState << 24) ^ _deviceRate;
        }
    }

    public class BatteryStatusEventArgs : EventArgs
    {
        private readonly BatteryUpdateStatus _status;

        public BatteryStatusEventArgs(BatteryUpdateStatus status)
        {
            _status = status;
        }

        public BatteryUpdateStatus Status { get { return _status; } }
    }
}
