using System;
using System.Runtime.InteropServices;

/// <summary>
/// A horizontal and vertical distance pair
/// </summary>
internal sealed class PercentageRelevance
{
    /// <summary>
    /// Plain value pair with no validation, so negative distances are kept as given.
    /// </summary>
    public int PercentStart, PercentLength;
    public PercentageRelevance(int percentStart, int percentLength)
    {
        this.PercentStart = percentStart;
        this.PercentLength = percentLength;
    }
}

/// <summary>
/// A class that manages a type allocation.  This makes
/// marshalling into structs much easier.
/// </summary>
internal sealed class PinnedBuffer<T> : System.IDisposable where T : struct
{
    /// <summary>
    /// Field data that stores the managed typed value
    /// </summary>
    protected T _valObj;

    /// <summary>
    /// Holds the GCHandle that pins our structure in memory
    /// </summary>
    protected GCHandle handle;

    /// <summary>
    /// Holds the pointer to our structure for marshalling
    /// </summary>
    protected IntPtr address;

    /// <summary>
    /// Whether the pinned handle has already been released
    /// </summary>
    protected bool disposed;

    /// <summary>
    /// The public, no argument constructor
    /// </summary>
    public PinnedBuffer()
    {
        _valObj = new T();
        handle = GCHandle.Alloc(_valObj, GCHandleType.Pinned);
        address = handle.AddrOfPinnedObject();
    }

    /// <summary>
    /// Returns the managed value associated with this object
    /// </summary>
    public T GetValue()
    {
        return (T)handle.Target;
    }

    /// <summary>
    /// Allows the caller to set the new pointed to value
    /// </summary>
    /// <param name="value"></param>
    public void SetValue(T value)
    {
        Marshal.StructureToPtr(value, address, false);
    }

    /// <summary>
    /// Gets the pointer to the value
    /// </summary>
    public IntPtr GetAddress()
    {
        return address;
    }

    /// <summary>
    /// Gets the marshalled size of the struct
    /// </summary>
    public int GetSize()
    {
        return System.Runtime.InteropServices.Marshal.SizeOf(_valObj);
    }

    /// <summary>
    /// Dispose of the pinned object.
    /// </summary>
    public void Dispose()
    {
        // The flag makes repeated Dispose calls harmless. The address is zeroed so later
        // GetAddress calls return IntPtr.Zero rather than a freed location.
        if (!disposed)
        {
            if (handle.IsAllocated)
            {
                handle.Free();
            }
            address = System.IntPtr.Zero;

            disposed = true;
        }
    }
}
