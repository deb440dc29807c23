/*
 * Reads, enumerates and writes Windows power scheme settings through the powrprof.dll native API.
 * Callers pass GUIDs, and a Guid.Empty becomes a null pointer so that the scheme, subgroup or
 * setting can be left out. The native calls are adapted to two delegate shapes, one for reading
 * and one for writing, so that one generic reader and one generic writer can serve every value
 * kind. The reader asks for the buffer size first and then reads, and an enumeration stops at
 * ERROR_NO_MORE_ITEMS. Any other nonzero native status becomes an InvalidOperationException that
 * wraps a Win32Exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Globalization;

namespace BatteryBar.Utilities.PowerSchemes
{
	/// <summary>
	/// Holds only static helpers, so the public constructor creates an instance with no state.
	/// </summary>
	internal class VistaPowerHelper
	{
		public VistaPowerHelper() { }

		#region Private P/Invoke
		/// <summary>
		/// These externs take every GUID as an IntPtr so that a null pointer can stand for an
		/// omitted scheme, subgroup or setting. Each returns a Win32 status code, where zero means
		/// success.
		/// </summary>
		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerEnumerate(IntPtr rootPowerKey, IntPtr schemeGuid, IntPtr subGroupOfPowerSettingGuid, POWER_DATA_ACCESSOR accessFlags, uint index, IntPtr buffer, ref uint bufferSize);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadACValue(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr TypeBuffer,
		  IntPtr Buffer,
		  ref uint BufferSize);
		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadACValueIndex(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr AcValueIndex);
		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadDCValue(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr TypeBuffer,
		  IntPtr Buffer,
		  ref uint BufferSize);
		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadDCValueIndex(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr DcValueIndex);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadFriendlyName(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadDescription(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerReadPossibleValue(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  uint Type,
		  IntPtr Buffer,
		  ref uint BufferSize);

		/// <summary>
		/// The index writers take the index by value rather than through a buffer, so the
		/// PowerWrite*ValueIndex&lt;T&gt; wrappers below read it out of the buffer first.
		/// </summary>
		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerWriteACValueIndex(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  uint AcValueIndex);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerWriteDCValueIndex(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  uint DcValueIndex);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerWriteDescription(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  uint BufferSize);

		[DllImport("powrprof.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		static extern UInt32 PowerWriteFriendlyName(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  uint BufferSize);
		#endregion

		/// <summary>
		/// Returns the GUID of the active scheme, copied out of the native buffer into a managed
		/// Guid.
		/// </summary>
		internal static Guid GetActiveScheme()
		{
			IntPtr pOutGuid = IntPtr.Zero;
			try
			{
				// On success the native call sets pOutGuid to a buffer it allocated. The finally
				// block frees that buffer even when ThrowIfError throws.
				uint result = PowerGetActiveScheme(IntPtr.Zero, ref pOutGuid);
				ThrowIfError(result, "Unable to get the active power scheme. {0}");

				return (Guid)Marshal.PtrToStructure(pOutGuid, typeof(Guid));
			}
			finally
			{
				Marshal.FreeHGlobal(pOutGuid);
			}
		}
		/// <summary>
		/// Returns true whenever it returns, because a nonzero status throws before the comparison
		/// is reached.
		/// </summary>
		internal static bool SetActiveScheme(Guid schemeGuid)
		{
			uint result = PowerSetActiveScheme(IntPtr.Zero, ref schemeGuid);
			ThrowIfError(result, "Unable to {0} the active power scheme.{1}");
			return result == 0;
		}

		/// <summary>
		/// These delegate shapes let the generic TryReadPowerValue and WritePowerValue call any
		/// read or write API. The private wrappers at the end of the class adapt the externs whose
		/// signatures differ.
		/// </summary>
		internal delegate uint ReadDataFunc(IntPtr RootPowerKey, IntPtr SchemeGuid, IntPtr SubGroupOfPowerSettingGuid, IntPtr PowerSettingGuid, IntPtr Buffer, ref uint BufferSize);
		internal delegate uint WriteDataFunc(IntPtr RootPowerKey, IntPtr SchemeGuid, IntPtr SubGroupOfPowerSettingGuid, IntPtr PowerSettingGuid, IntPtr Buffer, uint BufferSize);

		/// <summary>
		/// These overloads take the GUID by ref, so the marshaler passes a pointer to it. The
		/// enumerate overload writes the enumerated GUID straight into pBuffer.
		/// </summary>
		[DllImport("powrprof.dll", SetLastError = true)]
		public static extern UInt32 PowerEnumerate(IntPtr rootPowerKey, IntPtr schemeGuid, IntPtr subGroupOfPowerSettingGuid, POWER_DATA_ACCESSOR accessFlags, uint index, ref Guid pBuffer, ref uint bufferSize);

		[DllImport("powrprof.dll", SetLastError = true)]
		public static extern UInt32 PowerReadFriendlyName(
			IntPtr RootPowerKey,
			ref Guid SchemeGuid,
			IntPtr SubGroupOfPowerSettingGuid,
			IntPtr PowerSettingGuid,
			IntPtr Buffer,
			ref uint BufferSize);

		[DllImport("powrprof.dll", SetLastError = true)]
		public static extern uint PowerGetActiveScheme(IntPtr UserRootPowerKey, ref IntPtr pActivePolicyGuid);

		[DllImport("powrprof.dll", SetLastError = true)]
		public static extern uint PowerSetActiveScheme(IntPtr UserRootPowerKey, ref Guid SchemeGuid);

		/// <summary>
		/// The sequence is lazy. Each step asks for the next index from 0 and stops when the read
		/// returns false, which happens when the native call reports ERROR_NO_MORE_ITEMS, and each
		/// step makes two native calls.
		/// </summary>
		internal static IEnumerable<T> GetPowerEnumeration<T>(Guid schemeGuid, Guid subGroupGuid, POWER_DATA_ACCESSOR accessFlags)
		{
			for (int i = 0; TryReadPowerValue<T>(schemeGuid, subGroupGuid, accessFlags, i, out T result); i++)
			{
				yield return result;
			}
		}
		/// <summary>
		/// Passes Guid.Empty as the setting, so its pointer is null. The lambda ignores guidPower
		/// and enumerates with the captured accessType and index.
		/// </summary>
		private static bool TryReadPowerValue<T>(Guid schemeGuid, Guid subGroupGuid, POWER_DATA_ACCESSOR accessType, int index, out T value)
		{
			return TryReadPowerValue(schemeGuid, subGroupGuid, Guid.Empty,
				(IntPtr rakey, IntPtr guidScheme, IntPtr subkey, IntPtr guidPower, IntPtr buffer, ref uint bufferSize) =>
				  PowerEnumerate(rakey, guidScheme, subkey, accessType, (uint)index, buffer, ref bufferSize)
				, out value, 0);
		}

		/// <summary>
		/// Yields entries for index 0, 1, 2 and so on until the native call reports
		/// ERROR_NO_MORE_ITEMS. WritePowerValue relies on this order to turn a value into an index.
		/// </summary>
		internal static IEnumerable<T> GetPossibleValues<T>(Guid schemeGuid, Guid powerSettingGuid)
		{
			for (int i = 0; TryReadPossibleValue<T>(schemeGuid, powerSettingGuid, i, out T value); i++)
			{
				yield return value;
			}
		}
		/// <summary>
		/// The scheme GUID is empty, so its pointer is null, and the lambda forwards the captured
		/// index as the possible-value index.
		/// </summary>
		private static bool TryReadPossibleValue<T>(Guid subGroupGuid, Guid powerSettingGuid, int index, out T value)
		{
			return TryReadPowerValue(Guid.Empty, subGroupGuid, powerSettingGuid,
				(IntPtr rakey, IntPtr guidScheme, IntPtr subkey, IntPtr guidPower, IntPtr buffer, ref uint bufferSize) =>
				  PowerReadPossibleValue(rakey, subkey, guidPower, IntPtr.Zero, (uint)index, buffer, ref bufferSize)
				, out value, 0);
		}

		/// <summary>
		/// The ArgumentException is thrown only when the try-variant returns false, that is, on
		/// ERROR_NO_MORE_ITEMS. Any other native failure surfaces as an InvalidOperationException
		/// from inside the read.
		/// </summary>
		internal static T ReadPowerValue<T>(Guid schemeGuid, Guid subGroupGuid, Guid powerSettingGUID, PowerValueType valueType)
		{
			if (!TryReadPowerValue<T>(schemeGuid, subGroupGuid, powerSettingGUID, valueType, out T result))
				throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture,
					"subGroupGuid({0}) and/or powerSettingGUID({1}) are subgroup GUIDs.", powerSettingGUID, schemeGuid));

			return result;
		}

		/// <summary>
		/// Picks the wrapper that matches valueType. For the index kinds the buffer size is fixed
		/// in advance, so the core reader skips the size query.
		/// </summary>
		internal static bool TryReadPowerValue<T>(Guid schemeGuid, Guid subGroupGuid, Guid powerSettingGUID, PowerValueType valueType, out T value)
		{
			ReadDataFunc function;
			uint arbitraryBufferSize = 0;
			switch (valueType)
			{
				case PowerValueType.AC:
					function = PowerReadACValue<T>;
					break;
				case PowerValueType.ACIndex:
					// Four bytes hold the single 32-bit index that the native call writes.
					arbitraryBufferSize = 4;
					function = PowerReadACValueIndex<T>;
					break;
				case PowerValueType.DC:
					function = PowerReadDCValue<T>;
					break;
				case PowerValueType.DCIndex:
					arbitraryBufferSize = 4;
					function = PowerReadDCValueIndex<T>;
					break;
				case PowerValueType.FriendlyName:
					function = PowerReadFriendlyName<T>;
					break;
				case PowerValueType.Description:
					function = PowerReadDescription<T>;
					break;
				default:
					throw new ArgumentOutOfRangeException("valueType", valueType, "Invalid power value type.");
			}

			return TryReadPowerValue(schemeGuid, subGroupGuid, powerSettingGUID, function, out value, arbitraryBufferSize);
		}
		/// <summary>
		/// Converts each GUID to a native pointer or to null, then makes at most two calls to the
		/// function. The first call, made only for an unknown size, learns the size, and the second
		/// fills a buffer of that size. All native memory is freed in the finally blocks, including
		/// on early returns and exceptions.
		/// </summary>
		internal static bool TryReadPowerValue<T>(Guid schemeGuid, Guid subGroupGuid, Guid powerSettingGUID, ReadDataFunc function, out T value, uint arbitraryBufferSize)
		{
			IntPtr pSchemeGuid = IntPtr.Zero;
			IntPtr pSubGroupGuid = IntPtr.Zero;
			IntPtr pSettingGuid = IntPtr.Zero;
			try
			{
				pSchemeGuid = ConvertGuidToPointer(schemeGuid);
				pSubGroupGuid = ConvertGuidToPointer(subGroupGuid);
				pSettingGuid = ConvertGuidToPointer(powerSettingGUID);

				uint status;
				// A zero size means the size is unknown, so the function is first called with a
				// null buffer to learn the size. ERROR_MORE_DATA is the expected reply;
				// ERROR_NO_MORE_ITEMS ends an enumeration as below; any other nonzero status throws.
				if (arbitraryBufferSize == 0)
				{
					status = function(IntPtr.Zero, pSchemeGuid, pSubGroupGuid, pSettingGuid, IntPtr.Zero, ref arbitraryBufferSize);
					if (status == NativeMethods.ERROR_NO_MORE_ITEMS)
					{
						value = default(T);
						return false;
					}
					if (status != NativeMethods.ERROR_MORE_DATA)
						ThrowIfError(status, "Unable to query the size of the power value. {1}");
				}
				// The size here is either the fixed value passed in or the one the size query
				// wrote back through the ref parameter.
				IntPtr pValue = Marshal.AllocHGlobal((int)arbitraryBufferSize/*value size*/);
				try
				{
					// The second call passes the allocated buffer. ERROR_NO_MORE_ITEMS can still
					// arrive here when a fixed size skipped the first call.
					status = function(IntPtr.Zero, pSchemeGuid, pSubGroupGuid, pSettingGuid, pValue, ref arbitraryBufferSize);
					if (status == NativeMethods.ERROR_NO_MORE_ITEMS)
					{
						value = default(T);
						return false;
					}
					ThrowIfError(status, "Unable to get the power value. {1}");

					// A string is read as null-terminated UTF-16. Any other T is built from the
					// buffer by PtrToStructure, so T must be a type that PtrToStructure can create
					// from data of that size.
					value =
						typeof(T) == typeof(string) ?
						(T)(object)Marshal.PtrToStringUni(pValue) :
						(T)Marshal.PtrToStructure(pValue, typeof(T));
				}
				finally
				{
					Marshal.FreeHGlobal(pValue);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pSchemeGuid);
				Marshal.FreeHGlobal(pSubGroupGuid);
				Marshal.FreeHGlobal(pSettingGuid);
			}

			return true;
		}

		/// <summary>
		/// AC and DC values are not written directly. They are mapped to the index of a possible
		/// value and written through the matching index kind, while the other kinds go straight to
		/// the core writer.
		/// </summary>
		internal static void WritePowerValue<T>(Guid schemeGuid, Guid subGroupGuid, Guid powerSettingGUID, PowerValueType valueType, T value)
			where T : IComparable<T>
		{
			WriteDataFunc function;
			switch (valueType)
			{
				case PowerValueType.AC:
				case PowerValueType.DC:
					uint index = 0;
					// Finds the first possible value that is greater than or equal to value. For
					// example, with possible values 0, 5, 10 and 20 and a value of 7, the loop
					// stops at 10 with index 2. A value above all of them yields an index equal to
					// the count.
					foreach (T possibleValue in GetPossibleValues<T>(subGroupGuid, powerSettingGUID))
					{
						if (possibleValue.CompareTo(value) >= 0) break;
						index++;
					}
					// valueType + 1 relies on the PowerValueType member that follows AC or DC
					// being its index counterpart. Here the uint index is written as T = uint.
					WritePowerValue(schemeGuid, subGroupGuid, powerSettingGUID, valueType + 1, index);
					return;
				case PowerValueType.ACIndex:
					function = PowerWriteACValueIndex<T>;
					break;
				case PowerValueType.DCIndex:
					function = PowerWriteDCValueIndex<T>;
					break;
				case PowerValueType.FriendlyName:
					function = PowerWriteFriendlyName;
					break;
				case PowerValueType.Description:
					function = PowerWriteDescription;
					break;
				default:
					throw new ArgumentOutOfRangeException("valueType", valueType, "Invalid power value type.");
			}
			WritePowerValue(schemeGuid, subGroupGuid, powerSettingGUID, function, value);
		}
		/// <summary>
		/// Marshals value into a native buffer, calls function with the buffer and its byte size,
		/// and throws on a nonzero status. The GUID pointers and the buffer are freed in finally
		/// blocks.
		/// </summary>
		internal static void WritePowerValue<T>(Guid schemeGuid, Guid subGroupGuid, Guid powerSettingGUID, WriteDataFunc function, T value)
		{
			IntPtr pSchemeGuid = IntPtr.Zero;
			IntPtr pSubGroupGuid = IntPtr.Zero;
			IntPtr pSettingGuid = IntPtr.Zero;
			try
			{
				pSchemeGuid = ConvertGuidToPointer(schemeGuid);
				pSubGroupGuid = ConvertGuidToPointer(subGroupGuid);
				pSettingGuid = ConvertGuidToPointer(powerSettingGUID);

				// A string's size counts UTF-16 bytes including the terminator, so "Eco" gives (3
				// + 1) * 2 = 8 bytes, and a null string gives 2. Other types use their marshaled
				// size, which is 4 for a uint.
				uint bufferSize = typeof(T) == typeof(string)
					? (uint)((((value as string)?.Length ?? 0) + 1) * 2)
					: (uint)Marshal.SizeOf(value);
				IntPtr buf = IntPtr.Zero;
				try
				{
					if (typeof(T) == typeof(string))
					{
						// StringToHGlobalUni allocates its own buffer. The bufferSize computed
						// above is the size passed to the native call.
						buf = Marshal.StringToHGlobalUni(value as string);
					}
					else
					{
						buf = Marshal.AllocHGlobal((int)bufferSize);
						Marshal.StructureToPtr(value, buf, false);
					}

					uint status = function(IntPtr.Zero, pSchemeGuid, pSubGroupGuid, pSettingGuid, buf, bufferSize);
					ThrowIfError(status, "Unable to write the power value. {1}");
				}
				finally
				{
					Marshal.FreeHGlobal(buf);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(pSchemeGuid);
				Marshal.FreeHGlobal(pSubGroupGuid);
				Marshal.FreeHGlobal(pSettingGuid);
			}
		}

		/// <summary>
		/// Guid.Empty maps to IntPtr.Zero, so the native API sees a null argument, and freeing that
		/// zero pointer later does nothing. Any other GUID is copied into a new HGlobal block that
		/// the caller must free.
		/// </summary>
		private static IntPtr ConvertGuidToPointer(Guid guid)
		{
			if (guid == Guid.Empty)
				return IntPtr.Zero;
			IntPtr pGuid = Marshal.AllocHGlobal(Marshal.SizeOf(guid));
			Marshal.StructureToPtr(guid, pGuid, false);
			return pGuid;
		}

		/// <summary>
		/// Zero is success. Any other status becomes the inner Win32Exception, which carries the
		/// code and its system message.
		/// </summary>
		private static void ThrowIfError(uint result, string message)
		{
			if (result != 0)
			{
				throw new InvalidOperationException(message,
					new Win32Exception((int)result));
			}
		}


		//Mtd wrappers of helper functions
		private static uint PowerReadACValue<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize) =>
		PowerReadACValue(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, IntPtr.Zero, Buffer, ref BufferSize);

		/// <summary>
		/// The index readers take no size, so BufferSize is ignored and Buffer itself is passed as
		/// the pointer that receives the 32-bit index.
		/// </summary>
		private static uint PowerReadACValueIndex<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize) =>
		PowerReadACValueIndex(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, Buffer);

		private static uint PowerReadDCValue<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize) =>
		PowerReadDCValue(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, IntPtr.Zero, Buffer, ref BufferSize);

		private static uint PowerReadDCValueIndex<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize) =>
		PowerReadDCValueIndex(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, Buffer);

		private static uint PowerReadFriendlyName<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize) =>
		PowerReadFriendlyName(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, Buffer, ref BufferSize);

		private static uint PowerReadDescription<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  ref uint BufferSize) =>
		PowerReadDescription(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, Buffer, ref BufferSize);


		/// <summary>
		/// The index writers read a 32-bit value from the buffer and pass it by value, so
		/// BufferSize is ignored. WritePowerValue fills that buffer with a 4-byte uint.
		/// </summary>
		private static uint PowerWriteACValueIndex<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  uint BufferSize) where T : IComparable<T> =>
		PowerWriteACValueIndex(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, (uint)Marshal.ReadInt32(Buffer));

		private static uint PowerWriteDCValueIndex<T>(
		  IntPtr RootPowerKey,
		  IntPtr SchemeGuid,
		  IntPtr SubGroupOfPowerSettingGuid,
		  IntPtr PowerSettingGuid,
		  IntPtr Buffer,
		  uint BufferSize) where T : IComparable<T> =>
		PowerWriteDCValueIndex(RootPowerKey, SchemeGuid, SubGroupOfPowerSettingGuid, PowerSettingGuid, (uint)Marshal.ReadInt32(Buffer));
	}
}
