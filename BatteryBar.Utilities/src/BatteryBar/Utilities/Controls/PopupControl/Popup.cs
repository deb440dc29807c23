using System;
using System.Drawing;
using System.Windows.Forms;

namespace BatteryBar.Utilities.Controls.PopupControl
{
    /// <summary>
    /// How a popup appears and disappears; only None, no animation, is used.
    /// </summary>
    [Flags]
    public enum PopupAnimations { None = 0 }

    /// <summary>
    /// A borderless drop-down that shows one control, placed next to the control it belongs to:
    /// below it, or above it when the screen has no room below (a meter in the taskbar).
    /// </summary>
    public class Popup : ToolStripDropDown
    {
        private readonly Control _content;
        private readonly ToolStripControlHost _host;

        public Popup(Control content)
        {
            AutoSize = false;
            _content = content;
            _host = new ToolStripControlHost(content);
            _host.AutoSize = false;
            _host.ControlAlign = ContentAlignment.TopLeft;
            _host.Margin = Padding.Empty;
            _host.Padding = Padding.Empty;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            DropShadowEnabled = false;
            Items.Add(_host);
            Size = content.Size;
        }

        public int AnimationDuration { get; set; }

        public bool FocusOnOpen { get; set; }

        public PopupAnimations ShowingAnimation { get; set; }

        public PopupAnimations HidingAnimation { get; set; }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (_host != null)
            {
                _host.Size = Size;
                _content.Size = Size;
            }
        }

        public void Show(Control control)
        {
            Rectangle owner = control.RectangleToScreen(control.ClientRectangle);
            Rectangle screen = Screen.FromControl(control).WorkingArea;
            int x = Math.Max(screen.Left, Math.Min(owner.Left, screen.Right - Width));
            int y = owner.Bottom + Height <= screen.Bottom ? owner.Bottom : owner.Top - Height;
            Show(new Point(x, Math.Max(screen.Top, y)));
        }
    }
}
