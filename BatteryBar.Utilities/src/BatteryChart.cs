/*
 * Draws a battery chart into an off-screen bitmap and copies that bitmap to the screen on paint.
 * The chart shows a filled curve of cumulative predicted time against charge percent, with axis
 * captions, tick captions, gridlines, hatched bands for percents lacking data, a marker at a
 * selected percent and a text legend. Every option setter stores its value and calls
 * RequestRedraw, which marks the cached image dirty and invalidates the control; OnPaint then runs
 * RenderChart only when the image is dirty or no bitmap exists. RenderChart rebuilds the
 * per-percent runtime table and the merged skipped bands from the attached TimeEstimate, then
 * draws captions, the chart and the legend on the shared m_bbgfx. Text brushes are created lazily
 * and cached, so disposing the backing store on a resize or certain colour changes also forces
 * them to be rebuilt. A RechargeTimeEstimate battery flips the percent order of the table and
 * switches captions, tick text and gradient colours.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities;

/// <summary>
/// Inherits UserControl for its Invalidate, Paint and Resize handling; the backing bitmap and its
/// Graphics stay in fields for as long as the client size does not change.
/// </summary>
internal sealed class BatteryChart : UserControl
{
    #region basic vars

    /// <summary>
    /// Starts true so the first OnPaint renders. RequestRedraw and backing store disposal set it,
    /// and OnPaint clears it only after RenderChart has run.
    /// </summary>
    protected bool m_dirty = true;

    /// <summary>
    /// Off-screen image sized to the client rectangle when it is created. It is recreated after
    /// every resize because OnResize disposes it.
    /// </summary>
    protected Bitmap m_backbuffer;

    /// <summary>
    /// Graphics bound to m_backbuffer. Every drawing and measuring helper uses it, so it must exist
    /// before any of them run, which RenderChart ensures before calling them.
    /// </summary>
    protected Graphics m_bbgfx;

    /// <summary>
    /// Total predicted time over all 101 percent steps, in minutes. It is the full scale of the
    /// time axis and of the tick captions; when it is under 0.1, DrawChart stops after drawing the
    /// ticks.
    /// </summary>
    protected double m_totaltime;
    /// <summary>
    /// Bands of percents whose data is missing or too short. They are rebuilt on each render in
    /// ascending order and merged so that touching bands become one. The drawing code reads DeltaX
    /// as the start percent and DeltaY as the width in percent.
    /// </summary>
    private List<Offset> m_skippedareas = new List<Offset>();

    /// <summary>
    /// Cumulative predicted minutes indexed by charge percent 0 to 100, so a percent can be used
    /// directly as an index.
    /// </summary>
    private double[] predictedRuntimeArray = new double[101];

    /// <summary>
    /// Data source for the chart. It may be null, in which case the table stays at zero and the
    /// legend shows zero times.
    /// </summary>
    private TimeEstimate m_battery;
    /// <summary>
    /// Cached delegate, so the same instance is passed to both AddDataChangedHandler and
    /// RemoveDataChangedHandler.
    /// </summary>
    private EventHandler m_batterychanged;

    private IContainer components;

    #endregion

    #region Combined info

    /// <summary>
    /// Lazily created brushes: m_txtBrush for axis captions, m_txtBrushInv for tick captions,
    /// m_txtBrushOk for legend lines and m_txtBrushWarn for the legend footer.
    /// DisposeAndClearBackingStore disposes and nulls them, and they are rebuilt with the current
    /// colours on next use.
    /// </summary>
    protected Brush m_txtBrush;
    protected Brush m_txtBrushInv;
    protected Brush m_txtBrushOk;
    protected Brush m_txtBrushWarn;
    #endregion

    #region graph properties

    /// <summary>
    /// Chart colours, read back through their getters during DrawChart. For example, m_predictedcol
    /// with m_updalph colours the gridlines, and m_expectedcol and m_chargecol colour the marker
    /// fill and border.
    /// </summary>
    protected Color m_backcol = Color.White;
    protected Color m_chargecol = Color.Black;
    protected Color m_expectedcol = Color.White;
    protected Color m_predictedcol = Color.White;

    /// <summary>
    /// Alpha applied to the gridline colour; 50 out of 255 keeps the grid faint over the fill.
    /// </summary>
    protected byte m_updalph = 50;
    protected Color m_updcol = Color.DarkGray;
    /// <summary>
    /// Alpha of the hatch background colour. The hatch foreground uses half of it, so the default
    /// 150 gives 75.
    /// </summary>
    protected byte m_unchalph = 150;

    protected Color m_graphcoldark = Color.Green;
    protected Color m_graphcolmid = Color.DarkOrange;
    protected Color m_graphcollight = Color.Red;
    /// <summary>
    /// Percent bands that place the gradient stops in the discharge fill. With the defaults 30 and
    /// 15, the stops fall at 0, 0.7, 0.85 and 1.
    /// </summary>
    protected int m_graphlight = 30;
    protected int m_graphmid = 15;

    protected Color m_unmetcoldark = Color.LightBlue;
    protected Color m_unmetcollight = Color.DarkBlue;

    protected Color m_MainTextColor = Color.Black;
    #endregion

    #region labelling

    private Font m_valuefont;
    private Font m_tickfont;
    private Font m_footerfont;
    private Font m_infofont;

    /// <summary>
    /// Caption strings. DrawAxisLabels picks between prop_undertext and lblundertextchar by battery
    /// type and pairs the result with prop_overtext.
    /// </summary>
    protected string prop_undertext = StringTable.aaa(-1649945483);
    protected string lblundertextchar = StringTable.aaa(-1649944689);
    protected string prop_overtext = StringTable.aaa(-1649944662);

    /// <summary>
    /// When true, percent runs along the bottom axis and time up the left; when false the two swap.
    /// Tick captions, curve points, hatch bands and the marker all branch on this flag.
    /// </summary>
    protected bool reverseaxis = true;
    protected Color prop_tickarkcol = Color.DarkGray;
    /// <summary>
    /// Number of tick captions per axis; DrawTimeTicks divides by it.
    /// </summary>
    protected int prop_xticks = 10;
    protected Color prop_axiscol = Color.DarkOrange;

    /// <summary>
    /// Legend footer texts, chosen by whether the battery is a RechargeTimeEstimate.
    /// </summary>
    protected string lblbottomtext = StringTable.aaa(-1649944619);
    protected string lbltoptext = StringTable.aaa(-1649944580);

    protected Color lbltoptextcol = Color.Black;

    /// <summary>
    /// Composite format strings for the legend. DrawLegend gives each one argument with
    /// string.Format: the selected percent, the remaining time, the total time and a fixed 100, in
    /// that order.
    /// </summary>
    protected string prop_formatremaining = StringTable.aaa(-1649944608);
    protected string prop_formattoempty = StringTable.aaa(-1649944770);
    protected string prop_formattofull = StringTable.aaa(-1649944740);
    protected string lblpercentage = StringTable.aaa(-1649944708);

    /// <summary>
    /// Percent marked on the chart and reported in the legend. Its setter keeps it within 0 to 100
    /// because it indexes predictedRuntimeArray.
    /// </summary>
    protected int m_selectedpercent = 100;

    #endregion

    /// <summary>
    /// All four fonts start as the control's Font. Each setter call here also requests a redraw,
    /// which at this point only marks the control dirty.
    /// </summary>
    public BatteryChart()
    {
        this.InitializeComponent();
        this.SetTickFont(this.Font);
        this.SetValueFont(this.Font);
        this.SetFooterFont(this.Font);
        this.SetInfoFont(this.Font);
    }


    /// <summary>
    /// The path from any state change to a re-render. The flag makes OnPaint rebuild the bitmap,
    /// and Invalidate schedules that paint.
    /// </summary>
    public void RequestRedraw()
    {
        this.m_dirty = true;
        this.Invalidate();
    }


    #region Backing store

    /// <summary>
    /// Releases the bitmap, its Graphics and the four cached brushes, then marks the image dirty so
    /// the next paint recreates them at the current size and colours. Each field is nulled after
    /// disposal, so a second call does nothing and the lazy creation checks see null.
    /// </summary>
    private void DisposeAndClearBackingStore()
    {
        if ( this.m_bbgfx != null )
        {
            this.m_bbgfx.Dispose();
            this.m_bbgfx = null;
        }
        if ( this.m_backbuffer != null )
        {
            this.m_backbuffer.Dispose();
            this.m_backbuffer = null;
        }
        if ( this.m_txtBrush != null )
        {
            this.m_txtBrush.Dispose();
            this.m_txtBrush = null;
        }
        if ( this.m_txtBrushInv != null )
        {
            this.m_txtBrushInv.Dispose();
            this.m_txtBrushInv = null;
        }
        if ( this.m_txtBrushOk != null )
        {
            this.m_txtBrushOk.Dispose();
            this.m_txtBrushOk = null;
        }
        if ( this.m_txtBrushWarn != null )
        {
            this.m_txtBrushWarn.Dispose();
            this.m_txtBrushWarn = null;
        }
        this.m_dirty = true;
    }

    /// <summary>
    /// BackColor clears the bitmap and colours the curve outline, so the cached image must be
    /// rebuilt.
    /// </summary>
    protected override void OnBackColorChanged(EventArgs e)
    {
        this.RequestRedraw();
        base.OnBackColorChanged(e);
    }

    #endregion

    #region Colour, font and text properties

    /// <summary>
    /// Get/set pairs over the drawing fields. Each setter ignores a value equal to the stored one;
    /// otherwise it stores the value and requests a redraw, and rendering reads the values back
    /// through the getters.
    /// </summary>
    public Color GetBackgroundColor()
    {
        return this.m_backcol;
    }

    public void SetBackgroundColor(Color value)
    {
        if (value != this.m_backcol)
        {
            this.m_backcol = value;
            this.RequestRedraw();
        }
    }

    public Color GetMarkerBorderColor()
    {
        return this.m_chargecol;
    }

    public void SetMarkerBorderColor(Color value)
    {
        if (value != this.m_chargecol)
        {
            this.m_chargecol = value;
            this.RequestRedraw();
        }
    }

    public Color GetMarkerFillColor()
    {
        return this.m_expectedcol;
    }

    public void SetMarkerFillColor(Color value)
    {
        if (value != this.m_expectedcol)
        {
            this.m_expectedcol = value;
            this.RequestRedraw();
        }
    }

    public Color GetGridColor()
    {
        return this.m_predictedcol;
    }

    public void SetGridColor(Color value)
    {
        if (value != this.m_predictedcol)
        {
            this.m_predictedcol = value;
            this.RequestRedraw();
        }
    }

    public byte GetGridAlpha()
    {
        return this.m_updalph;
    }

    public void SetGridAlpha(byte value)
    {
        if (value != this.m_updalph)
        {
            this.m_updalph = value;
            this.RequestRedraw();
        }
    }

    public Color GetHatchBackColor()
    {
        return this.m_updcol;
    }

    public void SetHatchBackColor(Color value)
    {
        if (value != this.m_updcol)
        {
            this.m_updcol = value;
            this.RequestRedraw();
        }
    }

    public byte GetHatchAlpha()
    {
        return this.m_unchalph;
    }

    public void SetHatchAlpha(byte value)
    {
        if (value != this.m_unchalph)
        {
            this.m_unchalph = value;
            this.RequestRedraw();
        }
    }

    public Color GetGradientLowColor()
    {
        return this.m_graphcoldark;
    }

    public void SetGradientLowColor(Color value)
    {
        if (value != this.m_graphcoldark)
        {
            this.m_graphcoldark = value;
            this.RequestRedraw();
        }
    }

    public Color GetGradientMidColor()
    {
        return this.m_graphcolmid;
    }

    public void SetGradientMidColor(Color value)
    {
        if (value != this.m_graphcolmid)
        {
            this.m_graphcolmid = value;
            this.RequestRedraw();
        }
    }

    public Color GetGradientEndColor()
    {
        return this.m_graphcollight;
    }

    public void SetGradientEndColor(Color value)
    {
        if (value != this.m_graphcollight)
        {
            this.m_graphcollight = value;
            this.RequestRedraw();
        }
    }

    public int GetGradientOuterPercent()
    {
        return this.m_graphlight;
    }

    /// <summary>
    /// Clamped to 0 to 100 so that the gradient stop 1 - value / 100 stays between 0 and 1.
    /// </summary>
    public void SetGradientOuterPercent(int value)
    {
        if (value != this.m_graphlight)
        {
            this.m_graphlight = Math.Max(0, Math.Min(100, value));
            this.RequestRedraw();
        }
    }

    public int GetGradientInnerPercent()
    {
        return this.m_graphmid;
    }

    /// <summary>
    /// Clamped to 0 to 100 for the same reason: its stop is 1 - value / 100.
    /// </summary>
    public void SetGradientInnerPercent(int value)
    {
        if (value != this.m_graphmid)
        {
            this.m_graphmid = Math.Max(0, Math.Min(100, value));
            this.RequestRedraw();
        }
    }

    public Color GetHighlightStartColor()
    {
        return this.m_unmetcoldark;
    }

    public void SetHighlightStartColor(Color value)
    {
        if (value != this.m_unmetcoldark)
        {
            this.m_unmetcoldark = value;
            this.RequestRedraw();
        }
    }

    public Color GetHighlightEndColor()
    {
        return this.m_unmetcollight;
    }

    public void SetHighlightEndColor(Color value)
    {
        if (value != this.m_unmetcollight)
        {
            this.m_unmetcollight = value;
            this.RequestRedraw();
        }
    }

    public Font GetValueFont()
    {
        return this.m_valuefont;
    }

    public void SetValueFont(Font value)
    {
        if (value != this.m_valuefont)
        {
            this.m_valuefont = value;
            this.RequestRedraw();
        }
    }

    public Color GetTextColor()
    {
        return this.m_MainTextColor;
    }

    /// <summary>
    /// Besides redrawing, discards the backing store because m_txtBrush still holds the old colour.
    /// The bitmap and its Graphics are recreated along with it on the next paint.
    /// </summary>
    public void SetTextColor(Color value)
    {
        if (value != this.m_MainTextColor)
        {
            this.m_MainTextColor = value;
            this.DisposeAndClearBackingStore();
            this.RequestRedraw();
        }
    }

    public string GetDischargeLabel()
    {
        return this.prop_undertext;
    }

    public void SetDischargeLabel(string value)
    {
        if (value != this.prop_undertext)
        {
            this.prop_undertext = value;
            this.RequestRedraw();
        }
    }

    public string GetEstimateLabel()
    {
        return this.lblundertextchar;
    }

    public void SetEstimateLabel(string value)
    {
        if (value != this.lblundertextchar)
        {
            this.lblundertextchar = value;
            this.RequestRedraw();
        }
    }

    public string GetOtherLabel()
    {
        return this.prop_overtext;
    }

    public void SetOtherLabel(string value)
    {
        if (value != this.prop_overtext)
        {
            this.prop_overtext = value;
            this.RequestRedraw();
        }
    }

    public bool GetIsReversed()
    {
        return this.reverseaxis;
    }

    public void SetIsReversed(bool value)
    {
        if (value != this.reverseaxis)
        {
            this.reverseaxis = value;
            this.RequestRedraw();
        }
    }

    public Font GetTickFont()
    {
        return this.m_tickfont;
    }

    public void SetTickFont(Font value)
    {
        if (value != this.m_tickfont)
        {
            this.m_tickfont = value;
            this.RequestRedraw();
        }
    }

    public Color GetTickColor()
    {
        return this.prop_tickarkcol;
    }

    /// <summary>
    /// Discards the backing store for the same reason as SetTextColor: the cached tick caption
    /// brush m_txtBrushInv holds the old colour.
    /// </summary>
    public void SetTickColor(Color value)
    {
        if (value != this.prop_tickarkcol)
        {
            this.prop_tickarkcol = value;
            this.DisposeAndClearBackingStore();
            this.RequestRedraw();
        }
    }

    public int GetSegmentCount()
    {
        return this.prop_xticks;
    }

    public void SetSegmentCount(int value)
    {
        if (value != this.prop_xticks)
        {
            this.prop_xticks = value;
            this.RequestRedraw();
        }
    }

    public Font GetFooterFont()
    {
        return this.m_footerfont;
    }

    public void SetFooterFont(Font value)
    {
        if (value != this.m_footerfont)
        {
            this.m_footerfont = value;
            this.RequestRedraw();
        }
    }

    public Color GetRightTextColor()
    {
        return this.prop_axiscol;
    }

    /// <summary>
    /// The footer brush m_txtBrushWarn caches this colour, so the backing store is discarded to
    /// force a new brush.
    /// </summary>
    public void SetRightTextColor(Color value)
    {
        if (value != this.prop_axiscol)
        {
            this.prop_axiscol = value;
            this.DisposeAndClearBackingStore();
            this.RequestRedraw();
        }
    }

    public string GetRechargeFooter()
    {
        return this.lblbottomtext;
    }

    public void SetRechargeFooter(string value)
    {
        if (value != this.lblbottomtext)
        {
            this.lblbottomtext = value;
            this.RequestRedraw();
        }
    }

    public string GetDischargeFooter()
    {
        return this.lbltoptext;
    }

    public void SetDischargeFooter(string value)
    {
        if (value != this.lbltoptext)
        {
            this.lbltoptext = value;
            this.RequestRedraw();
        }
    }

    public Font GetInfoFont()
    {
        return this.m_infofont;
    }

    public void SetInfoFont(Font value)
    {
        if (value != this.m_infofont)
        {
            this.m_infofont = value;
            this.RequestRedraw();
        }
    }

    public Color GetLeftTextColor()
    {
        return this.lbltoptextcol;
    }

    /// <summary>
    /// The legend line brush m_txtBrushOk caches this colour, so the backing store is discarded to
    /// force a new brush.
    /// </summary>
    public void SetLeftTextColor(Color value)
    {
        if (value != this.lbltoptextcol)
        {
            this.lbltoptextcol = value;
            this.DisposeAndClearBackingStore();
            this.RequestRedraw();
        }
    }

    public string GetCapacityFormat()
    {
        return this.prop_formatremaining;
    }

    public void SetCapacityFormat(string value)
    {
        if (value != this.prop_formatremaining)
        {
            this.prop_formatremaining = value;
            this.RequestRedraw();
        }
    }

    public string GetRemainingFormat()
    {
        return this.prop_formattoempty;
    }

    public void SetRemainingFormat(string value)
    {
        if (value != this.prop_formattoempty)
        {
            this.prop_formattoempty = value;
            this.RequestRedraw();
        }
    }

    public string GetChargeFormat()
    {
        return this.prop_formattofull;
    }

    public void SetChargeFormat(string value)
    {
        if (value != this.prop_formattofull)
        {
            this.prop_formattofull = value;
            this.RequestRedraw();
        }
    }

    public string GetCyclesFormat()
    {
        return this.lblpercentage;
    }

    public void SetCyclesFormat(string value)
    {
        if (value != this.lblpercentage)
        {
            this.lblpercentage = value;
            this.RequestRedraw();
        }
    }

    public int GetSelectedPercent()
    {
        return this.m_selectedpercent;
    }

    /// <summary>
    /// Clamped because the value is used directly as an index into the 101-entry
    /// predictedRuntimeArray.
    /// </summary>
    public void SetSelectedPercent(int value)
    {
        if (value != this.m_selectedpercent)
        {
            this.m_selectedpercent = Math.Max(0, Math.Min(100, value));
            this.RequestRedraw();
        }
    }

    public TimeEstimate GetBattery()
    {
        return this.m_battery;
    }

    /// <summary>
    /// Moves the cached change handler from the old source to the new one, so that only the current
    /// battery's data changes cause redraws. A null value detaches the handler and clears the
    /// reference. Passing the battery already set changes nothing. The delegate is created when the
    /// first non-null battery arrives.
    /// </summary>
    public void SetBattery(TimeEstimate value)
    {
        if (value == null)
        {
            if (this.m_battery != null)
            {
                this.m_battery.RemoveDataChangedHandler(this.m_batterychanged);
            }

            this.m_battery = null;
            return;
        }
        if (this.m_battery != value)
        {
            if (m_batterychanged == null)
            {
                this.m_batterychanged = this.OnBatteryChanged;
            }

            if (this.m_battery != null)
            {
                this.m_battery.RemoveDataChangedHandler(this.m_batterychanged);
            }

            this.m_battery = value;
            this.m_battery.AddDataChangedHandler(this.m_batterychanged);
            this.RequestRedraw();
        }
    }

    /// <summary>
    /// Registered with the TimeEstimate in SetBattery. It only schedules a repaint; the table is
    /// rebuilt on the next OnPaint.
    /// </summary>
    private void OnBatteryChanged(object sender, EventArgs e)
    {
        this.RequestRedraw();
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Measures text by requesting the region of one character range covering the whole string,
    /// laid out in a very wide one-line rectangle. It returns the bounds' right and bottom edges,
    /// so any leading offset is included. It returns zero size when no region comes back. It needs
    /// m_bbgfx to exist, and it sets the measurable ranges on the format passed in.
    /// </summary>
    protected SizeF MeasureText(string str, Font font, StringFormat format)
    {
        var length = new CharacterRange[]
        {
            default,

        };
        length[0] = new CharacterRange(0, str.Length);
        format.SetMeasurableCharacterRanges(length);
        var layoutRect = new RectangleF(0, 0, 100000, font.Height);
        var defaultRects = m_bbgfx.MeasureCharacterRanges(str, font, layoutRect, format);
        var defaultSize = new SizeF(0F, 0F);
        if (defaultRects.Length > 0)
        {
            var bounds = defaultRects[0].GetBounds(m_bbgfx);
            defaultSize = new SizeF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
        }
        return defaultSize;
    }

    /// <summary>
    /// Draws the two axis captions and returns the space reserved for them. Each band is the
    /// caption height times 1.2 plus 10 pixels, so a 15 pixel caption reserves 28 pixels. Width
    /// comes from the bottom caption and Height from the left one. Saving and restoring the
    /// graphics state keeps the transforms from leaking.
    /// </summary>
    protected SizeF DrawAxisLabels(ref RectangleF area)
    {
        GraphicsState state = this.m_bbgfx.Save();
        // For a RechargeTimeEstimate the estimate label replaces the discharge label; the reverse
        // flag then decides which axis it sits on.
        var stringToDraw = this.GetBattery() is RechargeTimeEstimate ? this.GetEstimateLabel() : this.GetDischargeLabel();
        var textFirst = this.GetIsReversed() ? this.GetOtherLabel() : stringToDraw;
        var textLast = this.GetIsReversed() ? stringToDraw : this.GetOtherLabel();
        var measureTextFirst = m_bbgfx.MeasureString(textFirst, this.GetValueFont(), 0, StringFormat.GenericTypographic);
        var mesasureTextLast = m_bbgfx.MeasureString(textLast, this.GetValueFont(), 0, StringFormat.GenericTypographic);
        var rectBox = new SizeF(measureTextFirst.Height * 1.2F + 10F, mesasureTextLast.Height * 1.2F + 10F);

        if (this.m_txtBrush == null)
        {
            this.m_txtBrush = new SolidBrush(this.GetTextColor());
        }

        // Moves the origin to the centre of the bottom band. Offsetting the text by half its size
        // centres it on that point.
        m_bbgfx.TranslateTransform(area.Left + (area.Width / 2F), area.Bottom - (rectBox.Width / 2F));
        m_bbgfx.DrawString(textFirst, this.GetValueFont(), m_txtBrush, new PointF(-measureTextFirst.Width / 2F, -measureTextFirst.Height / 2F));
        m_bbgfx.ResetTransform();
        // The left caption is centred in the left band and rotated -90 degrees, so it reads from
        // bottom to top.
        m_bbgfx.TranslateTransform(area.Left + (rectBox.Height / 2F), area.Top + (area.Height / 2F));
        m_bbgfx.RotateTransform(-90F);
        m_bbgfx.DrawString(textLast, this.GetValueFont(), m_txtBrush, new PointF(-mesasureTextLast.Width / 2F, -mesasureTextLast.Height / 2F));
        m_bbgfx.ResetTransform();

        m_bbgfx.Restore(state);
        return rectBox;
    }

    /// <summary>
    /// Builds tick captions for both axes, measures them and computes the inner plot rectangle that
    /// leaves room for them. It then draws the captions and returns that rectangle through area.
    /// The reverse flag decides whether time captions go to the bottom list (barItems) or the left
    /// list (barLabels); percent captions go to the other list.
    /// </summary>
    protected void DrawTimeTicks(ref RectangleF area)
    {
        float height;
        GraphicsState state = this.m_bbgfx.Save();

        if (this.m_txtBrushInv == null)
        {
            this.m_txtBrushInv = new SolidBrush(this.GetTickColor());
        }

        var barItems = new List<AxisMarkData>();
        var barLabels = new List<AxisMarkData>();
        for (int j = 0; j < this.GetSegmentCount(); j++)
        {
            // With m_totaltime at 120 minutes and 10 segments, j = 0 gives 12 minutes, passed on
            // as 720 seconds; the last segment reaches the full 120 minutes.
            var timeSpan = TimeSpan.FromMinutes(m_totaltime * (j + 1) / this.GetSegmentCount());
            int span = (int)timeSpan.TotalSeconds;

            AxisMarkData item = new AxisMarkData();
            item.Text = TimeToString.SecondsToString(span, false, false);
            item.TextSize = m_bbgfx.MeasureString(item.Text, this.GetTickFont(), 0, StringFormat.GenericTypographic);

            if (this.GetIsReversed())
            {
                barLabels.Add(item);
            }
            else
            {
                barItems.Add(item);
            }

            item = new AxisMarkData();

            // Recharge percent captions rise with j, from 1/segments up to 1. Discharge captions
            // fall, from (segments - 1)/segments down to 0, so with 10 segments they run 0.9, 0.8
            // and so on down to 0.
            if (this.GetBattery() is RechargeTimeEstimate)
            {
                item.Text = string.Format(StringTable.aaa(-1649944943), (double)(j + 1) / (double)this.GetSegmentCount()).Replace(StringTable.aaa(-1649944956), string.Empty);
                item.TextSize = m_bbgfx.MeasureString(item.Text, this.GetTickFont(), 0, StringFormat.GenericTypographic);
                if (this.GetIsReversed())
                {
                    barItems.Add(item);
                }
                else
                {
                    barLabels.Add(item);
                }
            }
            else
            {
                item.Text = string.Format(StringTable.aaa(-1649944943), (double)(this.GetSegmentCount() - j - 1) / (double)this.GetSegmentCount()).Replace(StringTable.aaa(-1649944956), string.Empty);
                item.TextSize = m_bbgfx.MeasureString(item.Text, this.GetTickFont(), 0, StringFormat.GenericTypographic);
                if (this.GetIsReversed())
                {
                    barItems.Add(item);
                }
                else
                {
                    barLabels.Add(item);
                }
            }
        }

        var rect = RectangleF.Empty;
        var itemheight = 0f;
        var itemwidth = 0f;

        foreach (var item in barItems)
        {
            itemheight = Math.Max(itemheight, item.TextSize.Height);
        }

        foreach (var label in barLabels)
        {
            itemwidth = Math.Max(itemwidth, label.TextSize.Width);
        }
        // Margins: the widest left caption plus 5 pixels on the left, half the last left caption's
        // height plus 4 on top, half the last bottom caption's width plus 4 on the right, and the
        // tallest bottom caption plus 5 below. This keeps the outermost captions inside area.
        // Reading the last item needs at least one segment.
        var xBarItems = barItems[barItems.Count - 1].TextSize.Width / 2F + 4F;
        var yBarLabels = barLabels[barLabels.Count - 1].TextSize.Height / 2F + 4F;
        rect = new RectangleF(area.X + itemwidth + 5F, area.Y + yBarLabels, area.Width - itemwidth - 5F - xBarItems,
            area.Height - itemheight - 5F - yBarLabels);
        // Ticks are spaced at one segment of the width and height, one for each caption.
        height = rect.Width / this.GetSegmentCount();
        // Translations accumulate, so each caption lands one segment further right than the last;
        // the first lands one segment in. Captions sit just above area's bottom edge, centred on
        // their tick.
        m_bbgfx.TranslateTransform(rect.Left, area.Bottom);
        foreach (var item in barItems)
        {
            m_bbgfx.TranslateTransform(height, 0);
            m_bbgfx.DrawString(item.Text, this.GetTickFont(), m_txtBrushInv, new PointF(-item.TextSize.Width / 2F, -item.TextSize.Height));
        }
        m_bbgfx.ResetTransform();
        height = rect.Height / this.GetSegmentCount();
        // Left captions climb one segment at a time from the plot bottom. They are drawn from
        // area's left edge and centred vertically on their tick.
        m_bbgfx.TranslateTransform(area.Left, rect.Bottom);
        foreach (var label in barLabels)
        {
            m_bbgfx.TranslateTransform(0, -height);

            m_bbgfx.DrawString(label.Text, this.GetTickFont(), m_txtBrushInv, new PointF(0, -label.TextSize.Height / 2F));
        }
        m_bbgfx.ResetTransform();
        // Hands the reduced rectangle back so DrawChart draws the curve inside the tick margins.
        area = rect;
        m_bbgfx.Restore(state);


    }

    /// <summary>
    /// Draws one legend line so that it ends at the current origin, which right-aligns it. It then
    /// moves the origin down by the line height plus between, so consecutive calls stack lines
    /// downward. It relies on the transform set by DrawLegend.
    /// </summary>
    protected void DrawLabelLine(string text, Font textfont, Brush textbrush, float between)
    {
        StringFormat tbrushformat = StringFormat.GenericTypographic;
        SizeF size = this.MeasureText(text, textfont, tbrushformat);
        m_bbgfx.DrawString(text, textfont, textbrush, new PointF(-size.Width, 0), tbrushformat);
        m_bbgfx.TranslateTransform(0, size.Height + between);
    }

    /// <summary>
    /// Draws five stacked, right-aligned lines in the top right corner, 8 pixels in from area's
    /// right edge. The lines are: selected percent, predicted time at that percent, total predicted
    /// time, a line formatted with a fixed 100, and a footer chosen by battery type. Without a
    /// battery both times stay zero.
    /// </summary>
    protected void DrawLegend(ref RectangleF area)
    {
        float between;
        GraphicsState bbgfxstate = this.m_bbgfx.Save();
        if (this.m_txtBrushOk == null)
        {
            this.m_txtBrushOk = new SolidBrush(this.GetLeftTextColor());
        }
        if (this.m_txtBrushWarn == null)
        {
            this.m_txtBrushWarn = new SolidBrush(this.GetRightTextColor());
        }

        between = 3F;
        m_bbgfx.TranslateTransform(area.Right - 8F, area.Top);

        var percentage = 100;

        var timeSpanUnder = TimeSpan.Zero;
        var timeSpanOver = TimeSpan.Zero;
        if (this.GetBattery() != null)
        {
            // Table values are minutes; 12.5 minutes becomes 750 seconds for SecondsToString.
            timeSpanUnder = TimeSpan.FromMinutes(this.predictedRuntimeArray[this.GetSelectedPercent()]);
            timeSpanOver = TimeSpan.FromMinutes(this.m_totaltime);
        }

        DrawLabelLine(string.Format(this.GetCapacityFormat(), this.GetSelectedPercent()), this.GetInfoFont(), this.m_txtBrushOk, between);
        DrawLabelLine(string.Format(this.GetRemainingFormat(), TimeToString.SecondsToString((int)timeSpanUnder.TotalSeconds, false, false)), this.GetInfoFont(), this.m_txtBrushOk, between);
        DrawLabelLine(string.Format(this.GetChargeFormat(), TimeToString.SecondsToString((int)timeSpanOver.TotalSeconds, false, false)), this.GetInfoFont(), this.m_txtBrushOk, between);
        DrawLabelLine(string.Format(this.GetCyclesFormat(), percentage), this.GetInfoFont(), this.m_txtBrushOk, between);
        // The footer uses the right text colour brush; the four lines above it share the left text
        // colour brush.
        DrawLabelLine(this.GetBattery() != null && this.GetBattery() is RechargeTimeEstimate ? this.GetRechargeFooter() : this.GetDischargeFooter(), this.GetFooterFont(), this.m_txtBrushWarn, between);
        m_bbgfx.Restore(bbgfxstate);
    }

    /// <summary>
    /// Draws the ticks, which shrink area, then fills the region under the predicted curve with a
    /// gradient and hatches percent bands lacking data. It then outlines the curve, overlays a 10
    /// by 10 grid, and marks the selected percent with dashed guides and a small diamond. Returning
    /// when the total is under 0.1 minutes also avoids dividing by a zero total.
    /// </summary>
    protected void DrawChart(ref RectangleF area)
    {
        ColorBlend border;
        int falo;
        GraphicsPath pathToUse;
        LinearGradientBrush backg;
        int j;
        Brush hatch;
        Pen gridpen;
        Pen boost;
        GraphicsState saves = m_bbgfx.Save();
        // A recharge battery stores its table in the opposite percent order, so each point
        // calculation below picks the mirrored index or axis for it.
        bool invertAxis = this.GetBattery() is RechargeTimeEstimate;

        DrawTimeTicks(ref area);
        if (this.m_totaltime < 0.1) return;

        // The path runs along the bottom edge, then through the 101 curve points starting from the
        // bottom right corner, then back to the bottom left. This encloses the area under the
        // curve. Winding fill keeps it filled where segments cross.
        pathToUse = new GraphicsPath();
        pathToUse.FillMode = FillMode.Winding;
        pathToUse.AddLine(area.Left, area.Bottom, area.Right, area.Bottom); // across
        PointF prev = new PointF(area.Right, area.Bottom), cur = PointF.Empty;

        // Discharge without reversal: with area 200 pixels wide, a total of 100 minutes and 40
        // stored at index 50, falo 50 gives x = Left + 200 * 40 / 100 = Left + 80, at half the
        // height.
        for (falo = 0; falo <= 100; falo++)
        {
            if (invertAxis)
            {
                if (this.GetIsReversed())
                {
                    cur = new PointF(area.Right - area.Width * falo / 100F, area.Bottom - area.Height * (float)this.predictedRuntimeArray[100 - falo] / (float)this.m_totaltime);
                }
                else
                {
                    cur = new PointF(area.Left + area.Width * (float)this.predictedRuntimeArray[falo] / (float)this.m_totaltime, area.Bottom - area.Height * falo / 100F);
                }
            }
            else
            {
                if (this.GetIsReversed())
                {
                    cur = new PointF(area.Right - area.Width * falo / 100F, area.Bottom - area.Height * (float)this.predictedRuntimeArray[falo] / (float)this.m_totaltime);
                }
                else
                {

                    cur = new PointF(area.Left + area.Width * (float)this.predictedRuntimeArray[100 - falo] / (float)this.m_totaltime, area.Bottom - area.Height * falo / 100F);
                }
            }


            pathToUse.AddLine(prev.X, prev.Y, cur.X, cur.Y);
            prev = cur;
        }

        // last
        pathToUse.AddLine(prev.X, prev.Y, area.Left, area.Bottom);
        pathToUse.CloseFigure();
        // Clipping to the curve makes the gradient and hatch fills below cover only the enclosed
        // area.
        m_bbgfx.SetClip(new Region(pathToUse), CombineMode.Replace);

        // Both brushes get White as placeholder end colours, which InterpolationColors replaces.
        // Placing the ends 5 pixels outside area makes the blend span slightly beyond the filled
        // rectangle.
        border = null;
        if (invertAxis)
        {
            if (this.GetIsReversed())
            {
                backg = new LinearGradientBrush(new Point((int)area.Right + 5, 0),
                                        new Point((int)area.Left - 5, 0),
                                        Color.White, Color.White);
            }
            else
            {
                backg = new LinearGradientBrush(new Point(0, (int)area.Top - 5),
                                        new Point(0, (int)area.Bottom + 5),
                                        Color.White, Color.White);
            }
            // Recharge uses a plain two-stop blend between the highlight colours.
            border = new ColorBlend(2);
            border.Colors[0] = this.GetHighlightStartColor();
            border.Colors[1] = this.GetHighlightEndColor();
            border.Positions[0] = 0F;
            border.Positions[1] = 1F;
        }
        else
        {
            if (this.GetIsReversed())
            {
                backg = new LinearGradientBrush(new Point((int)area.Left - 5, 0),
                                        new Point((int)area.Right + 5, 0),
                                        Color.White, Color.White);
            }
            else
            {
                backg = new LinearGradientBrush(new Point(0, (int)area.Bottom + 5),
                                        new Point(0, (int)area.Top - 5),
                                        Color.White, Color.White);
            }



            // Four stops: the low colour holds from 0 up to 1 - outer/100, blends to the mid
            // colour, then to the end colour at 1. When outer is not larger than inner, the mid
            // stop goes halfway between the second stop and 1, so positions still increase. For
            // example, outer 20 and inner 40 give 0, 0.8, 0.9 and 1.
            border = new ColorBlend(4);
            border.Colors[0] = this.GetGradientLowColor();
            border.Colors[1] = this.GetGradientLowColor();
            border.Colors[2] = this.GetGradientMidColor();
            border.Colors[3] = this.GetGradientEndColor();
            border.Positions[0] = 0F;
            border.Positions[1] = 1F - this.GetGradientOuterPercent() / 100F;
            if (this.GetGradientOuterPercent() > this.GetGradientInnerPercent())
            {
                border.Positions[2] = 1F - this.GetGradientInnerPercent() / 100F;
            }
            else
            {
                border.Positions[2] = (border.Positions[1] + 1F) / 2F;
            }
            border.Positions[3] = 1F;
        }

        backg.InterpolationColors = border;
        m_bbgfx.FillRectangle(backg, new RectangleF(area.Left, area.Top, area.Width, area.Height));
        backg.Dispose();

        // The hatch foreground is black at half the hatch alpha, drawn over the hatch colour at
        // full hatch alpha; with alpha 150 the black is at 75.
        int v = this.GetHatchAlpha() / 2;
        var w = Color.FromArgb(v, Color.Black);
        Color u = Color.FromArgb(this.GetHatchAlpha(), this.GetHatchBackColor());
        hatch = new HatchBrush(HatchStyle.LargeCheckerBoard, w, u);

        // Each band covers DeltaY percent, starting at DeltaX percent along the percent axis. That
        // axis is horizontal when reversed and vertical otherwise, and discharge and recharge
        // bands are measured from opposite ends. For a vertical recharge band (40, 5) in a 200
        // pixel tall area, the band's top is 90 pixels above the bottom and it is 10 pixels tall.
        foreach (var area1 in this.m_skippedareas)
        {
            if (this.GetBattery() is RechargeTimeEstimate)
            {
                if (this.GetIsReversed())
                {
                    m_bbgfx.FillRectangle(hatch, new RectangleF(area.Left + (area.Width * area1.DeltaX / 100f), area.Top, area.Width * area1.DeltaY / 100f, area.Height));
                }
                else
                {
                    m_bbgfx.FillRectangle(hatch, new RectangleF(area.Left, area.Bottom - (area.Height * (area1.DeltaX + area1.DeltaY) / 100f), area.Width, area.Height * area1.DeltaY / 100f));
                }
            }
            else
            {
                if (this.GetIsReversed())
                {
                    m_bbgfx.FillRectangle(hatch, new RectangleF(area.Right - (area.Width * (area1.DeltaX + area1.DeltaY) / 100f), area.Top, area.Width * area1.DeltaY / 100f, area.Height));
                }
                else
                {
                    m_bbgfx.FillRectangle(hatch, new RectangleF(area.Left, area.Top + (area.Height * area1.DeltaX / 100f), area.Width, area.Height * area1.DeltaY / 100f));
                }
            }
        }

        // Removing the clip lets the outline be drawn over the full path. It uses a translucent
        // version of the control's back colour, thin first and then thicker.
        m_bbgfx.ResetClip();
        m_bbgfx.DrawPath(new Pen(Color.FromArgb(150, this.BackColor), 1F), pathToUse);
        m_bbgfx.DrawPath(new Pen(Color.FromArgb(150, this.BackColor), 2F), pathToUse);
        m_bbgfx.CompositingMode = CompositingMode.SourceOver;

        // gridlines
        float i = area.Width / 10F;
        float k = area.Height / 10F;

        // The grid always has 10 divisions per axis, whatever the segment count. Because j runs
        // from 1 to 10, lines fall at each tenth, including the right and top edges but not the
        // left and bottom edges.
        for (j = 1; j < 11; j++)
        {
            // A new pen is created for each pair of lines and disposed right after.
            gridpen = new Pen(Color.FromArgb(this.GetGridAlpha(), this.GetGridColor()), 2F);
            // vertical
            m_bbgfx.DrawLine(gridpen, area.Left + (i * j), area.Bottom, area.Left + (i * j), area.Top);
            // horizontal
            m_bbgfx.DrawLine(gridpen, area.Left, area.Bottom - (k * j), area.Right, area.Bottom - (k * j));
            gridpen.Dispose();
        }

        m_bbgfx.CompositingMode = CompositingMode.SourceOver;

        boost = new Pen(this.GetBackgroundColor());
        boost.DashStyle = DashStyle.Dash;

        // The marker uses the same mapping as the curve at the selected percent, so it lands on
        // the curve. Percent runs along the bottom when reversed and up the left otherwise, and
        // the table gives the time on the other axis.
        PointF v1 = PointF.Empty;
        if (this.GetIsReversed())
        {
            if (invertAxis)
            {
                v1 = new PointF(area.Left + area.Width * this.GetSelectedPercent() / 100f, area.Bottom - area.Height * (float)this.predictedRuntimeArray[this.GetSelectedPercent()] / (float)this.m_totaltime);
            }
            else
            {
                v1 = new PointF(area.Left + area.Width * (100 - this.GetSelectedPercent()) / 100f, area.Bottom - area.Height * (float)this.predictedRuntimeArray[this.GetSelectedPercent()] / (float)this.m_totaltime);
            }
        }
        else
        {
            if (invertAxis)
            {
                v1 = new PointF(area.Left + area.Width * (float)this.predictedRuntimeArray[this.GetSelectedPercent()] / (float)this.m_totaltime, area.Bottom - area.Height * this.GetSelectedPercent() / 100f);
            }
            else
            {
                v1 = new PointF(area.Left + area.Width * (float)this.predictedRuntimeArray[this.GetSelectedPercent()] / (float)this.m_totaltime, area.Bottom - area.Height * (100 - this.GetSelectedPercent()) / 100f);
            }
        }

        // Dashed guides run from the marker down to the bottom edge and across to the left edge.
        m_bbgfx.DrawLine(boost, v1.X, area.Bottom, v1.X, v1.Y);
        m_bbgfx.DrawLine(boost, area.Left, v1.Y, v1.X, v1.Y);
        // A 4 by 4 square centred on the point and rotated 45 degrees draws as a small diamond.
        // Restore then undoes the transforms and the earlier state changes.
        m_bbgfx.TranslateTransform(v1.X, v1.Y);
        m_bbgfx.RotateTransform(45f);
        m_bbgfx.FillRectangle(new SolidBrush(this.GetMarkerFillColor()), -2, -2, 4, 4);
        m_bbgfx.DrawRectangle(new Pen(this.GetMarkerBorderColor()), -2, -2, 4, 4);
        m_bbgfx.Restore(saves);
    }

    /// <summary>
    /// Produces the complete image in the backing bitmap. It creates the bitmap and Graphics if
    /// they were disposed and resets the graphics settings. It then rebuilds the runtime table and
    /// skipped bands from the battery, and draws captions, chart and legend in that order.
    /// </summary>
    protected void RenderChart()
    {
        if (this.m_backbuffer == null)
        {
            this.m_backbuffer = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
        }
        if (this.m_bbgfx == null)
        {
            this.m_bbgfx = Graphics.FromImage(this.m_backbuffer);
        }
        // The Graphics object is reused between renders, so its transform and quality settings are
        // reset each time.
        this.m_bbgfx.ResetTransform();
        this.m_bbgfx.PageUnit = GraphicsUnit.Pixel;
        this.m_bbgfx.PageScale = 1f;
        this.m_bbgfx.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        this.m_bbgfx.CompositingMode = CompositingMode.SourceOver;
        this.m_bbgfx.SmoothingMode = SmoothingMode.HighQuality;
        this.m_bbgfx.InterpolationMode = InterpolationMode.HighQualityBicubic;

        this.m_bbgfx.Clear(base.BackColor);
        var graphArea = new RectangleF(0.0F, 0.0F, (float)this.m_backbuffer.Width,
            (float)this.m_backbuffer.Height);
        this.m_skippedareas.Clear();
        var newtime = 0.0;
        bool recalculateCircle = this.GetBattery() is RechargeTimeEstimate;

        // Adds up average step times, in seconds, and stores the running total before each step,
        // in minutes. Discharge walks index 0 up to 100; recharge walks 100 down to 0. If every
        // step averaged 60 seconds, a discharge table would hold 0, 1 and so on up to 100, with a
        // 101 minute total. Percents with no samples or steps under one second become one-percent
        // bands.
        for (int n = 0; n <= 100; n++)
        {
            var index = recalculateCircle ? 100 - n : n;
            this.predictedRuntimeArray[index] = newtime / 60.0;
            if (this.GetBattery() != null)
            {
                var step = this.GetBattery().GetAverageTime(index);
                newtime += step;
                if (this.GetBattery().GetSampleCount(index) == 0 || step < 1.0)
                {
                    this.m_skippedareas.Add(new Offset(index, 1));
                }
            }

        }
        // The total includes the last step, so it is one step larger than the largest table value.
        this.m_totaltime = newtime / 60.0;

        if (this.GetBattery() != null)
        {
            if (recalculateCircle)
            {
                // Recharge added bands from 100 downward; reversing the list gives ascending
                // starts, which the merge below needs.
                this.m_skippedareas.Reverse();
            }

            int current = 0;
            // Merges a band into the one before it when the two touch or overlap, stretching the
            // first to end one past the second's start. For example, (5,1), (6,1), (7,1) becomes
            // (5,2), then (5,3).
            while (current < this.m_skippedareas.Count - 1)
            {
                if (this.m_skippedareas[current].DeltaX + this.m_skippedareas[current].DeltaY >= this.m_skippedareas[current + 1].DeltaX)
                {
                    // add the following area to the current one
                    this.m_skippedareas[current].DeltaY = this.m_skippedareas[current + 1].DeltaX - this.m_skippedareas[current].DeltaX + 1;
                    this.m_skippedareas.RemoveAt(current + 1);
                }
                else
                {
                    current++;
                }
            }
        }


        // The chart area is inset by the caption size returned here, plus 5 pixels on the top and
        // right.
        var area = DrawAxisLabels(ref graphArea);
        var chartArea = new RectangleF(graphArea.X + area.Width, graphArea.Y + 5f, graphArea.Width - area.Width - 5F, graphArea.Height - area.Height - 5F);

        // main graph and accompanying information
        DrawChart(ref chartArea);
        // The legend is laid out against the whole bitmap less 6 pixels, not against the chart
        // area.
        chartArea = new RectangleF(0f, 0f, this.m_backbuffer.Width - 6f, this.m_backbuffer.Height - 6f);
        DrawLegend(ref chartArea);
    }

    /// <summary>
    /// The bitmap's size is fixed when it is created, so a resize must discard it.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        this.DisposeAndClearBackingStore();
        this.RequestRedraw();
        base.OnResize(e);
    }

    /// <summary>
    /// Nothing is painted here; OnPaint clears and fills the bitmap itself before copying it.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    /// <summary>
    /// Re-renders only when a change or a fresh backing store calls for it; otherwise repaints
    /// reuse the cached bitmap. The flag is cleared only after RenderChart returns.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        if (this.m_dirty || this.m_backbuffer == null)
        {
            this.RenderChart();
            this.m_dirty = false;
        }
        e.Graphics.DrawImage(this.m_backbuffer, 0, 0, this.m_backbuffer.Width, this.m_backbuffer.Height);
        base.OnPaint(e);
    }

    /// <summary>
    /// When disposing explicitly, disposes the components container, then defers to the base
    /// control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion
    /// <summary>
    /// Creates the component container and sets the control to scale by DPI.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.AutoScaleMode = AutoScaleMode.Dpi;
    }
}
