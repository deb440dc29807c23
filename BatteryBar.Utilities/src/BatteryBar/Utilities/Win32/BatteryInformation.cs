using System.Runtime.InteropServices;
using System.Text;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// The kinds of information IOCTL_BATTERY_QUERY_INFORMATION returns (BATTERY_QUERY_INFORMATION_LEVEL).
    /// </summary>
    internal enum BatteryInformationLevel
    {
        BatteryInformation = 0,
        BatteryGranularityInformation,
        BatteryTemperature,
        BatteryEstimatedTime,
        BatteryDeviceName,
        BatteryManufactureDate,
        BatteryManufactureName,
        BatteryUniqueID,
        BatterySerialNumber
    }

    /// <summary>
    /// BATTERY_INFORMATION: the battery's fixed facts (capacities in mWh).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BatteryInformation
    {
        public uint Capabilities;
        public byte Technology;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Reserved;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ChemistryCode;
        public uint DesignedCapacity;
        public uint FullChargedCapacity;
        public uint DefaultAlert1;
        public uint DefaultAlert2;
        public uint CriticalBias;
        public uint CycleCount;

        /// <summary>
        /// The four-letter chemistry code, e.g. "LION".
        /// </summary>
        public string Chemistry
        {
            get { return ChemistryCode == null ? string.Empty : Encoding.ASCII.GetString(ChemistryCode).TrimEnd('\0'); }
        }
    }

    /// <summary>
    /// BATTERY_STATUS: what IOCTL_BATTERY_QUERY_STATUS returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct BatteryStatus
    {
        public uint PowerState;
        public uint Capacity;
        public uint Voltage;
        public int Rate;
    }

    /// <summary>
    /// The chemistry codes a battery reports, lower-case as GetChemistry compares them, and their
    /// display names.
    /// </summary>
    internal static class StringLookup
    {
        public const string BatteryChipsetUnknown = "Unknown";
        public const string BatteryLithiumIon = "li";
        public const string BatteryLithiumIonName = "Lithium Ion";
        public const string BatteryNickelCadmium = "nic";
        public const string BatteryNickelCadmiumName = "Nickel Cadmium";
        public const string BatteryPbAcid = "pbac";
        public const string BatteryPbAcidName = "Lead Acid";
        public const string BatteryNiCd = "nicd";
        public const string BatteryNiCdName = "Nickel Cadmium";
        public const string BatteryNiMH = "nimh";
        public const string BatteryNiMHName = "Nickel Metal Hydride";
        public const string BatteryLiIon = "lion";
        public const string BatteryLiIonName = "Lithium Ion";
        public const string BatteryZnAc = "znar";
        public const string BatteryZnAcName = "Zinc Air";
    }
}
