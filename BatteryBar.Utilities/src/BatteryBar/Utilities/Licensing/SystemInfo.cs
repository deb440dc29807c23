/*
 * Builds hardware identifiers for licensing from WMI queries and a registry value, using one
 * shared instance that the public static methods lock. Each Create method first sets the source
 * flags. GetWMIInformation then queries only the enabled sources through WmiImport, which caches
 * the first sorted value per query, and the Create method retries that read up to five times. The
 * CPU ID interleaves slices of the cleaned values into 12 characters and applies Decode. The
 * motherboard ID hashes the joined values with SHA-1, and the license string pairs that ID with a
 * registry GUID or with the machine and user names.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Management;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Threading;
using BatteryBar.Utilities;
using System.Runtime.InteropServices;

namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Collects information from various system identifiers
    /// </summary>
	class SystemInfo
	{
        /// <summary>
        /// Cached motherboard ID. After a successful build it holds the trimmed Base64 SHA-1 hash,
        /// not the raw concatenation.
        /// </summary>
        string _mb;
        /// <summary>
        /// Cached CPU ID, reused only while it is exactly 12 characters long.
        /// </summary>
        string _cpu;
        /// <summary>
        /// Registry GUID cache. Guid.Empty means not yet read or not found, so the registry is read
        /// again on each call until a value turns up.
        /// </summary>
        Guid _guid = Guid.Empty;

        /// <summary>
        /// Source flags read by GetWMIInformation. They are shared instance state, so each Create
        /// method sets every flag before its read, and the static entry points hold the instance
        /// lock across that set-then-read sequence.
        /// </summary>
        bool _iDrive;
        bool _mac;
        bool _nic;
        bool _bios;

        bool _manufacturer;
        bool _product;
        bool _model;
        bool _processor;
        bool _serial;
        bool _socket;

        object MACLock = new Object();
        /// <summary>
        /// Cache of WmiImport results, keyed by class, property and filter text joined together.
        /// Only non-empty results are stored, so an empty query is run again on the next call.
        /// </summary>
        Dictionary<String, String> wmiTable = new Dictionary<string, string>(10);

        private SystemInfo()
		{
		}

        /// <summary>
        /// Created eagerly with the class, and also used as the lock object by the static methods
        /// below.
        /// </summary>
        private static readonly SystemInfo _instance = new SystemInfo();

		public static SystemInfo GetInstance()
		{
			return _instance;
		}

        public static String GetMotherboard()
        {
            String result;
            lock (_instance)
            {
                result = _instance.CreateMotherboardString();
            }
            return result;
        }

        public static String GetCPU()
        {
            String result;
            lock (_instance)
            {
                result = _instance.CreateCPUString();
            }
            return result;
        }

        public static String GetLicenseString()
        {
            String result;
            lock (_instance)
            {
                // InternalGetLicenseString calls GetGuid, which locks the same instance again.
                // Monitor locks are reentrant on the same thread, so this nested lock does not
                // block.
                result = _instance.InternalGetLicenseString();
            }
            return result;
        }

        public static Guid GetGuid()
        {
            Guid result;
            lock (_instance)
            {
                result = _instance.internalGetGUID();
            }
            return result;
        }

        public bool DriversEnabled
        {
            get { return _iDrive; }
            set { _iDrive = value; }
        }

        public bool MACEnabled
        {
            get { return _mac; }
            set { _mac = value; }
        }

        public bool NICEnabled
        {
            get { return _nic; }
            set { _nic = value; }
        }

        public bool BiosEnabled
        {
            get { return _bios; }
            set { _bios = value; }
        }

        public bool ManufacturerEnabled
        {
            get { return _manufacturer; }
            set { _manufacturer = value; }
        }

        public bool ProductEnabled
        {
            get { return _product; }
            set { _product = value; }
        }

        public bool ModelEnabled
        {
            get { return _model; }
            set { _model = value; }
        }

        public bool ProcessorEnabled
        {
            get { return _processor; }
            set { _processor = value; }
        }

        public bool SerialEnabled
        {
            get { return _serial; }
            set { _serial = value; }
        }

        public bool SocketEnabled
        {
            get { return _socket; }
            set { _socket = value; }
        }

        /// <summary>
        /// Queries the enabled sources in a fixed order: NIC, Manufacturer, Bios, Product,
        /// Processor, Socket, Serial, Model, MAC, Drivers. This order does not depend on how the
        /// flags were set, and it decides how the values are combined into the IDs.
        /// </summary>
        private List<string> GetWMIInformation()
        {
            List<string> wmiResults = new List<string>();

            if (NICEnabled)
                wmiResults.Add(CleanString(WmiImport(Strings.wmi_NICClass, Strings.wmi_DeviceProperty)));

            if (ManufacturerEnabled)
                wmiResults.Add(CleanString(WmiImport(Strings.wmi_ManufacturerClass, Strings.wmi_Manufacturer)));

            if (BiosEnabled)
                wmiResults.Add(CleanString(WmiImport("Win32_BaseBoard", Strings.wmi_SerialNumber)));

            if (ProductEnabled)
                wmiResults.Add(CleanString(WmiImport("Win32_BaseBoard", Strings.wmi_Product)));

            if (ProcessorEnabled)
                wmiResults.Add(CleanString(WmiImport("Win32_Processor", Strings.wmi_ProcessorId, Strings.wmi_ProcessorFilter)));

            if (SocketEnabled)
                wmiResults.Add(CleanString(WmiImport("Win32_Processor", Strings.wmi_CpuStatus, Strings.wmi_ProcessorFilter)));

            if (SerialEnabled)
                wmiResults.Add(CleanString(WmiImport(Strings.wmi_SerialClass, Strings.wmi_SerialProperty, Strings.wmi_PrimaryFilter)));

            if (ModelEnabled)
                wmiResults.Add(CleanString(WmiImport(Strings.wmi_ModelClass, Strings.wmi_DeviceProperty)));

            if (MACEnabled)
                wmiResults.Add(CleanString(WmiImport(Strings.wmi_MACClass, Strings.wmi_DeviceProperty)));

            if (DriversEnabled)
            {
                // The drive value falls back to up to two more queries, each used only when the
                // one before returned null or empty.
                string drive = WmiImport(Strings.wmi_DriveClass, Strings.wmi_DriveProperty, Strings.wmi_PrimaryFilter);
                if (string.IsNullOrEmpty(drive))
                    drive = WmiImport(Strings.wmi_DriveFallbackClass, Strings.wmi_DriveProperty, Strings.wmi_DriveFallbackFilter);
                if (string.IsNullOrEmpty(drive))
                    drive = WmiImport(Strings.wmi_DriveFallbackClass, Strings.wmi_DriveProperty, Strings.wmi_DriveLastFilter);
                wmiResults.Add(CleanString(drive));
            }

            // Drops sources that came back empty or lost all their characters in CleanString. i is
            // decremented after RemoveAt so the element shifted into slot i is still checked.
            for (int i = 0; i < wmiResults.Count; i++)
            {
                if (string.IsNullOrEmpty(wmiResults[i]))
                {
                    wmiResults.RemoveAt(i);
                    i--;
                }
            }

            // When no value remains at all, the caller's retry loop catches this exception and
            // tries again.
            if (wmiResults.Count == 0)
            {
                throw new InvalidOperationException(Strings.system_wmi_none);
            }

            foreach (string s in wmiResults)
            {
                DebugLog.Log(Strings.debug_wmi_found + s);
            }
            return wmiResults;
        }

        #region Create Licence String

        /// <summary>
        /// Generates the CPU ID and keeps a copy for future use. Takes first 12 bytes of generated id
        /// </summary>
		private string CreateCPUString()
        {
            // The cached value is reused only when it has the full 12 characters; otherwise the ID
            // is rebuilt.
            if (!String.IsNullOrEmpty(_cpu) && _cpu.Length == 12)
            {
                return _cpu;
            }

            // Only the Bios, MAC and NIC sources are used, giving at most three values in the
            // order NIC, Bios, MAC.
            this.ManufacturerEnabled = false;
            this.ProductEnabled = false;
            this.ModelEnabled = false;
            this.ProcessorEnabled = false;
            this.SerialEnabled = false;
            this.SocketEnabled = false;
            this.DriversEnabled = false;

            this.BiosEnabled = true;
            this.MACEnabled = true;
            this.NICEnabled = true;

            List<string> wmi = null;
            // Makes up to five attempts with a 250 ms pause after each one that does not return
            // all three values. If no attempt returns all three, a shorter list from the last
            // attempt is kept, while an exception sets the list back to null.
            for (int i = 1; i <= 5; i++)
            {
                DebugLog.Log(Strings.debug_cpuid_fetch, i.ToString());
                try
                {
                    wmi = GetWMIInformation();
                    if (wmi != null && wmi.Count == 3) break;
                }
                catch (Exception ex)
                {
                    DebugLog.Log(Strings.debug_cpuid_error + ex.Message);
                    wmi = null;
                }
                    
                Thread.Sleep(250);
            }
            // Null only when the last attempt threw, because GetWMIInformation never returns an
            // empty list.
            if (wmi == null)
            {
                _cpu = null;
                return null;
            }

            // Each value contributes a slice of 12 / count characters: 4 for three values, 6 for
            // two, 12 for one. A value too short for its slice is added whole, and the shortfall
            // is carried to the next value.
            int strLen = 12 / wmi.Count;
            int remainder = 0;
            string cpuString = string.Empty;
            bool reverse = false;            
            // Passes alternate between taking slices from the start and from the end of each value
            // until 12 characters are gathered. Example with ABCDEFGH, 12 and XYZWVUTS: ABCD is
            // taken first, then 12 is short by 2 and is added whole, then XYZWVU is taken with the
            // extra 2, giving ABCD12XYZWVU.
            do
            {
                foreach (string s in wmi)
                {
                    if (s.Length >= strLen + remainder)
                    {
                        if (reverse)
                        {
                            cpuString += s.Substring(s.Length - strLen - remainder, strLen + remainder);
                        }
                        else
                        {
                            cpuString += s.Substring(0, strLen + remainder);
                        }

                        remainder = 0;
                    }
                    else
                    {
                        // On a forward pass the short value goes through Decode; on a reverse pass
                        // it is added as is.
                        remainder += strLen - s.Length;
                        if (reverse)
                        {
                            cpuString += s;
                        }
                        else
                        {
                            cpuString += Decode(s);
                        }
                    }
                    if (cpuString.Length >= 12)
                    {
                        break;
                    }
                }

                reverse = !reverse;
            } while (cpuString.Length < 12);

            // Keeps only the first 12 characters, then applies Decode and upper-casing, so
            // ABCD12XYZWVU becomes NOPQ12KLMJIH.
            cpuString = Decode(cpuString.Substring(0, 12)).ToUpper();
            _cpu = cpuString;

            DebugLog.Log(Strings.debug_cpuid + _cpu);
            return _cpu;
        }

        /// <summary>
        /// Generates the Motherboard ID and keeps a copy for future use.
        /// </summary>
        /// <returns></returns>
		private string CreateMotherboardString()
		{
		    if (!String.IsNullOrEmpty(_mb))
		    {
		        return _mb;
		    }

		    // Five sources are enabled, and they are combined in the order NIC, Manufacturer,
		    // Bios, Product, Socket.
		    this.ManufacturerEnabled = true;
		    this.NICEnabled = true;
		    this.ProductEnabled = true;
		    this.BiosEnabled = true;
		    this.ProcessorEnabled = false;
		    this.SocketEnabled = true;
		    this.SerialEnabled = false;
		    this.ModelEnabled = false;
		    this.MACEnabled = false;
		    this.DriversEnabled = false;

            List<string> wmi = null;
            for (int i = 1; i <= 5; i++)
            {
                DebugLog.Log(Strings.debug_mbid_fetch, i.ToString());
                try
                {
                    wmi = GetWMIInformation();
                    // Stops early only when all five values came back. Otherwise the last
                    // successful list is used, possibly with fewer values, which yields a
                    // different ID.
                    if (wmi != null && wmi.Count == 5) break;
                }
                catch (Exception ex)
                {
                    DebugLog.Log(Strings.debug_mbid_error + ex.Message);
                    wmi = null;
                }

                Thread.Sleep(250);
            }
            if (wmi == null)
            {
                _cpu = null;
                return null;
            }

            StringBuilder sb = new StringBuilder();
		    foreach (string s in wmi)
		    {
		        sb.Append(s);
		    }
		    _mb = sb.ToString();

		    //hash the MB string
		    SHA1 sha1 = new SHA1CryptoServiceProvider();
		    // The 20-byte SHA-1 hash of the UTF-8 concatenation encodes to 28 Base64 characters
		    // ending in one '='. Trimming leaves 27 characters, so the ID length is fixed whatever
		    // the input lengths.
		    byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(_mb));
		    _mb = Convert.ToBase64String(hash).Trim('=');

		    DebugLog.Log(Strings.debug_mbid + _mb);
		    return _mb;
		}

        private string InternalGetLicenseString()
        {
            Guid result = GetGuid();
            // With no GUID in the registry, the machine and user names take its place, so the
            // string depends on the logged-on user. A found GUID is formatted as 32 hex digits
            // without hyphens.
            if (result.CompareTo(Guid.Empty) == 0)
            {
                return CreateMotherboardString() + Strings.license_Delimiter + Environment.MachineName + Strings.license_Delimiter + Environment.UserName;
            }
            else
            {
                return CreateMotherboardString() + Strings.license_Delimiter + GetGuid().ToString("N");
            }
        }

        #endregion Create Licence String

        #region Private Methods

        private Guid internalGetGUID()
        {
            if (_guid != Guid.Empty)
            {
                return _guid;
            }
            else
            {
                // Reads from HKEY_LOCAL_MACHINE. A missing key or a non-string value leaves the
                // GUID empty, while a string that is not a valid GUID makes the Guid constructor
                // throw FormatException.
                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(Strings.registry_LicenseKey);
                object result = rKey != null ? rKey.GetValue(Strings.registry_LicenseValue) : null;
                if (result != null && result is String)
                {
                    _guid = new Guid(result.ToString());
                }
                else
                {
                    _guid = Guid.Empty;
                }
                return _guid;
            }
        }

        /// <summary>
        /// Keeps only ASCII letters and digits in their original case; the upper-casing is only for
        /// the test. Walking backwards means Remove never shifts a character that is still to be
        /// checked. Example: 00:1a-2B becomes 001a2B.
        /// </summary>
        private string CleanString(string input)
		{
			for(int x = input.Length - 1; x >= 0; x--)
			{
				char c = Char.ToUpper(input[x]);
				if(c <'A' || c > 'Z')
				{
					if(c< '0' || c > '9')
					{
						input = input.Remove(x,1);
					}
				}
			}
			return input;
		} 		

		private string WmiImport(string path, string param)
		{
            return WmiImport(path, param, null);
		}

        private string WmiImport(string path, string param, string where)
        {
            // A null filter adds nothing to the key, so the two-argument overload and a null
            // filter share one cache entry.
            string wmiKey = path + param + where;
            List<string> wmiValues;

            if (wmiTable.ContainsKey(wmiKey))
            {
                DebugLog.Log(Strings.debug_cache_item, wmiKey, wmiTable[wmiKey]);
                return wmiTable[wmiKey];
            }
            else
            {
                DebugLog.Log(Strings.debug_wmi_cache_does_not_have + wmiKey);

                string query = Strings.wmi_select + param + Strings.wmi_from + path + Strings.wmi_where + where;
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection Instances = null;
                Instances = searcher.Get();
                if (Instances == null)
                {
                    throw new ManagementException(Strings.wmi_from_null + searcher.Query.QueryString);
                }

                wmiValues = new List<string>(Instances.Count);

                // loop through each instance and build array
                foreach (ManagementObject mo in Instances)
                {
                    // A missing property makes mo[param] null and ToString throw; that instance is
                    // logged and skipped.
                    try
                    {
                        wmiValues.Add(mo[param].ToString());
                    }
                    catch (NullReferenceException)
                    {
                        DebugLog.Log(Strings.wmi_param_null + searcher.Query.QueryString);
                    }
                }

                // Sorting before taking the first value makes the result independent of the order
                // in which WMI returns several instances.
                wmiValues.Sort();

                if (wmiValues.Count > 0)
                {
                    wmiTable.Add(wmiKey, wmiValues[0]);
                    DebugLog.Log(Strings.debug_wmi_adding_cache, wmiKey, wmiValues[0]);
                    return wmiValues[0];
                }

                // Empty results are returned but not cached.
                return string.Empty;
            }
        }

        /// <summary>
        /// ROT 13 Implementation
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private string Decode(string input)
        {
            // ROT13 on ASCII letters only: 'a' (97) becomes 110 'n', and 'N' (78) becomes 65 'A'.
            // Digits and other characters pass through unchanged, so applying it twice restores
            // the input.
            string output = string.Empty;
            for (int x = 0; x < input.Length; x++)
            {
                char current = Convert.ToChar(input.Substring(x, 1));
                int code = current;
                if (code >= 97 && code <= 109) code += 13;
                else if (code >= 110 && code <= 122) code -= 13;
                else if (code >= 65 && code <= 77) code += 13;
                else if (code >= 78 && code <= 90) code -= 13;
                output += (char)code;
            }
            return output;
        }
        #endregion Private Methods

    }
}
