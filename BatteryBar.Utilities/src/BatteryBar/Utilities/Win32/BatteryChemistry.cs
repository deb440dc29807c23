using System;

namespace BatteryBar.Utilities.Win32
{
    /// <summary>
    /// Turns the chemistry string reported by the OS into a display name; a default value returns
    /// null from GetChemistry().
    /// </summary>
    internal struct BatteryChemistry
    {
        // The returned battery chipset
        private string _chemistry;

        /// <summary>
        /// Converts the given string returned by the OS into a battery chipset
        /// </summary>
        /// <param name="scratch">The string returned by the OS</param>
        /// <returns>A human-readable battery chipset</returns>
        public static string GetChemistry(string scratch)
        {
            if (string.IsNullOrEmpty(scratch))
                return StringLookup.BatteryChipsetUnknown;

            // Prefix matches run before the exact switch, so any string starting with these
            // prefixes is named by them first.
            if (scratch.ToLower().StartsWith(StringLookup.BatteryLithiumIon))
                return StringLookup.BatteryLithiumIonName;
            if (scratch.ToLower().StartsWith(StringLookup.BatteryNickelCadmium))
                return StringLookup.BatteryNickelCadmiumName;

            switch (scratch.ToLower())
            {
                case StringLookup.BatteryPbAcid:
                    return StringLookup.BatteryPbAcidName;
                case StringLookup.BatteryNiCd:
                    return StringLookup.BatteryNiCdName;
                case StringLookup.BatteryNiMH:
                    return StringLookup.BatteryNiMHName;
                case StringLookup.BatteryLiIon:
                    return StringLookup.BatteryLiIonName;
                case StringLookup.BatteryZnAc:
                    return StringLookup.BatteryZnAcName;

                // Unrecognised strings are shown as unknown instead of being passed through.
                default:
                    return StringLookup.BatteryChipsetUnknown;
            }
        }

        /// <summary>
        /// Gets the chemistry for the battery
        /// </summary>
        /// <returns>The chemistry of the battery</returns>
        public string GetChemistry()
        {
            return _chemistry;
        }

        /// <summary>
        /// Sets the chemistry for the battery to a human-readable version of another
        /// </summary>
        /// <param name="scratch">The chemistry to set</param>
        public void SetChemistry(string scratch)
        {
            _chemistry = GetChemistry(scratch);
        }
    }
}
