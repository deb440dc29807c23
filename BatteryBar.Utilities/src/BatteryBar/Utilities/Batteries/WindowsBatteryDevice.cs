using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BatteryBar.Utilities.Win32;
using Microsoft.Win32.SafeHandles;

namespace BatteryBar.Utilities.Batteries
{
    /// <summary>
    /// A battery read through the Windows battery driver: found with SetupDi on the battery device
    /// class, queried with IOCTL_BATTERY_QUERY_TAG, _INFORMATION and _STATUS.
    /// </summary>
    internal sealed class WindowsBatteryDevice : IBatteryDevice
    {
        private static readonly Guid GUID_DEVCLASS_BATTERY = new Guid("72631E54-78A4-11D0-BCF7-00AA00B7B32A");
        private const int DIGCF_PRESENT = 0x2, DIGCF_DEVICEINTERFACE = 0x10;
        private const uint IOCTL_BATTERY_QUERY_TAG = 0x294040, IOCTL_BATTERY_QUERY_INFORMATION = 0x294044, IOCTL_BATTERY_QUERY_STATUS = 0x29404C;
        private const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000, FILE_SHARE_READ = 1, FILE_SHARE_WRITE = 2, OPEN_EXISTING = 3;

        private readonly SafeFileHandle _handle;
        private readonly uint _tag;

        public WindowsBatteryDevice(string devicePath)
        {
            _handle = CreateFile(devicePath, GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (_handle.IsInvalid)
                return;
            // A tag of 0 is an empty battery slot.
            uint wait = 0, tag;
            int returned;
            if (!DeviceIoControl(_handle, IOCTL_BATTERY_QUERY_TAG, ref wait, 4, out tag, 4, out returned, IntPtr.Zero))
                tag = 0;
            _tag = tag;
        }

        public bool IsValid { get { return !_handle.IsInvalid && _tag != 0; } }

        public static List<string> Enumerate()
        {
            List<string> paths = new List<string>();
            Guid batteryClass = GUID_DEVCLASS_BATTERY;
            IntPtr devices = SetupDiGetClassDevs(ref batteryClass, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
            if (devices == new IntPtr(-1))
                throw new Win32Exception();
            try
            {
                SP_DEVICE_INTERFACE_DATA data = new SP_DEVICE_INTERFACE_DATA();
                data.cbSize = Marshal.SizeOf(data);
                for (uint index = 0; SetupDiEnumDeviceInterfaces(devices, IntPtr.Zero, ref batteryClass, index, ref data); index++)
                {
                    int size;
                    SetupDiGetDeviceInterfaceDetail(devices, ref data, IntPtr.Zero, 0, out size, IntPtr.Zero);
                    IntPtr detail = Marshal.AllocHGlobal(size);
                    try
                    {
                        // cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA: the DWORD plus one character,
                        // padded to 8 bytes on 64-bit Windows.
                        Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                        if (SetupDiGetDeviceInterfaceDetail(devices, ref data, detail, size, out size, IntPtr.Zero))
                            paths.Add(Marshal.PtrToStringAuto(new IntPtr(detail.ToInt64() + 4)));
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detail);
                    }
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(devices);
            }
            return paths;
        }

        public static bool IsSystemOnAC()
        {
            SYSTEM_POWER_STATUS status;
            return GetSystemPowerStatus(out status) && status.ACLineStatus == 1;
        }

        public BatteryInformation QueryInformation()
        {
            BatteryInformation information = new BatteryInformation();
            IntPtr buffer = Query(BatteryInformationLevel.BatteryInformation, Marshal.SizeOf(typeof(BatteryInformation)));
            try
            {
                if (buffer != IntPtr.Zero)
                    information = (BatteryInformation)Marshal.PtrToStructure(buffer, typeof(BatteryInformation));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return information;
        }

        public string QueryString(BatteryInformationLevel level)
        {
            IntPtr buffer = Query(level, 512);
            try
            {
                return buffer == IntPtr.Zero ? string.Empty : Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public uint QueryEstimatedTime()
        {
            IntPtr buffer = Query(BatteryInformationLevel.BatteryEstimatedTime, 4);
            try
            {
                return buffer == IntPtr.Zero ? uint.MaxValue : (uint)Marshal.ReadInt32(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public BatteryStatus QueryStatus()
        {
            BatteryWaitForStatus wait = new BatteryWaitForStatus();
            wait.BatteryTag = _tag;
            BatteryStatus status;
            int returned;
            if (!DeviceIoControl(_handle, IOCTL_BATTERY_QUERY_STATUS, ref wait, Marshal.SizeOf(wait), out status, Marshal.SizeOf(typeof(BatteryStatus)), out returned, IntPtr.Zero))
                throw new Win32Exception();
            return status;
        }

        /// <summary>
        /// One IOCTL_BATTERY_QUERY_INFORMATION call; the caller frees the buffer, which is zero when
        /// the driver has no such information.
        /// </summary>
        private IntPtr Query(BatteryInformationLevel level, int size)
        {
            BatteryQueryInformation query = new BatteryQueryInformation();
            query.BatteryTag = _tag;
            query.InformationLevel = level;
            IntPtr buffer = Marshal.AllocHGlobal(size);
            int returned;
            if (DeviceIoControl(_handle, IOCTL_BATTERY_QUERY_INFORMATION, ref query, Marshal.SizeOf(query), buffer, size, out returned, IntPtr.Zero))
                return buffer;
            Marshal.FreeHGlobal(buffer);
            return IntPtr.Zero;
        }

        public void Dispose()
        {
            _handle.Dispose();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVICE_INTERFACE_DATA
        {
            public int cbSize;
            public Guid InterfaceClassGuid;
            public int Flags;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEM_POWER_STATUS
        {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte SystemStatusFlag;
            public int BatteryLifeTime;
            public int BatteryFullLifeTime;
        }

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr parent, int flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr devices, IntPtr deviceInfo, ref Guid interfaceClass, uint index, ref SP_DEVICE_INTERFACE_DATA data);

        [DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr devices, ref SP_DEVICE_INTERFACE_DATA data, IntPtr detail, int detailSize, out int requiredSize, IntPtr deviceInfo);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr devices);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern SafeFileHandle CreateFile(string fileName, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint code, ref uint input, int inputSize, out uint output, int outputSize, out int returned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint code, ref BatteryQueryInformation input, int inputSize, IntPtr output, int outputSize, out int returned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle device, uint code, ref BatteryWaitForStatus input, int inputSize, out BatteryStatus output, int outputSize, out int returned, IntPtr overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetSystemPowerStatus(out SYSTEM_POWER_STATUS status);
    }
}
