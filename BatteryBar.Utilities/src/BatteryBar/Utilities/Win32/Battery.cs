using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// Structure used to query for information from the battery driver
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BatteryQueryInformation
    {
        /// <summary>
        /// Toggle. 1 for battery is present, 0 for battery is not present.
        /// </summary>
        public uint BatteryTag;
        /// <summary>
        /// The type of information to receive back from the device
        /// </summary>
        public BatteryInformationLevel InformationLevel;
        /// <summary>
        /// Capacity for rate/time query
        /// </summary>
        public int AtRate;
    }

    /// <summary>
    /// Structure used to determine battery reporting scales
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BatteryReportingScales
    {
        /// <summary>
        /// Granularity for battery for capacity reporting
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public BatteryReportingScale[] GranularityInformationArray;
    }

    /// <summary>
    /// Structure used to report back battery capacity information
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BatteryReportingScale
    {
        /// <summary>
        /// Granularity of the battery capacity in this reporting scale
        /// </summary>
        public uint Granularity;
        /// <summary>
        /// Capacity of the battery at this reporting scale
        /// </summary>
        public uint Capacity;
    }

    /// <summary>
    /// Structure used to determine when the battery driver's capacity and/or power levels
    /// change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BatteryWaitForStatus
    {
        /// <summary>
        /// Toggle. 1 for battery is present, 0 for battery is not present.
        /// </summary>
        public uint BatteryTag;
        /// <summary>
        /// Timeout for the driver while waiting for status change
        /// </summary>
        public uint Timeout;
        /// <summary>
        /// Power state to detect when it changes. Driverspecific.
        /// </summary>
        public uint PowerState;
        /// <summary>
        /// A low capacity trigger
        /// </summary>
        public uint LowCapacity;
        /// <summary>
        /// A high capacity trigger
        /// </summary>
        public uint HighCapacity;
    }
}
