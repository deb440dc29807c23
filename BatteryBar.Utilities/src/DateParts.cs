/// <summary>
/// Holds a year, month and day exactly as passed to the constructor.
/// </summary>
internal sealed class DateParts
{
    public int Year;
    public int Month;
    public int Day;
    public DateParts(int year, int month, int day)
    {
        this.Year = year;
        this.Month = month;
        this.Day = day;
    }
}
