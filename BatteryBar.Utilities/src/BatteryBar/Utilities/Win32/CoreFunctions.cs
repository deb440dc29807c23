using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// A structure representing a box
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        // Positions
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width { get { return Right - Left; } }
        public int Height { get { return Bottom - Top; } }
    }

    /// <summary>
    /// NCCalcSize Parameteres to pass into the DWM API
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NCCalcSizeParams
    {
        // Stages based on operating system state
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        private Rect[] rgrc;

        // Pointer to a WINDOWPOS structure that contains the size and position values for the window.
        private WindowPos lppos;
    };
}
