using System;
using DateInterval = Microsoft.VisualBasic.DateInterval;
using System.Globalization;

namespace BatteryBar.Utilities.Licensing
{
    #region DateAndTime class, part of Microsoft.VisualBasic.DateAndTime
    /// <remarks>
    /// Calculations based on weeks and quarters mostly assume that the intervals are standard intervals within the 
    /// <see cref="Calendar"/> in use.
    /// </remarks>
    internal class DateAndTime
    {
        public DateAndTime()
        {
        }

        public static Int64 DateDiff(DateInterval Interval, DateTime Date1, DateTime Date2)
        {
            return DateDiff(Interval, Date1, Date2, DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek);
        }

        private static Int32 QuarterInMonth(int m)
        {
            if (m <= 3)
                return 1;
            if (m <= 6)
                return 2;
            if (m <= 9)
                return 3;
            return 4;
        }

        /// <summary>
        /// Calculate the difference in time between 2 dates, to a given time interval precision. This function yields
        /// different results to calculating the difference as a TimeSpan and then converting into a measure of 
        /// <see cref="Interval"/> because those calculations typically assume ISO week, ie. weeks starting Monday
        /// and quarters beginning on month boundaries such as March31/04-01, Jun30/07-01 and Sep30/10-01.
        /// </summary>
        /// <param name="Interval">The time increment of interest</param>
        /// <param name="Date1">The first date in the calculation</param>
        /// <param name="Date2">The second date in the calculation</param>
        /// <returns>A signed <see cref="System.Int64"/>, possibly negative, representing the number of 
        /// <paramref name="Interval"/> units in the interval between <paramref name="Date1"/> and
        /// <paramref name="Date2"/>.</returns>
        public static Int64 DateDiff(DateInterval Interval, DateTime Date1, DateTime Date2, DayOfWeek DayOfWeek)
        {
            if (Interval == DateInterval.Year)
                return (Date2.Year - Date1.Year);

            if (Interval == DateInterval.Month)
                return ((Date2.Month - Date1.Month) + (12 * (Date2.Year - Date1.Year)));

            TimeSpan ts = Date2 - Date1;

            if (Interval == DateInterval.Day || Interval == DateInterval.DayOfYear)
                return (IX(ts.TotalDays));

            if (Interval == DateInterval.Hour)
                return (IX(ts.TotalHours));

            if (Interval == DateInterval.Minute)
                return (IX(ts.TotalMinutes));

            if (Interval == DateInterval.Second)
                return (IX(ts.TotalSeconds));

            if (Interval == DateInterval.Weekday)
                return (IX(ts.TotalDays / 7));

            if (Interval == DateInterval.WeekOfYear)
            {
                while (Date2.DayOfWeek != DayOfWeek)
                    Date2 = Date2.AddDays(-1);

                while (Date1.DayOfWeek != DayOfWeek)
                    Date1 = Date1.AddDays(-1);

                ts = Date2 - Date1;
                return (IX(ts.TotalDays / 7));
            }

            if (Interval == DateInterval.Quarter)
            {
                double Q1 = QuarterInMonth(Date1.Month);
                double Q2 = QuarterInMonth(Date2.Month);
                double QD = Q2 - Q1;
                double YD = 4 * (Date2.Year - Date1.Year);

                return (IX(QD + YD));
            }

            return 0;
        }

        private static Int64 IX(double d)
        {
            if (d >= 0.0)
                return ((Int64)Math.Floor(d));

            return ((Int64)Math.Ceiling(d));
        }
    }
    #endregion
}
