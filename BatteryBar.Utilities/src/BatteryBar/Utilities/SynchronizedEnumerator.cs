/*
 * Wraps an enumerator so that a whole enumeration runs under the writer lock of a shared
 * ReaderWriterLock. The lock is taken when the wrapper is built and released only in Dispose, and
 * every other member forwards to the inner enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace BatteryBar.Utilities
{
    public class SynchronizedEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> m_GenericEnumerator;
        private readonly ReaderWriterLock m_ReaderWriterLock;

        #region Constructor

        public SynchronizedEnumerator(IEnumerator<T> inner, ReaderWriterLock readerWriterLock)
        {
            m_GenericEnumerator = inner;
            m_ReaderWriterLock = readerWriterLock;
            // This waits up to 5000 ms and throws if the lock can't be had. The lock is held until
            // Dispose, so a caller iterating without foreach or using leaves other threads
            // blocked.
            m_ReaderWriterLock.AcquireWriterLock(5000); // Writer lock will live until dispose is called
        }

        #endregion

        #region IEnumerator

        public void Dispose()
        {
            // ReaderWriterLock locks belong to a thread, so Dispose has to run on the thread that
            // built this enumerator.
            m_ReaderWriterLock.ReleaseWriterLock();
            m_GenericEnumerator.Dispose();
        }

        public bool MoveNext()
        {
            return m_GenericEnumerator.MoveNext();
        }

        public void Reset()
        {
            m_GenericEnumerator.Reset();
        }

        #endregion

        #region IEnumerator<T>

        public T Current
        {
            get { return m_GenericEnumerator.Current; }
        }

        #endregion

        #region IEnumerator

        object IEnumerator.Current
        {
            get { return Current; }
        }

        #endregion
    }
}
