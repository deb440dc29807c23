using System;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// A value out of a maximum, read as a percentage (0 when the maximum is 0). It converts to its
    /// percentage, so it compares with plain numbers, and prints with Setting.DigitsInPercent
    /// decimals, e.g. "68.9%".
    /// </summary>
    public struct Percent
    {
        private double _value;
        private double _maximum;

        public Percent(double percentage)
        {
            _value = percentage;
            _maximum = 100;
        }

        public Percent(double value, double maximum)
        {
            _value = value;
            _maximum = maximum;
        }

        public long Value
        {
            get { return (long)_value; }
            set { _value = value; }
        }

        public long Maximum
        {
            get { return (long)_maximum; }
            set { _maximum = value; }
        }

        public double Percentage
        {
            get { return _maximum == 0 ? 0 : _value / _maximum * 100.0; }
        }

        /// <summary>
        /// The whole percent reached, with the fraction cut off: 68.9 gives 68.
        /// </summary>
        public int ToWholeNumber()
        {
            return (int)Math.Truncate(Percentage);
        }

        public static implicit operator double(Percent percent)
        {
            return percent.Percentage;
        }

        public override string ToString()
        {
            return Percentage.ToString("F" + Setting.DigitsInPercent) + "%";
        }
    }
}
