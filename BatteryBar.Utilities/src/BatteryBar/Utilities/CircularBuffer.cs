/*
 * Keeps at most Capacity items in a fixed array, overwriting the oldest once full, and exposes
 * them as a list ordered oldest to newest. head advances by one on each Add and Count stops at
 * Capacity. Logical index i lives at slot (head - Count + i) % Capacity. Every change raises
 * version so that enumeration can notice edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using BatteryBar.Utilities.Localization;

namespace BatteryBar.Utilities {
    [DebuggerDisplay("Count = {Count}")]
    public class CircularBuffer<T> : ICollection<T>, IList<T> {
        T[] buffer;
        int head;
        long version;

        public CircularBuffer(int capacity) {
            if (capacity <= 0) {
                throw new ArgumentException(ResourceStrings.CircularBuffer_CapacityMustBeGreaterThanZeroException, "capacity");
            }
            Capacity = capacity;
            buffer = new T[capacity];
        }

        public T this[int index] {
            get {
                if ((index < 0) || (index >= Count)) {
                    throw new IndexOutOfRangeException();
                }
                // Example: with capacity 3, adding a, b, c and d leaves head 4, Count 3 and slots
                // [d, b, c]. Index 0 maps to (4 - 3 + 0) % 3 = 1, which holds b, the oldest item
                // kept.
                var actualIndex = (head - Count + index) % Capacity;
                return buffer[actualIndex];
            }
            set {
                // Assigning to an index inserts rather than replaces, so the items after it shift
                // toward the newest end.
                Insert(index, value);
            }
        }

        public int Capacity { get; private set; }

        public int Count { get; private set; }

        public void Add(T item) {
            // When the buffer is full, head % Capacity is the oldest item's slot, so this
            // overwrites it while Count stays at Capacity.
            buffer[head % Capacity] = item;
            if (Count < Capacity) {
                Count += 1;
            }
            head += 1;
            version += 1;
        }

        public void Clear() {
            for (var i = 0; i < Count; i++) {
                buffer[i] = default(T);
            }
            head = 0;
            Count = 0;
            version += 1;
        }

        public bool Contains(T item) {
            return IndexOf(item) != -1;
        }

        public void CopyTo(T[] array, int arrayIndex) {
            for (var i = 0; i < Count; i++) {
                array[i + arrayIndex] = buffer[(head - Count + i) % Capacity];
            }
        }

        public IEnumerator<T> GetEnumerator() {
            var startVersion = version;
            for (var i = 0; i < Count; i++) {
                // The check runs before each yield, so a change made between steps surfaces on the
                // next MoveNext as InvalidOperationException.
                if (startVersion != version) {
                    throw new InvalidOperationException("Collection was modified; enumeration operation may not execute.");
                }
                yield return this[i];
            }
        }

        public int IndexOf(T item) {
            for (var i = 0; i < Count; i++) {
                var bufferIndex = (head - Count + i) % Capacity;
                // Null items are matched with ==, because calling Equals on a null item would
                // throw.
                if (item == null) {
                    if (buffer[bufferIndex] == null)
                        return i;
                }
                else if (item.Equals(buffer[bufferIndex]))
                    return i;
            }
            return -1;
        }

        public void Insert(int index, T item) {
            if (index < 0 || index > Count) {
                throw new IndexOutOfRangeException();
            }
            else if (index == Count) {
                Add(item);
                return;
            }

            var itemsToMove = Math.Min(Count, Capacity - 1) - index;
            var startIndex = (head - Count + index) % Capacity;
            // The shift walks backwards from the far end so each slot is copied before it is
            // overwritten. When the buffer is already full, Count and head stay where they are.
            for (var i = startIndex + itemsToMove; i > startIndex; i--) {
                var newItemIndex = i % Capacity;
                var oldItemIndex = (i - 1) % Capacity;
                buffer[newItemIndex] = buffer[oldItemIndex];
            }
            buffer[startIndex] = item;
            if (Count < Capacity) {
                Count += 1;
                head += 1;
            }
            version += 1;
        }

        public bool Remove(T item) {
            var i = IndexOf(item);
            if (i == -1) {
                return false;
            }
            RemoveAt(i);
            return true;
        }

        public void RemoveAt(int index) {
            if ((index < 0) || (index >= Count)) {
                throw new IndexOutOfRangeException();
            }

            // Each later item moves down one slot to close the gap. The newest slot is then
            // cleared and head steps back, keeping the mapping from logical index to slot
            // contiguous.
            for (int i = index; i < Count - 1; i++) {
                var startIndex = (head - Count + i) % Capacity;
                var nextIndex = (head - Count + i + 1) % Capacity;
                buffer[startIndex] = buffer[nextIndex];
            }

            var endIndex = (head - 1) % Capacity;
            buffer[endIndex] = default(T);
            head -= 1;
            Count -= 1;
            version += 1;
        }

        #region ICollection<T> Members

        bool ICollection<T>.IsReadOnly {
            get {
                //This collection isn't read only, and will return true if we DO return false for this
                return false;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion
    }
}
