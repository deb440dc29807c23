// STAND-IN DEVICE: replaces the Windows battery driver on machines without one. It is not the
// program's own battery code: it only answers the driver's queries from a small text file,
// battery.txt in the settings folder (Setting.SettingsPath), which is read again at every query,
// so a person or a test changes the battery by rewriting the file. No file, or a file with no
// battery in it, is a machine without a battery.
//
//   ac=1                 mains power on (1) or off (0)
//   [battery]            starts a battery; the lines before the first one belong to the first
//   charging=0           1 while charging
//   capacity=31000       remaining capacity, mWh
//   full=45000           full-charge capacity, mWh
//   design=50000         design capacity, mWh
//   rate=-9500           mW, negative while discharging; 0 when the device reports no rate
//   voltage=11100        mV
//   estimate=            seconds to empty as the driver reports them; without it the driver's
//                        own rule applies: capacity / discharge rate while discharging, else unknown
//   id= name= serial= chemistry= cycles=   identity and facts
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Win32;

namespace BatteryBar.Utilities.Batteries
{
    internal sealed class BatteryFileDevice : IBatteryDevice
    {
        private const string PathPrefix = "battery.txt#";
        private readonly int _index;

        public BatteryFileDevice(string devicePath)
        {
            _index = int.Parse(devicePath.Substring(PathPrefix.Length), CultureInfo.InvariantCulture);
        }

        public static string FilePath
        {
            get { return Path.Combine(Setting.SettingsPath, "battery.txt"); }
        }

        public static List<string> Enumerate()
        {
            List<string> paths = new List<string>();
            for (int i = 0; i < ReadFile().Count; i++)
                paths.Add(PathPrefix + i);
            return paths;
        }

        public static bool IsSystemOnAC()
        {
            List<Dictionary<string, string>> batteries = ReadFile();
            return batteries.Count == 0 ? ReadValues(0, "ac", 1) != 0 : Number(batteries[0], "ac", 1) != 0;
        }

        public bool IsValid { get { return Values != null; } }

        public BatteryInformation QueryInformation()
        {
            Dictionary<string, string> values = Required;
            BatteryInformation information = new BatteryInformation();
            information.ChemistryCode = Encoding.ASCII.GetBytes((Text(values, "chemistry") + "\0\0\0\0").Substring(0, 4));
            information.FullChargedCapacity = (uint)Number(values, "full", 0);
            information.DesignedCapacity = (uint)Number(values, "design", Number(values, "full", 0));
            information.CycleCount = (uint)Number(values, "cycles", 0);
            return information;
        }

        public string QueryString(BatteryInformationLevel level)
        {
            Dictionary<string, string> values = Required;
            switch (level)
            {
                case BatteryInformationLevel.BatteryUniqueID: return Text(values, "id");
                case BatteryInformationLevel.BatteryDeviceName: return Text(values, "name");
                case BatteryInformationLevel.BatterySerialNumber: return Text(values, "serial");
                default: return string.Empty;
            }
        }

        public uint QueryEstimatedTime()
        {
            Dictionary<string, string> values = Required;
            if (values.ContainsKey("estimate") && values["estimate"].Length > 0)
                return (uint)Number(values, "estimate", 0);
            long rate = Number(values, "rate", 0);
            if (Number(values, "ac", 1) != 0 || rate >= 0)
                return uint.MaxValue;
            return (uint)(Number(values, "capacity", 0) * 3600 / -rate);
        }

        public BatteryStatus QueryStatus()
        {
            Dictionary<string, string> values = Required;
            BatteryStatus status = new BatteryStatus();
            bool ac = Number(values, "ac", 1) != 0;
            status.PowerState = (uint)(ac ? BatteryStatusPowerState.Online : BatteryStatusPowerState.Discharging);
            if (Number(values, "charging", 0) != 0)
                status.PowerState |= (uint)BatteryStatusPowerState.Charging;
            status.Capacity = (uint)Number(values, "capacity", 0);
            status.Voltage = (uint)Number(values, "voltage", 0);
            status.Rate = (int)Number(values, "rate", 0);
            return status;
        }

        public void Dispose()
        {
        }

        private Dictionary<string, string> Values
        {
            get
            {
                List<Dictionary<string, string>> batteries = ReadFile();
                return _index < batteries.Count ? batteries[_index] : null;
            }
        }

        private Dictionary<string, string> Required
        {
            get
            {
                Dictionary<string, string> values = Values;
                if (values == null)
                    throw new IOException("The battery is gone: " + PathPrefix + _index);
                return values;
            }
        }

        private static long ReadValues(int index, string key, long missing)
        {
            return File.Exists(FilePath) ? Number(Parse(File.ReadAllLines(FilePath))[index], key, missing) : missing;
        }

        /// <summary>
        /// The batteries in the file; the "ac" line holds for every battery.
        /// </summary>
        private static List<Dictionary<string, string>> ReadFile()
        {
            List<Dictionary<string, string>> blocks = File.Exists(FilePath) ? Parse(File.ReadAllLines(FilePath)) : new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> batteries = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> block in blocks)
            {
                if (block.ContainsKey("capacity"))
                {
                    if (!block.ContainsKey("ac") && blocks[0].ContainsKey("ac"))
                        block["ac"] = blocks[0]["ac"];
                    batteries.Add(block);
                }
            }
            return batteries;
        }

        private static List<Dictionary<string, string>> Parse(string[] lines)
        {
            List<Dictionary<string, string>> blocks = new List<Dictionary<string, string>>();
            blocks.Add(new Dictionary<string, string>());
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line == "[battery]")
                {
                    if (blocks[blocks.Count - 1].ContainsKey("capacity"))
                        blocks.Add(new Dictionary<string, string>());
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals > 0)
                    blocks[blocks.Count - 1][line.Substring(0, equals).Trim().ToLowerInvariant()] = line.Substring(equals + 1).Trim();
            }
            return blocks;
        }

        private static long Number(Dictionary<string, string> values, string key, long missing)
        {
            long number;
            return values.ContainsKey(key) && long.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : missing;
        }

        private static string Text(Dictionary<string, string> values, string key)
        {
            return values.ContainsKey(key) ? values[key] : string.Empty;
        }
    }
}
