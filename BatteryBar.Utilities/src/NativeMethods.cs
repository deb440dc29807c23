[System.Security.SuppressUnmanagedCodeSecurity()]
internal static partial class NativeMethods {
    
    /// <summary>
    /// Binds the Win32 AnimateWindow function. The int result is nonzero when the call succeeds.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint="AnimateWindow", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    internal static extern int AnimateWindow(System.IntPtr windowHandle, int duration, NativeMethods.AnimateFlags flags);
    
    /// <summary>
    /// Shifts right, then masks to 16 bits: 0x12345678 gives 0x1234. The mask also clears
    /// sign-extended bits, so a negative input still yields 0 to 65535.
    /// </summary>
    internal static int HighWord(int value) {
        return (value >> 16) & 65535;
    }
    
    /// <summary>
    /// The pointer is converted through long to int, so only its low 32 bits reach HighWord.
    /// </summary>
    internal static int HighWordFromPointer(System.IntPtr value) {
        return NativeMethods.HighWord((int)(long)value);
    }
    
    internal static int LowWord(int value) {
        return value & 65535;
    }
    
    internal static int LowWordFromPointer(System.IntPtr value) {
        return NativeMethods.LowWord((int)(long)value);
    }
    
    internal struct PointSizeBlock {
        
        public System.Drawing.Point Location;
        
        public System.Drawing.Size Size;
        
        public System.Drawing.Point Offset;
        
        public System.Drawing.Size Extent;
        
        public System.Drawing.Size Margin;
    }
}
