/*
 * A thread-safe IList<T> wraps a List<T> behind one ReaderWriterLock. Queries such as IndexOf,
 * Contains, Count, CopyTo, Clone and the indexer getter take the reader lock, so several can run
 * at once, while changes take the writer lock and run alone. Every lock is released in a finally
 * block, so an exception from the inner list cannot leave it held. Enumeration instead hands the
 * same lock to SynchronizedEnumerator, which holds it exclusively until the enumerator is
 * disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace BatteryBar.Utilities
{
    public class SynchronizedList<T> : IList<T>
    {
        private List<T> m_InnerList;
        private ReaderWriterLock m_ReaderWriterLock;
        /// <summary>
        /// This is the lock wait in milliseconds used for every acquire in this class. A wait that
        /// runs out throws rather than blocking forever.
        /// </summary>
        private int m_Timeout;

        /// <summary>
        /// Any capacity of zero or below, including the default -1, falls back to the List&lt;T&gt;
        /// default capacity, while a value such as 16 preallocates 16 slots.
        /// </summary>
        public SynchronizedList(int capacity = -1)
        {
            m_Timeout = 500;
            m_InnerList = capacity > 0 ? new List<T>(capacity) : new List<T>();

            m_ReaderWriterLock = new ReaderWriterLock();
        }

        #region Methods

        #region IList<T>

        public int IndexOf(T item)
        {
            // The acquire sits outside the try, so an acquire that times out never reaches the
            // finally to release a lock it never took.
            m_ReaderWriterLock.AcquireReaderLock(Timeout);
            try
            {
                return m_InnerList.IndexOf(item);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseReaderLock();
            }
        }

        public void Insert(int index, T item)
        {
            m_ReaderWriterLock.AcquireWriterLock(Timeout);
            try
            {
                m_InnerList.Insert(index, item);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseWriterLock();
            }
        }

        public void RemoveAt(int index)
        {
            m_ReaderWriterLock.AcquireWriterLock(Timeout);
            try
            {
                m_InnerList.RemoveAt(index);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseWriterLock();
            }
        }

        #endregion

        #region ICollection<T>

        public void Add(T item)
        {
            m_ReaderWriterLock.AcquireWriterLock(Timeout);
            try
            {
                m_InnerList.Add(item);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseWriterLock();
            }
        }

        public void Clear()
        {
            m_ReaderWriterLock.AcquireWriterLock(Timeout);
            try
            {
                m_InnerList.Clear();
            }
            finally
            {
                m_ReaderWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        ///     Creates and returns a list clone of this collection.
        /// </summary>
        /// <returns>the SynchronizedList as a List</returns>
        public List<T> Clone()
        {
            // The copy is made under the reader lock, so callers get a consistent snapshot they
            // can iterate or change without holding any lock, unlike with GetEnumerator.
            m_ReaderWriterLock.AcquireReaderLock(Timeout);
            try
            {
                return new List<T>(m_InnerList);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseReaderLock();
            }
        }

        public bool Contains(T item)
        {
            m_ReaderWriterLock.AcquireReaderLock(Timeout);
            try
            {
                return m_InnerList.Contains(item);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseReaderLock();
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_ReaderWriterLock.AcquireReaderLock(Timeout);
            try
            {
                m_InnerList.CopyTo(array, arrayIndex);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseReaderLock();
            }
        }

        public int Count
        {
            get
            {
                m_ReaderWriterLock.AcquireReaderLock(Timeout);
                try
                {
                    return m_InnerList.Count;
                }
                finally
                {
                    m_ReaderWriterLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// This is always false, because every mutating member of the list is supported.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            // The writer lock is taken even when the item is absent and false is returned.
            m_ReaderWriterLock.AcquireWriterLock(Timeout);
            try
            {
                return m_InnerList.Remove(item);
            }
            finally
            {
                m_ReaderWriterLock.ReleaseWriterLock();
            }
        }

        #endregion

        #region IEnumerable<T>

        public IEnumerator<T> GetEnumerator()
        {
            // The List<T>.Enumerator is boxed so the wrapper can hold it as an interface. The
            // writer lock is taken at this call rather than at the first MoveNext, so even an
            // enumerator that is never advanced blocks other threads until it is disposed. If the
            // same thread changes the list during the loop, List<T> still throws.
            return new SynchronizedEnumerator<T>((IEnumerator<T>) m_InnerList.GetEnumerator(), m_ReaderWriterLock);
        }

        #endregion

        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #endregion

        #region IList<T>

        /// <summary>
        /// Reads share the reader lock, while assignment takes the writer lock. An out-of-range
        /// index throws from the inner list after the lock is taken, and the finally still releases
        /// it.
        /// </summary>
        public T this[int index]
        {
            get
            {
                m_ReaderWriterLock.AcquireReaderLock(Timeout);
                try
                {
                    return m_InnerList[index];
                }
                finally
                {
                    m_ReaderWriterLock.ReleaseReaderLock();
                }
            }
            set
            {
                m_ReaderWriterLock.AcquireWriterLock(Timeout);
                try
                {
                    m_InnerList[index] = value;
                }
                finally
                {
                    m_ReaderWriterLock.ReleaseWriterLock();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This holds the 500 ms set in the constructor, and SetTimeout below is the only other
        /// place that writes it.
        /// </summary>
        private int Timeout { get { return m_Timeout; } }

        private void SetTimeout ( int value )
        {
            m_Timeout = value;
        }

        #endregion
    }
}
