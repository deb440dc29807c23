/*
 * P/Invoke declarations for PowrProf.dll that enumerate scheme GUIDs by index, read a scheme's
 * friendly name, and get or set the active scheme; each returns a Win32 error code.
 */
using System;
using System.Runtime.InteropServices;

internal static class PowerNativeMethods
{
	[DllImport("PowrProf.dll", EntryPoint = "PowerEnumerate")]
	public static extern uint PowerEnumerate(IntPtr rootPowerKey,
		IntPtr schemeGuid, IntPtr subGroupOfPowerSettingsGuid,
		uint accessFlags, uint index, ref Guid buffer, ref uint bufferSize);

	[DllImport("PowrProf.dll", EntryPoint = "PowerReadFriendlyName")]
	public static extern uint PowerReadFriendlyName(IntPtr rootPowerKey,
		ref Guid schemeGuid, IntPtr subGroupOfPowerSettingsGuid,
		IntPtr powerSettingGuid, IntPtr buffer, ref uint bufferSize);

	/// <summary>
	/// The pointer written to activePolicyGuid is allocated by the system and must be released with
	/// LocalFree.
	/// </summary>
	[DllImport("PowrProf.dll", EntryPoint = "PowerGetActiveScheme")]
	public static extern uint PowerGetActiveScheme(IntPtr userRootPowerKey,
		ref IntPtr activePolicyGuid);

	[DllImport("PowrProf.dll", EntryPoint = "PowerSetActiveScheme")]
	public static extern uint PowerSetActiveScheme(IntPtr userRootPowerKey,
		ref Guid schemeGuid);
}
