using System;
using System.Runtime.InteropServices;

/// <summary>
/// A class that manages a memory pointer that can be used in
/// PInvoke calls.
/// </summary>
internal sealed class NativeBuffer<T> : System.IDisposable where T : struct 
{
    /// <summary>
    /// Field data
    /// </summary>
    protected T _value;
    protected int size;
    protected IntPtr pointer;
    protected bool disposed;

    /// <summary>
    /// Overloaded constructor to initialize the instance.
    /// </summary>
    public NativeBuffer(T value)
    {
        SetValue(value);
    }

    /// <summary>
    /// Reads the value of type T back from the pointer.
    /// </summary>
    public T GetValue()
    {
        // Refreshes the cached value from native memory so changes made by a native call are
        // returned. After Dispose, the last read value is returned.
        if (pointer != IntPtr.Zero)
        {
            _value = (T)Marshal.PtrToStructure(pointer, typeof(T));
        }
        return _value;
    }

    /// <summary>
    /// Allows the caller to set the new pointed to value
    /// </summary>
    /// <param name="value"></param>
    public void SetValue(T value)
    {
        // If the pointer was previously set, free up its memory
        if (pointer != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(pointer);
            pointer = IntPtr.Zero;
        }

        // Assign the supplied value
        _value = value;

        // Obtain the size of the structure
        size = Marshal.SizeOf(_value);

        // Allocate new memory to store the structure
        pointer = Marshal.AllocHGlobal(size);

        // Convert the structure to pointer form
        Marshal.StructureToPtr(_value, pointer, false);
    }

    /// <summary>
    /// Return a reference to the pointer
    /// </summary>
    /// <returns></returns>
    public IntPtr GetPointer()
    {
        return pointer;
    }

    /// <summary>
    /// Returns the size of the marshalled structure
    /// </summary>
    /// <returns></returns>
    public int GetSize()
    {
        return size;
    }

    /// <summary>
    /// Disposable interface support
    /// </summary>
    public void Dispose()
    {
        // The flag makes repeated Dispose calls harmless, and zeroing the pointer stops GetValue
        // reading freed memory.
        if (!disposed)
        {
            if (pointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pointer);
            }
            pointer = IntPtr.Zero;

            disposed = true;
        }
    }
}
