using System;

namespace BatteryBar.Utilities.Update
{
    /// <summary>
    /// The kinds of update a check found.
    /// </summary>
    [Flags]
    public enum UpdateTypes { None = 0, Stable = 1, Beta = 2 }

    /// <summary>
    /// What the update engine is asked to do.
    /// </summary>
    public enum UpdateAction { Check, Download }
}
