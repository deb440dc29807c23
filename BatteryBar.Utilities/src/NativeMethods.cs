[System.Security.SuppressUnmanagedCodeSecurity()]
internal static partial class NativeMethods {
    
    [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint="AnimateWindow", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    internal static extern int AnimateWindow(System.IntPtr windowHandle, int duration, NativeMethods.AnimateFlags flags);
    
    internal static int HighWord(int value) {
        int source = value;
        return checked(((int)((source >> 16) 
                    & 65535)));
    }
    
    internal static int HighWordFromPointer(System.IntPtr value) {
        System.IntPtr source = value;
        return NativeMethods.HighWord(((int)((long)(source))));
    }
    
    internal static int LowWord(int value) {
        int source = value;
        return ((int)((source & 65535)));
    }
    
    internal static int LowWordFromPointer(System.IntPtr value) {
        System.IntPtr source = value;
        return NativeMethods.LowWord(((int)((long)(source))));
    }
    
    internal struct PointSizeBlock {
        
        public System.Drawing.Point Location;
        
        public System.Drawing.Size Size;
        
        public System.Drawing.Point Offset;
        
        public System.Drawing.Size Extent;
        
        public System.Drawing.Size Margin;
    }
}
