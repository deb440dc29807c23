using System;

namespace BatteryBar.Utilities.PowerSchemes
{
    /// <summary>
    /// The kinds of values that can be read from a power setting
    /// </summary>
    internal enum PowerValueType
    {
        /// <summary>Value when plugged in</summary>
        AC,
        /// <summary>Index when plugged in</summary>
        ACIndex,
        /// <summary>Value when on battery</summary>
        DC,
        /// <summary>Index when on battery</summary>
        DCIndex,
        /// <summary>The setting's friendly name</summary>
        FriendlyName,
        /// <summary>The setting's description</summary>
        Description
    }
}
