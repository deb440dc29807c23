namespace BatteryBar.Utilities.PowerSchemes
{
    /// <summary>
    /// POWER_ACTION: what the system does for a power event.
    /// </summary>
    public enum PowerAction { None, Reserved, Sleep, Hibernate, Shutdown, ShutdownReset, ShutdownOff, WarmEject }
}
