using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// The tab control of the Preferences window.
    /// </summary>
    public class CustomTabControl : TabControl
    {
    }

    /// <summary>
    /// Where the text of a LabelEllipsis is shortened when it does not fit; Path keeps the end of
    /// a file path and shortens its middle.
    /// </summary>
    [Flags]
    public enum EllipsisFormat { None = 0, Start = 1, End = 2, Path = 4 }

    /// <summary>
    /// A label that shows its text shortened with an ellipsis when it does not fit, and keeps the
    /// whole text in FullText.
    /// </summary>
    public class LabelEllipsis : Label
    {
        public new EllipsisFormat AutoEllipsis { get; set; }

        public string FullText
        {
            get { return Text; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (AutoEllipsis == EllipsisFormat.None)
            {
                base.OnPaint(e);
                return;
            }
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
            if ((AutoEllipsis & EllipsisFormat.Path) != 0)
                flags |= TextFormatFlags.PathEllipsis;
            else if ((AutoEllipsis & EllipsisFormat.End) != 0)
                flags |= TextFormatFlags.EndEllipsis;
            else
                flags |= TextFormatFlags.Right | TextFormatFlags.EndEllipsis | TextFormatFlags.RightToLeft;
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }
    }
}

/// <summary>
/// A label that lets others paint on it before its text is drawn.
/// </summary>
internal class PaintNotifyLabel : Label
{
    private PaintEventHandler _paintHandlers;

    public void AddPaintHandler(PaintEventHandler handler)
    {
        _paintHandlers += handler;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (_paintHandlers != null)
            _paintHandlers(this, e);
        base.OnPaint(e);
    }
}

/// <summary>
/// Draws a one-pixel line on chosen sides of controls.
/// </summary>
internal class BorderExtender : Component
{
    private readonly Dictionary<Control, AnchorStyles> _borders = new Dictionary<Control, AnchorStyles>();

    public void SetCustomBorders(Control control, AnchorStyles sides)
    {
        if (!_borders.ContainsKey(control))
            control.Paint += Control_Paint;
        _borders[control] = sides;
        control.Invalidate();
    }

    private void Control_Paint(object sender, PaintEventArgs e)
    {
        Control control = (Control)sender;
        AnchorStyles sides = _borders[control];
        Rectangle r = control.ClientRectangle;
        if ((sides & AnchorStyles.Top) != 0)
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, r.Right, 0);
        if ((sides & AnchorStyles.Bottom) != 0)
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, r.Bottom - 1, r.Right, r.Bottom - 1);
        if ((sides & AnchorStyles.Left) != 0)
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, 0, r.Bottom);
        if ((sides & AnchorStyles.Right) != 0)
            e.Graphics.DrawLine(SystemPens.ControlDark, r.Right - 1, 0, r.Right - 1, r.Bottom);
    }
}
