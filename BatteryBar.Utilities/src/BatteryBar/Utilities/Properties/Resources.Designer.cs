namespace BatteryBar.Utilities.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// The library's images, embedded from Resources.resx.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("BatteryBar.Utilities.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static Bitmap close { get { return (Bitmap)ResourceManager.GetObject("close"); } }
        public static Bitmap downloadArrow { get { return (Bitmap)ResourceManager.GetObject("downloadArrow"); } }
        public static Bitmap edit32 { get { return (Bitmap)ResourceManager.GetObject("edit32"); } }
        public static Bitmap error { get { return (Bitmap)ResourceManager.GetObject("error"); } }
        public static Bitmap laptopBattery { get { return (Bitmap)ResourceManager.GetObject("laptopBattery"); } }
        public static Bitmap laptopBatteryCritical { get { return (Bitmap)ResourceManager.GetObject("laptopBatteryCritical"); } }
        public static Icon laptopBatteryIcon { get { return (Icon)ResourceManager.GetObject("laptopBatteryIcon"); } }
        public static Bitmap unlock { get { return (Bitmap)ResourceManager.GetObject("unlock"); } }
        public static Bitmap upgrade32 { get { return (Bitmap)ResourceManager.GetObject("upgrade32"); } }
        public static Bitmap upgrade32_beta { get { return (Bitmap)ResourceManager.GetObject("upgrade32_beta"); } }
    }
}
