using System.Drawing;
using System.Xml.Serialization;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// A font as a theme file writes it: &lt;font family="Tahoma" size="9" style="Bold" /&gt;.
    /// </summary>
    [XmlRoot("font")]
    public class SerializableFont
    {
        [XmlAttribute("family")]
        public string Family { get; set; }

        [XmlAttribute("size")]
        public float Size { get; set; }

        [XmlAttribute("style")]
        public FontStyle Style { get; set; }

        [XmlIgnore]
        public Font Font
        {
            get { return new Font(string.IsNullOrEmpty(Family) ? GetDefaultFont().FontFamily.Name : Family, Size > 0 ? Size : GetDefaultFont().Size, Style); }
        }

        /// <summary>
        /// The font the program's windows use in place of the desktop's own.
        /// </summary>
        public static Font GetDefaultFont()
        {
            return SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont;
        }
    }
}
