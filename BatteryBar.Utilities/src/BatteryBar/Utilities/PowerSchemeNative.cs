using System;
using System.Collections.Generic;

namespace BatteryBar.Utilities.PowerSchemes
{
    /// <summary>
    /// ACCESS flags of PowerEnumerate.
    /// </summary>
    internal enum POWER_DATA_ACCESSOR
    {
        ACCESS_AC_POWER_SETTING_INDEX = 0,
        ACCESS_DC_POWER_SETTING_INDEX = 1,
        ACCESS_SCHEME = 16,
        ACCESS_SUBGROUP = 17,
        ACCESS_INDIVIDUAL_SETTING = 18,
        ACCESS_ACTIVE_SCHEME = 19,
        ACCESS_CREATE_SCHEME = 20
    }
}

namespace BatteryBar.Utilities
{
    using BatteryBar.Utilities.PowerSchemes;

    /// <summary>
    /// The power plans: listed, read and switched through powrprof on Windows, through the
    /// stand-in plan file elsewhere. Plans are known by their Guid; Index is their place in the
    /// list.
    /// </summary>
    internal static class PowerSchemeNative
    {
        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static List<ItemIdentity> EnumerateSchemes()
        {
            List<ItemIdentity> schemes = new List<ItemIdentity>();
            if (!IsWindows)
            {
                schemes.AddRange(PowerPlanFile.ReadPlans());
                return schemes;
            }
            foreach (Guid guid in VistaPowerHelper.GetPowerEnumeration<Guid>(Guid.Empty, Guid.Empty, POWER_DATA_ACCESSOR.ACCESS_SCHEME))
            {
                ItemIdentity scheme = new ItemIdentity();
                scheme.Id = guid;
                scheme.Name = VistaPowerHelper.ReadPowerValue<string>(guid, Guid.Empty, Guid.Empty, PowerValueType.FriendlyName);
                scheme.Index = (uint)schemes.Count;
                schemes.Add(scheme);
            }
            return schemes;
        }

        public static ItemIdentity GetActiveScheme()
        {
            Guid active = IsWindows ? VistaPowerHelper.GetActiveScheme() : PowerPlanFile.GetActivePlan();
            foreach (ItemIdentity scheme in EnumerateSchemes())
            {
                if (scheme.Id == active)
                    return scheme;
            }
            throw new InvalidOperationException("The active power scheme is not in the list of schemes.");
        }

        /// <summary>
        /// The plan of that name, or null for no name or an unknown one.
        /// </summary>
        public static ItemIdentity FindSchemeByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (ItemIdentity scheme in EnumerateSchemes())
            {
                if (scheme.Name == name)
                    return scheme;
            }
            return null;
        }

        public static void ActivateScheme(ItemIdentity scheme)
        {
            if (IsWindows)
                VistaPowerHelper.SetActiveScheme(scheme.Id);
            else
                PowerPlanFile.SetActivePlan(scheme.Id);
        }
    }
}
