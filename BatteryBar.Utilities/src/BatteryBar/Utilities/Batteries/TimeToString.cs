/*
 * Turns a count of seconds into an hours-and-minutes string using the current culture's time
 * separator. Unknown, zero and failed values get fixed text instead.
 */
#region

using System;
using System.Globalization;
using BatteryBar.Utilities.Localization;

#endregion

namespace BatteryBar.Utilities.Batteries {
    public static class TimeToString {

        #region Static Methods

        public static string SecondsToString(int seconds) {
            return SecondsToString(seconds, false);
        }

        public static string SecondsToString(int seconds, bool returnEmptyOnZero, bool returnEmptyOnUnknown = false) {
            TimeSpan time;
            // Negative seconds mean unknown. When returnEmptyOnZero is set, negative, zero and
            // overflowing input all give an empty string.
            if (seconds < 0) {
                return (returnEmptyOnZero ? string.Empty : Translate.Unknown);
            }
            else if (seconds == 0) {
                return (returnEmptyOnZero ? string.Empty : "0:00");
            }
            try {
                // Adding 60 lifts the value into the next minute before the seconds are dropped,
                // so 3599 becomes 3659 and shows as 1:00. The checked sum throws near
                // int.MaxValue, and the catch turns that into the zero result.
                time = TimeSpan.FromSeconds(Math.Abs(checked(seconds + 60)));
                return string.Format("{0}" + DateTimeFormatInfo.CurrentInfo.TimeSeparator + "{1:00}", time.Hours, time.Minutes);
            }
            catch {
                return (returnEmptyOnZero ? string.Empty : "0:00");
            }
        }

        #endregion Static Methods
    }
}
