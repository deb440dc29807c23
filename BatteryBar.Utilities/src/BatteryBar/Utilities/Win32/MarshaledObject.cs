using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// Class for freeing up a structure after it has been marshaled and used
    /// </summary>
    internal class MarshaledObject<T> : IDisposable where T : struct
    {
        // The actual object that will be allocated to
        protected T _managedObject;
        // The size of the allocation
        protected int size;
        // The pointer to free
        protected IntPtr ptr;

        // Disposal status
        protected bool disposed;

        /// <summary>
        /// Blank Constructor
        /// </summary>
        public MarshaledObject() { }

        /// <summary>
        /// Constructor that allocates the structure
        /// </summary>
        /// <param name="scratch">The object to allocate and access</param>
        public MarshaledObject(T scratch)
        {
            // Memory is allocated at construction, so the caller owns it until Dispose.
            SetObject(scratch);
        }

        /// <summary>
        /// Returns the structure for the object from the pointer
        /// </summary>
        /// <returns>An automatic marshaled object that will not need to be freed by the deconstructor</returns>
        public T GetObject()
        {
            // Fill the structure with the pointer data
            if (ptr != IntPtr.Zero)
                _managedObject = (T)Marshal.PtrToStructure(ptr, typeof(T));

            // Without a pointer this returns the last value set, or default(T) if none was ever
            // set.
            return _managedObject;
        }

        /// <summary>
        /// Sets the marshaled object and allocates the neccessary structures, freeing previously allocated objects
        /// </summary>
        /// <param name="scratch">Object to marshal</param>
        public void SetObject(T scratch)
        {
            // Free up any allocated objects
            if (ptr != IntPtr.Zero)
            {
                // Only the block is freed, not structures nested in it (fDeleteOld is false on
                // both paths), so a second SetObject does not leak the block.
                Marshal.FreeHGlobal(ptr);
                ptr = IntPtr.Zero; // Clear out the pointer
            }

            // Store the structure for lookup and eventual freeing
            _managedObject = scratch;

            // Get a pointer to the correct size
            size = Marshal.SizeOf(_managedObject);
            ptr = Marshal.AllocHGlobal(size);
            // false: the new block is uninitialised, so there is no old content to delete.
            Marshal.StructureToPtr(_managedObject, ptr, false);
        }

        /// <summary>
        /// Gets a pointer for the currently marshaled object
        /// </summary>
        /// <returns>A pointer to a marshaled object</returns>
        public IntPtr GetPointer()
        {
            return ptr;
        }

        /// <summary>
        /// Gets the size for the currently marshaled object
        /// </summary>
        /// <returns>The size in bytes of the object</returns>
        public int GetSize()
        {
            return size;
        }

        /// <summary>
        /// Frees the marshaled object from memory
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // Free up the structure using its pointer
                if (ptr != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptr);

                // Clearing the pointer makes later GetObject calls return the cached copy instead
                // of reading freed memory.
                ptr = IntPtr.Zero; // Clear out the pointer
                disposed = true; // Mark that we have freed the structure
            }
        }
    }
}
