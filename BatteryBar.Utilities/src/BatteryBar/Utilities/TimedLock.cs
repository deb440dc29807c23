using System;
using System.Threading;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// A Monitor lock taken with a timeout, released by Dispose; re-entrant on the same thread like
    /// the lock statement. Throws LockTimeoutException when the lock cannot be taken in time.
    /// </summary>
    public sealed class TimedLock : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private readonly object _target;

        private TimedLock(object target)
        {
            _target = target;
        }

        public static TimedLock Lock(object target)
        {
            if (!Monitor.TryEnter(target, Timeout))
                throw new LockTimeoutException();
            return new TimedLock(target);
        }

        public void Dispose()
        {
            Monitor.Exit(_target);
        }
    }
}
