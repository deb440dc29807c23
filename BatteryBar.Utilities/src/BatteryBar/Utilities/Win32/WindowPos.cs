using System;
using System.Runtime.InteropServices;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// WINDOWPOS, sent with WM_WINDOWPOSCHANGING.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WindowPos
    {
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public int flags;
    }
}
