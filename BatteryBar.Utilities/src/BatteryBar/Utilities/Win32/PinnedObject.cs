using System;
using System.Runtime.InteropServices;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// Class to free a struct after it has been used by the OS
    /// </summary>
    internal class PinnedObject<T> : IDisposable where T : struct
    {
        // The actual struct that will be allocated to
        protected T managedObject;
        // The handle that will hold the allocated object
        protected GCHandle handle;
        // The pointer to free
        protected IntPtr ptr;

        // Disposal status
        protected bool disposed;

        /// <summary>
        /// Constructor that creates a new struct and allocates it
        /// </summary>
        public PinnedObject()
        {
            managedObject = new T();
            // Pinning a boxed copy: the managedObject field is never updated by native writes;
            // read results through GetObject, which unboxes the pinned copy.
            handle = GCHandle.Alloc(managedObject, GCHandleType.Pinned);
            ptr = handle.AddrOfPinnedObject();
        }

        /// <summary>
        /// Returns the object passed in on construction
        /// </summary>
        /// <returns>The object which will hold the results</returns>
        public T GetObject()
        {
            // A fresh copy is made of the pinned box on each call, so it reflects what the OS
            // wrote.
            return (T)handle.Target;
        }

        /// <summary>
        /// Sets the pinned object manually before it is passed to the OS. This COPIES the structure.
        /// </summary>
        /// <param name="scratch">The structure to set the allocation to</param>
        public void SetObject(T scratch)
        {
            // Writes straight into the pinned box, so later GetObject calls see these values.
            Marshal.StructureToPtr(scratch, ptr, false);
        }

        /// <summary>
        /// Gets a pointer for the currently tracked object
        /// </summary>
        /// <returns>A pointer to the object</returns>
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
            return Marshal.SizeOf(managedObject);
        }

        /// <summary>
        /// Destructor for the helper class
        /// </summary>
        ~PinnedObject()
        {
            // The finalizer frees the pin if the caller never disposes; pinned handles otherwise
            // stay for good.
            Dispose();
        }

        /// <summary>
        /// Disposes of any freeable objects
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // Free up the structure using its pointer
                if (handle.IsAllocated)
                    handle.Free();

                // GetObject is not valid after disposal because the handle no longer has a target.
                ptr = IntPtr.Zero; // Clear out the pointer
                disposed = true; // Mark that we have freed the structure
            }
        }
    }
}
