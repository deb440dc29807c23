/*
 * Tracks how long the battery has stayed at a recorded percentage. A nested TickCounter adds up
 * elapsed time on a timer, and Reset clears that count and stores the new percentage together.
 */
using System.Threading;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;

internal sealed class BatteryTracker
{
    protected TickCounter Counter;
    public BatteryTracker()
    {
        this.Counter = new TickCounter();
    }
    public int GetTickCount()
    {
        return this.Counter.GetTicks();
    }
    public string GetElapsedText()
    {
        // The tick count is passed on as a number of seconds.
        return TimeToString.SecondsToString(this.Counter.GetTicks());
    }
    private Percent percent;
    public Percent GetPercent()
    {
        return this.percent;
    }
    public void SetPercent(Percent value)
    {
        this.percent = value;
    }
    public void Reset(Percent value)
    {
        BatteryBar.Utilities.DebugLog.LogMethod(BatteryBar.Utilities.DebugLog.LogLevel.Debug, null);
        this.Counter.ResetTicks();
        this.SetPercent(value);
    }
    internal sealed class TickCounter
    {
        private int ticks;
        private Timer timer;
        public TickCounter()
        {
            // The callback first fires after 60 seconds and then every 10 seconds, adding 10 each
            // time, so the count reads 10 at 60 s and 20 at 70 s. Interlocked.Add makes each
            // increment atomic.
            this.timer = new Timer(delegate (object e)
                {
                    Interlocked.Add(ref this.ticks, 10);
                }, null, new System.TimeSpan(0, 0, 60), new System.TimeSpan(0, 0, 10));
        }
        public int GetTicks()
        {
            return this.ticks;
        }
        public void ResetTicks()
        {
            this.ticks = 0;
        }
    }
}
