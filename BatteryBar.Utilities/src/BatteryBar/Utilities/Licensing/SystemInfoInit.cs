using System.Threading;

namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Helps retrieving the hardware identifiers in the background.
    /// </summary>
    public static class SystemInfoInit
    {
        /// <summary>
        /// Retrieves the hardware identifiers in the background.
        /// </summary>
        public static void Init()
        {
            // IsBackground lets the process exit without waiting for these calls; their results
            // are not used here.
            new Thread(() =>
                           {
                               HardwareIdentifier.GetMachineGuid();
                               HardwareIdentifier.GetHardwareId();
                           }) { IsBackground = true }.Start();
        }
    }
}
