using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Properties;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.PowerSchemes;
using BatteryBar.Utilities.Licensing;

namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Trial states
    /// </summary>
    public enum TrialStates
    {
        /// <summary>License is unknown status, default</summary>
        Unknown,
        /// <summary>Trial is active and valid</summary>
        Success,
        /// <summary>Trial has expired</summary>
        Expired,
        /// <summary>License status cannot be determined</summary>
        Error
    }
}
