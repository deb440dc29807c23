/*
 * Builds a per-machine identifier from hardware properties read through WMI queries, and
 * separately reads the Windows machine GUID from the registry. GetHashedId chooses which
 * properties to collect by setting flags. getSelectedHardware then runs one query per enabled flag
 * through cachedSelect, strips each value to letters and digits, and drops empty ones. The values
 * are concatenated in a fixed order, hashed with SHA-1 and Base64-encoded. The result and each
 * non-empty query answer are cached on the single shared instance, so later calls reuse them.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using BatteryBar.Utilities;
using Microsoft.Win32;

internal sealed class HardwareIdentifier {
    #region Fields

    private static readonly object _lockObject = new object();

    /// <summary>
    /// The single instance created when the type loads; the private constructor stops other code
    /// from making more, so the caches below are shared by every caller of the static methods.
    /// </summary>
    private static readonly HardwareIdentifier _hardwareId = new HardwareIdentifier();
    /// <summary>
    /// Maps the concatenation of class, property and filter to the first sorted value; only
    /// non-empty answers are stored, so an empty result is queried again on the next call.
    /// </summary>
    private readonly Dictionary<string, string> _cachedSelects = new Dictionary<string, string>(10);
    /// <summary>
    /// Flags read by getSelectedHardware to decide which queries run; GetHashedId sets all of them
    /// before collecting.
    /// </summary>
    private bool _collectProcessor;
    private bool _collectBios;
    private bool _collectBiosDetail;
    private bool _collectNic;
    private bool _collectNicDetail;
    private bool _collectHdd;
    private bool _collectScsi;
    private bool _collectComputerSystemProduct;
    private bool _collectIde;
    private bool _collectBlockDrive;
    /// <summary>
    /// Base64 SHA-1 of the collected values, or null while not yet computed or after the last
    /// collection attempt threw.
    /// </summary>
    private string _cachedHardwareId;
    /// <summary>
    /// Guid.Empty means not yet read or no usable registry value; GetMachineId goes back to the
    /// registry while it stays empty.
    /// </summary>
    private Guid _pcGuid = Guid.Empty;
    private object _machineId = new object();

    #endregion Fields

    #region Constructors

    private HardwareIdentifier() { }

    #endregion Constructors

    #region Methods

    public static HardwareIdentifier GetInstance() {
        return _hardwareId;
    }

    public static string GetHardwareId() {
        return _hardwareId.GetHashedId();
    }

    public static Guid GetMachineGuid() {
        return _hardwareId.GetMachineId();
    }

    private bool collectProcessor() {
        return _collectProcessor;
    }

    private void setCollectProcessor(bool value) {
        _collectProcessor = value;
    }

    private bool collectBios() {
        return _collectBios;
    }

    private void setCollectBios(bool value) {
        _collectBios = value;
    }

    private bool collectBiosDetail() {
        return _collectBiosDetail;
    }

    private void setCollectBiosDetail(bool value) {
        _collectBiosDetail = value;
    }

    private bool collectNic() {
        return _collectNic;
    }

    private void setCollectNic(bool value) {
        _collectNic = value;
    }

    private bool collectNicDetail() {
        return _collectNicDetail;
    }

    private void setCollectNicDetail(bool value) {
        _collectNicDetail = value;
    }

    private bool collectHdd() {
        return _collectHdd;
    }

    private void setCollectHdd(bool value) {
        _collectHdd = value;
    }

    private bool collectScsi() {
        return _collectScsi;
    }

    private void setCollectScsi(bool value) {
        _collectScsi = value;
    }

    private bool collectComputerSystemProduct() {
        return _collectComputerSystemProduct;
    }

    private void setCollectComputerSystemProduct(bool value) {
        _collectComputerSystemProduct = value;
    }

    private bool collectIde() {
        return _collectIde;
    }

    private void setCollectIde(bool value) {
        _collectIde = value;
    }

    private bool collectBlockDrive() {
        return _collectBlockDrive;
    }

    private void setCollectBlockDrive(bool value) {
        _collectBlockDrive = value;
    }

    private List<string> getSelectedHardware() {
        List<string> selectedHardwareList = new List<String>();

        // Each enabled source adds one entry in this fixed order, which is the order the values
        // are concatenated before hashing; reordering the blocks changes every identifier.
        if (collectComputerSystemProduct()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect(
                        "Win32_ComputerSystemProduct",
                        "UUID")));
        }
        if (collectProcessor()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_Processor",
                        "ProcessorId")));
        }
        if (collectBios()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_BIOS",
                        "SerialNumber")));
        }
        if (collectBiosDetail()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_BIOS",
                        StringTable.aaa(-1649963590))));
        }
        // Only adapters with IP enabled are queried; with several of them, cachedSelect keeps the
        // smallest value after sorting.
        if (collectNic()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_NetworkAdapterConfiguration",
                        "MACAddress",
                        "IPEnabled=true")));
        }
        if (collectNicDetail()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_NetworkAdapterConfiguration",
                        StringTable.aaa(-1649963745),
                        "IPEnabled=true")));
        }
        if (collectHdd()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_DiskDrive",
                        "SerialNumber",
                        "MediaType=\"Fixed hard disk media\"")));
        }
        if (collectScsi()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_SCSIController",
                        "DeviceID")));
        }
        if (collectIde()) {
            selectedHardwareList.Add(
                removeRegexChars(
                    cachedSelect("Win32_IDEController",
                        "DeviceID")));
        }
        // Falls back through three disk filters: fixed media first, then any disk with two or more
        // partitions, then external media. It takes the first filter that yields a serial.
        if (collectBlockDrive()) {
            String blockDriveSerial = cachedSelect(
                "Win32_DiskDrive",
                "SerialNumber",
                "MediaType=\"Fixed hard disk media\"");

            if (string.IsNullOrEmpty(blockDriveSerial)) {
                blockDriveSerial = cachedSelect(
                    "Win32_DiskDrive",
                    "SerialNumber",
                    "Partitions>=2");
            }
            if (string.IsNullOrEmpty(blockDriveSerial)) {
                blockDriveSerial = cachedSelect(
                    "Win32_DiskDrive",
                    "SerialNumber",
                    "MediaType=\"External hard disk media\"");
            }
            selectedHardwareList.Add(removeRegexChars(blockDriveSerial));
        }

        // Drops empty entries in place; decrementing i re-checks the index that the following
        // element has shifted into.
        for (int i = 0; i < selectedHardwareList.Count; i++) {
            if (string.IsNullOrEmpty(selectedHardwareList[i])) {
                selectedHardwareList.RemoveAt(i);
                i--;
            }
        }

        // Thrown when no source produced a value; GetHashedId catches it and tries again.
        if (selectedHardwareList.Count == 0) {
            throw new InvalidOperationException("Error, unable to collect local hardware information.");
        }
        System.GC.WaitForPendingFinalizers();
        return selectedHardwareList;
    }

    private string GetHashedId() {
        // Double-checked: the unlocked test keeps the cached path cheap, and the second test
        // inside the lock stops two threads that both saw it empty from collecting twice.
        if (string.IsNullOrEmpty(_cachedHardwareId)) {
            using (TimedLock.Lock(_lockObject)) {
                if (string.IsNullOrEmpty(_cachedHardwareId)) {
                    // Five sources are enabled here, and the loop below treats a list of exactly
                    // five entries as complete; enabling or disabling a source means changing that
                    // count too.
                    setCollectComputerSystemProduct(true);
                    setCollectProcessor(true);
                    setCollectBios(true);
                    setCollectNic(false);
                    setCollectHdd(false);
                    setCollectScsi(false);
                    setCollectIde(false);
                    setCollectBlockDrive(false);
                    setCollectBiosDetail(true);
                    setCollectNicDetail(true);

                    List<string> selectedHardwareList = null;
                    int attempts = 1;
                    // Up to five attempts, 250 ms apart. Because non-empty answers are cached, a
                    // retry only re-runs the queries that came back empty. If every attempt falls
                    // short, the last list is kept even with fewer than five entries; the list is
                    // null only if the last attempt threw.
                    while (attempts <= 5) {
                        DebugLog.Log(DebugLog.LogLevel.Info, "collectHardwareId attempt #{0}", attempts.ToString());
                        try {
                            selectedHardwareList = getSelectedHardware();
                            if (selectedHardwareList != null &&
                                selectedHardwareList.Count == 5) {
                                break;
                            }
                        }
                        catch (Exception ex) {
                            DebugLog.Log(DebugLog.LogLevel.Error, "Exception collecting local hardware information:" + ex.Message);
                            selectedHardwareList = null;
                        }
                        System.Threading.Thread.Sleep(250);
                        attempts++;
                    }

                    // A null id here makes the next call run the whole collection again.
                    if (selectedHardwareList == null) {
                        _cachedHardwareId = null;
                    }
                    else {
                        StringBuilder hardwareIdBuilder = new StringBuilder();
                        foreach (string s in selectedHardwareList) {
                            hardwareIdBuilder.Append(s);
                        }
                        _cachedHardwareId = hardwareIdBuilder.ToString();
                        // Example: the 20-byte SHA-1 digest Base64-encodes to 28 characters ending
                        // in one '=', which the trim removes, leaving 27.
                        SHA1CryptoServiceProvider provider = new SHA1CryptoServiceProvider();
                        _cachedHardwareId = Convert.ToBase64String(
                            provider.ComputeHash(
                                System.Text.Encoding.UTF8.GetBytes(
                                    _cachedHardwareId))).Trim(new char[] { '=' });
                        DebugLog.Log(DebugLog.LogLevel.Info, "Hardware id: " + _cachedHardwareId);
                    }
                }
            }
        }
        return _cachedHardwareId;
    }

    private Guid GetMachineId() {
        // Reads the registry on every call until a usable value has been found.
        if (_pcGuid == Guid.Empty) {
            RegistryKey pcManagementKey =
                Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Management", false);
            object key = pcManagementKey == null ? null : pcManagementKey.GetValue("MachineGuid");
            if(key != null) {
                // A value of another registry type leaves _pcGuid empty; a string that is not a
                // GUID makes the Guid constructor throw.
                if(key is string) {
                    _pcGuid = new Guid(key.ToString());
                }
            }
            else {
                _pcGuid = Guid.Empty;
            }
        }
        return _pcGuid;
    }

    /// <summary>
    /// Keeps only ASCII letters and digits, in their original case; the uppercase copy is used just
    /// for the test. Example: "00:1a-2B" becomes "001a2B". Walking backward means Remove only
    /// shifts characters that were already checked.
    /// </summary>
    private string removeRegexChars(string input) {
        StringBuilder modifiedInput = new StringBuilder(input);
        for (int index = (modifiedInput.Length - 1); index >= 0; index--) {
            char currentChar = Char.ToUpper(modifiedInput[index]);
            if (currentChar < 'A' || currentChar > 'Z') {
                if (currentChar < '0' || currentChar > '9') {
                    modifiedInput.Remove(index, 1);
                }
            }
        }
        return modifiedInput.ToString();
    }

    private string cachedSelect(string from, string select) {
        return cachedSelect(from, select, null);
    }

    private string cachedSelect(string from, string select, string where) {
        // A null filter adds nothing to the key; for example, Win32_Processor with ProcessorId
        // gives "Win32_ProcessorProcessorId".
        string cacheKey = from + select + where;
        if (_cachedSelects.ContainsKey(cacheKey)) {
            DebugLog.Log(DebugLog.LogLevel.Verbose, "Query cache hit: {0}<{1}>", cacheKey, _cachedSelects[cacheKey]);
            return _cachedSelects[cacheKey];
        }

        DebugLog.Log(DebugLog.LogLevel.Info, "Caching query results for: " + cacheKey);

        ManagementObjectSearcher searcher = new ManagementObjectSearcher(
            "SELECT " + select
            + " FROM " + from
            + ((where == null) ? "" : " WHERE " + where));
        ManagementObjectCollection managementObjectCollection = searcher.Get();
        if (managementObjectCollection == null) {
            throw new ManagementException("No results:" + searcher.Query.QueryString);
        }

        List<string> values = new List<string>(managementObjectCollection.Count);
        // Instances whose property is null throw on ToString and are skipped with a warning.
        foreach (ManagementObject managementObject in managementObjectCollection) {
            try {
                values.Add(managementObject[select].ToString());
            }
            catch (NullReferenceException) {
                DebugLog.Log(DebugLog.LogLevel.Warning, "No results for: " + searcher.Query.QueryString);
            }
        }
        // Sorting makes the chosen value independent of the order in which WMI returns instances,
        // so a machine with several disks or adapters keeps the same answer.
        values.Sort();

        if (values.Count > 0) {
            _cachedSelects.Add(cacheKey, values[0]);
            DebugLog.Log(DebugLog.LogLevel.Info, "Selected value {0}<{1}>", cacheKey, values[0]);
            return values[0];
        }

        // Empty results
        return string.Empty;
    }

    #endregion Methods
}
