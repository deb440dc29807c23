namespace BatteryBar.Solo.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The window icon, embedded from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceMan = new ResourceManager("BatteryBar.Solo.Properties.Resources", typeof(Resources).Assembly);

        internal static Icon BatteryBar
        {
            get { return (Icon)resourceMan.GetObject("BatteryBar"); }
        }
    }
}
