/*
 * Computes the number of whole date or time intervals between two DateTime values for each
 * Microsoft.VisualBasic DateInterval kind. Year, month and quarter compare calendar fields. Week
 * of year first aligns both dates to a week start. The other kinds cut the TimeSpan between the
 * values toward zero through Truncate. GetDifference passes the current culture's first day of
 * week as the week start.
 */
using System;
using System.Globalization;
using BatteryBar.Utilities.Licensing;
using DateInterval = Microsoft.VisualBasic.DateInterval;

internal sealed class DateIntervalCalculator
{
    public static long GetDifference(DateInterval Interval, DateTime Time1, DateTime Time2)
    {
        return CalculateDifference(Interval, Time1, Time2, DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek);
    }
    private static int GetQuarter(int Month)
    {
        if (Month <= 3)
        {
            return 1;
        }
        if (Month <= 6)
        {
            return 2;
        }
        if (Month <= 9)
        {
            return 3;
        }
        return 4;
    }
    public static long CalculateDifference(DateInterval Interval, DateTime Time1, DateTime Time2, DayOfWeek WeekStart)
    {
        if (Interval == DateInterval.Year)
        {
            // Only the year fields are compared, so 31 Dec 2020 to 1 Jan 2021 counts as one year.
            // The result is negative when Time2 is earlier.
            return checked((Time2.Year - Time1.Year));
        }
        if (Interval == DateInterval.Month)
        {
            return checked((Time2.Month - Time1.Month + 12*(Time2.Year - Time1.Year)));
        }
        TimeSpan span = Time2 - Time1;
        if (Interval == DateInterval.Day || Interval == DateInterval.DayOfYear)
        {
            return Truncate(span.TotalDays);
        }
        if (Interval == DateInterval.Hour)
        {
            return Truncate(span.TotalHours);
        }
        if (Interval == DateInterval.Minute)
        {
            return Truncate(span.TotalMinutes);
        }
        if (Interval == DateInterval.Second)
        {
            return Truncate(span.TotalSeconds);
        }
        if (Interval == DateInterval.Weekday)
        {
            // Weekday counts whole seven-day spans, e.g. 20 days gives 2.
            return Truncate(span.TotalDays/7.0);
        }
        if (Interval == DateInterval.WeekOfYear)
        {
            // Each date steps back to the nearest preceding WeekStart, or stays put if already on
            // it. Whole seven-day spans between the shifted values are then counted.
            while (Time2.DayOfWeek != WeekStart)
            {
                Time2 = Time2.AddDays(-1.0);
            }
            while (Time1.DayOfWeek != WeekStart)
            {
                Time1 = Time1.AddDays(-1.0);
            }
            span = Time2 - Time1;
            return Truncate(span.TotalDays/7.0);
        }
        if (Interval == DateInterval.Quarter)
        {
            double firstQuarter = GetQuarter(Time1.Month);
            double quarterDifference = GetQuarter(Time2.Month) - firstQuarter;
            double yearQuarters = checked((4*(Time2.Year - Time1.Year)));
            return Truncate(quarterDifference + yearQuarters);
        }
        // Any interval not handled above yields 0.
        return 0L;
    }
    /// <summary>
    /// Rounds toward zero, e.g. 2.9 gives 2 and -2.9 gives -2. The checked cast throws
    /// OverflowException when the value lies outside the long range.
    /// </summary>
    private static long Truncate(double Number)
    {
        if (Number >= 0.0)
        {
            return checked((long) Math.Floor(Number));
        }
        return checked((long) Math.Ceiling(Number));
    }
}
