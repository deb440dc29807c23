using System;
using System.Drawing;
using System.Windows.Forms;

namespace BatteryBar.COM
{
    /// <summary>
    /// Where a band may be shown.
    /// </summary>
    [Flags]
    public enum BandObjectStyle
    {
        Vertical = 1,
        Horizontal = 2,
        ExplorerToolbar = 4,
        TaskbarToolBar = 8
    }

    /// <summary>
    /// The name and kind under which a band registers with Explorer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BandObjectAttribute : Attribute
    {
        public BandObjectAttribute(string name, BandObjectStyle style)
        {
            Name = name;
            Style = style;
        }

        public string Name { get; private set; }

        public BandObjectStyle Style { get; private set; }

        public string HelpText { get; set; }
    }

    /// <summary>
    /// A control that its host (Explorer's taskbar) places in a band: the host gives it a parent
    /// window (hWndParent), asks for its sizes, shows and hides it with ShowDW and saves it
    /// through Save, which the band hears as Saved.
    /// </summary>
    public class BandObject : UserControl
    {
        /// <summary>
        /// The host window the band sits in.
        /// </summary>
        public IntPtr hWndParent;

        public BandObject()
        {
            MinSize = new Size(-1, -1);
            MaxSize = new Size(-1, -1);
            IntegralSize = new Size(1, 1);
        }

        /// <summary>
        /// Raised when the host saves the band.
        /// </summary>
        public event EventHandler Saved;

        public string Title { get; set; }

        public Size MinSize { get; set; }

        public Size MaxSize { get; set; }

        public Size IntegralSize { get; set; }

        public virtual void ShowDW(bool fShow)
        {
            Visible = fShow;
        }

        public virtual void SetCompositionState(bool fCompositionEnabled)
        {
        }

        /// <summary>
        /// The host's save call (IPersistStream.Save).
        /// </summary>
        public void Save(bool clearDirty)
        {
            if (Saved != null)
                Saved(this, EventArgs.Empty);
        }
    }
}
