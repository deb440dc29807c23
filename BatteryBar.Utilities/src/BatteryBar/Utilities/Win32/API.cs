using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// Windows calls the meter makes. Where the call has no Windows underneath (Mono on Linux),
    /// the plainest equivalent runs instead: the window rectangle comes from the control that owns
    /// the handle, the beep is the console bell, the product lookup reports failure, and hiding or
    /// showing the toolbar hides or shows the running meter itself.
    /// </summary>
    public static class API
    {
        public enum ProductType
        {
            Undefined = 0x00,
            HomeBasic = 0x02,
            HomeBasicN = 0x05,
            Starter = 0x0B
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool NativeGetWindowRect(IntPtr hWnd, out Rect rect);

        [DllImport("kernel32.dll", EntryPoint = "Beep")]
        private static extern bool NativeBeep(int frequency, int duration);

        [DllImport("kernel32.dll", EntryPoint = "GetProductInfo")]
        private static extern bool NativeGetProductInfo(int osMajor, int osMinor, int spMajor, int spMinor, out int productType);

        public static bool GetWindowRect(IntPtr hWnd, out Rect rect)
        {
            if (IsWindows)
                return NativeGetWindowRect(hWnd, out rect);

            rect = new Rect();
            Control control = hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
            if (control == null)
                return false;
            System.Drawing.Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
            rect.Left = bounds.Left;
            rect.Top = bounds.Top;
            rect.Right = bounds.Right;
            rect.Bottom = bounds.Bottom;
            return true;
        }

        public static void Beep(int frequency, int duration)
        {
            try
            {
                if (IsWindows)
                    NativeBeep(frequency, duration);
                else
                    Console.Beep();
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
            }
        }

        public static bool GetProductInfo(int osMajor, int osMinor, int spMajor, int spMinor, out int productType)
        {
            productType = (int)ProductType.Undefined;
            try
            {
                return IsWindows && NativeGetProductInfo(osMajor, osMinor, spMajor, spMinor, out productType);
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        public static void HideToolbar()
        {
            if (Setting.BatteryBar != null)
                Setting.BatteryBar.Visible = false;
        }

        public static void ShowToolbar()
        {
            if (Setting.BatteryBar != null)
                Setting.BatteryBar.Visible = true;
        }
    }
}
