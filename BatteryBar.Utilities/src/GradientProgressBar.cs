/*
 * Draws a progress bar control entirely by hand, as a sunken grey trough with a two-tone coloured
 * fill across the portion set by the percentage. Painting takes two steps. OnPaintBackground fills
 * the trough as two gradient halves, and then the Paint handler ch_Paint, wired up in
 * InitializeComponent, draws the fill and a rounded outline. Both steps read the same shared
 * state: m_value, m_style and the colour fields. SetPercentage, SetTheme and SetStyle update that
 * state and call Invalidate. SetTheme and SetStyle first run ApplyTheme so that the fill colours
 * are current before the repaint.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BatteryBar.Utilities.Controls;

/// <summary>
/// Represents a progress bar control that emulates the Windows Vista/Windows 7 taskbar's progress bar.
/// </summary>
internal sealed class GradientProgressBar : UserControl
{
    #region Member Variables

    /// <summary>
    /// Holds the enum's zero value until SetTheme is called, so the ApplyTheme call in the
    /// constructor uses that theme.
    /// </summary>
    private VistaProgressBarTheme m_theme;
    private VistaProgressBarStyle m_style;

    /// <summary>
    /// Pen colour for the rounded outline that ch_Paint draws last, on top of the fill.
    /// </summary>
    private Color SHADOW_COLOR = System.Drawing.Color.FromArgb(178, 178, 178);

    /// <summary>
    /// The two SHADOW colours fill the bottom (or right) half of the trough, and the two SUNKED
    /// colours fill the top (or left) half.
    /// </summary>
    private Color DARK_LIGHT_SHADOW_COLOR = System.Drawing.Color.FromArgb(202, 202, 202);
    private Color DARK_HEAVY_SHADOW_COLOR = System.Drawing.Color.FromArgb(234, 234, 234);
    private Color DARK_LIGHT_SUNKED_COLOR = System.Drawing.Color.FromArgb(219, 219, 219);
    private Color DARK_HEAVY_SUNKED_COLOR = System.Drawing.Color.FromArgb(243, 243, 243);

    /// <summary>
    /// These four fill colours start as the red set and are overwritten by ApplyTheme.
    /// NEGATIVE→POSITIVE_DARK fills the lower half of the filled part, and
    /// POSITIVE_LIGHT2→POSITIVE_LIGHT fills the upper half.
    /// </summary>
    private Color NEGATIVE = System.Drawing.Color.FromArgb(180, 0, 0);
    private Color POSITIVE_DARK = System.Drawing.Color.FromArgb(252, 0, 0);
    private Color POSITIVE_LIGHT = System.Drawing.Color.FromArgb(255, 127, 127);
    private Color POSITIVE_LIGHT2 = System.Drawing.Color.FromArgb(255, 205, 205);
    /// <summary>
    /// Percentage from 1 to 100 once it has passed through SetPercentage; it starts at 50.
    /// </summary>
    private float m_value = 50;
    #endregion

    #region Public Interface
    /// <summary>
    /// Initializes a new instance of the GradientProgressBar class with a default value of 50.
    /// </summary>
    public GradientProgressBar()
    {
        // For less flickering
        this.SetStyle(ControlStyles.DoubleBuffer, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.ResizeRedraw, true);
        this.SetStyle(ControlStyles.UserPaint, true);
        // This style must be enabled before BackColor is set to Color.Transparent below, because
        // WinForms throws ArgumentException for a transparent BackColor without it.
        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

        // Attaches ch_Paint to the Paint event, so the fill is drawn after OnPaintBackground.
        InitializeComponent();
        this.BackColor = Color.Transparent;

        // Initial theme
        ApplyTheme();
    }

    /// <summary>
    /// Gets the percentage shown by this GradientProgressBar.
    /// </summary>
    public float GetPercentage()
    {
        return m_value;
    }

    /// <summary>
    /// Sets the percentage shown by this GradientProgressBar.
    /// </summary>
    public void SetPercentage(float value)
    {
        // Clamps to the range 1 to 100. For example, 150 becomes 100, and both 0.5 and -3 become
        // 1, so m_value stays above zero after any set.
        if (value > 100)
            value = 100;
        if (value < 1)
            value = 1;
        m_value = value;
        this.Invalidate();
    }

    /// <summary>
    /// Gets the styling theme of this GradientProgressBar.
    /// </summary>
    public VistaProgressBarTheme GetTheme()
    {
        return m_theme;
    }

    /// <summary>
    /// Sets the styling theme of this GradientProgressBar.
    /// </summary>
    public void SetTheme(VistaProgressBarTheme value)
    {
        // ApplyTheme runs before Invalidate so that the repaint uses the new colours.
        m_theme = value;
        ApplyTheme();

        this.Invalidate();
    }

    /// <summary>
    /// Gets the orientation of this GradientProgressBar.
    /// </summary>
    public VistaProgressBarStyle GetStyle()
    {
        return m_style;
    }

    /// <summary>
    /// Sets the orientation of this GradientProgressBar.
    /// </summary>
    public void SetStyle(VistaProgressBarStyle value)
    {
        // ApplyTheme switches only on m_theme, so the style change itself takes effect through the
        // rectangle split that both paint methods read after Invalidate.
        m_style = value;
        ApplyTheme();

        this.Invalidate();
    }
    #endregion

    #region Methods
    #region Control Event Handlers
    #region Overrides
    /// <summary>
    /// Paints the sunken background of the bar. [Overrides UserControl.OnPaintBackground]
    /// </summary>
    /// <param name="e">The event parameters.</param>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // The base call paints BackColor, which is transparent, underneath the gradients.
        base.OnPaintBackground(e);

        // Sizes
        Rectangle recTop, recBottom;

        if (GetStyle() == VistaProgressBarStyle.Horizontal)
        {
            // With Height 15, the top half is rows 0–6 and the bottom half starts at row 6 with
            // height 8, so the two halves overlap by one row.
            recTop = new Rectangle(0, 0, this.Width, this.Height / 2);
            recBottom = new Rectangle(0, this.Height / 2 - 1, this.Width, this.Height - this.Height / 2);
        }
        else
        {
            // The vertical style splits the trough into left and right halves instead, with the
            // same one-pixel overlap.
            recTop = new Rectangle(0, 0, this.Width / 2, this.Height);
            recBottom = new Rectangle(this.Width / 2 - 1, 0, this.Width - this.Width / 2, this.Height);
        }
        // These paths are created on every paint and disposed at its end.
        GraphicsPath pathBottom = CreateRoundedPath(recBottom, 2);
        GraphicsPath pathTop = CreateRoundedPath(recTop, 2);

        // Bottom
        if (recBottom.Height > 0)
        {
            // The gradient runs across the bar's thickness: vertically for a horizontal bar and
            // horizontally for a vertical one.
            using (LinearGradientBrush lgBottom = new LinearGradientBrush(recBottom, DARK_LIGHT_SHADOW_COLOR, DARK_HEAVY_SHADOW_COLOR, (m_style == VistaProgressBarStyle.Horizontal) ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal))
            {
                e.Graphics.FillPath(lgBottom, pathBottom);
            }
        }

        // Top
        if (recTop.Height > 0)
        {
            using (LinearGradientBrush lgTop = new LinearGradientBrush(recTop, DARK_HEAVY_SUNKED_COLOR, DARK_LIGHT_SUNKED_COLOR, (m_style == VistaProgressBarStyle.Horizontal) ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal))
            {
                e.Graphics.FillPath(lgTop, pathTop);
            }
        }
        // The paths are created without using blocks, so they are disposed here by hand.
        pathBottom.Dispose();
        pathTop.Dispose();
    }

    private void ch_Paint(object sender, PaintEventArgs e)
    {
        if (m_value > 0)
        {
            Rectangle recChTop, recChBottom;
            if (GetStyle() == VistaProgressBarStyle.Horizontal)
            {
                // For example, Width 307 at 50% gives 306 × 50 / 100 = 153 pixels, starting at x =
                // 1 inside the outline.
                float chValueWidth = (this.Width - 1) * m_value / 100;
                // With Height 15, the top fill is at y = 1 with height 8 and the bottom fill is at
                // y = 7 with height 7, so they overlap by one row.
                recChTop = new Rectangle(1, 1, (int)chValueWidth, this.Height / 2 + 1);
                recChBottom = new Rectangle(1, this.Height / 2, (int)chValueWidth, this.Height - this.Height / 2 - 1);
            }
            else
            {
                // The vertical fill grows upward from the bottom. With Height 100 at 25%, it is 25
                // pixels tall and starts at y = 75.
                float chValueHeight = this.Height * m_value / 100;
                recChTop = new Rectangle(1, this.Height - (int)chValueHeight, this.Width / 2 + 1, (int)chValueHeight);
                recChBottom = new Rectangle(this.Width / 2, this.Height - (int)chValueHeight, this.Width - this.Width / 2 - 1, (int)chValueHeight);
            }

            if (recChTop.Height > 0)
            {
                // Both halves use a vertical gradient in either orientation, unlike the trough,
                // which follows the style.
                using (LinearGradientBrush chlgnTop = new LinearGradientBrush(recChTop, POSITIVE_LIGHT2, POSITIVE_LIGHT, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(chlgnTop, recChTop);
                }
            }

            if (recChBottom.Height > 0)
            {
                using (LinearGradientBrush chlgnBottom = new LinearGradientBrush(recChBottom, NEGATIVE, POSITIVE_DARK, LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(chlgnBottom, recChBottom);
                }
            }
        }
        // Width − 1 and Height − 1 keep the outline's right and bottom edges inside the client
        // area.
        GraphicsPath path = CreateRoundedPath(new Rectangle(0, 0, this.Width - 1, this.Height - 1), 2);
        using (Pen pen = new Pen(SHADOW_COLOR))
            e.Graphics.DrawPath(pen, path);
        path.Dispose();
     }
    #endregion
    #endregion

    #region Helper Methods
    /// <summary>
    /// The radius is used as the size of each arc's bounding box, so 2 gives corners about one
    /// pixel round. GraphicsPath joins consecutive arcs with straight lines, which form the edges
    /// between corners. The caller must dispose the returned path.
    /// </summary>
    internal static GraphicsPath CreateRoundedPath(Rectangle bounds, int radius)
    {
        GraphicsPath path = new GraphicsPath();

        // top left arc  
        path.AddArc(bounds.X, bounds.Y, radius, radius, 180, 90);
        // top right arc  
        path.AddArc(bounds.X + bounds.Width - radius, bounds.Y, radius, radius, 270, 90);
        // bottom right arc  
        path.AddArc(bounds.X + bounds.Width - radius, bounds.Y + bounds.Height - radius, radius, radius, 0, 90);
        // bottom left arc 
        path.AddArc(bounds.X, bounds.Y + bounds.Height - radius, radius, radius, 90, 90);

        // Runs up the left edge from the bottom-left arc toward the first arc. With radius 2,
        // radius / 2 is 1.
        path.AddLine(bounds.X, bounds.Y + bounds.Height - radius, bounds.X, bounds.Y + (radius / 2));
        return path;
    }

    /// <summary>
    /// Default and Green share the green set. Any other value leaves the colours as they were last
    /// set, which is initially the red set.
    /// </summary>
    private void ApplyTheme()
    {
        switch (m_theme)
        {
            case VistaProgressBarTheme.Default:
            case VistaProgressBarTheme.Green:
                NEGATIVE = System.Drawing.Color.FromArgb(12, 182, 20);
                POSITIVE_DARK = System.Drawing.Color.FromArgb(55, 217, 60);
                POSITIVE_LIGHT = System.Drawing.Color.FromArgb(117, 226, 119);
                POSITIVE_LIGHT2 = System.Drawing.Color.FromArgb(171, 237, 171);
                break;
            case VistaProgressBarTheme.Blue:
                NEGATIVE = System.Drawing.Color.FromArgb(8, 49, 216);
                POSITIVE_DARK = System.Drawing.Color.FromArgb(22, 106, 238);
                POSITIVE_LIGHT = System.Drawing.Color.FromArgb(102, 171, 255);
                POSITIVE_LIGHT2 = System.Drawing.Color.FromArgb(140, 192, 255);
                break;
            case VistaProgressBarTheme.Red:
                NEGATIVE = System.Drawing.Color.FromArgb(180, 0, 0);
                POSITIVE_DARK = System.Drawing.Color.FromArgb(252, 0, 0);
                POSITIVE_LIGHT = System.Drawing.Color.FromArgb(255, 127, 127);
                POSITIVE_LIGHT2 = System.Drawing.Color.FromArgb(255, 205, 205);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        // The base Dispose runs whether or not disposing is true.
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // GradientProgressBar
        // 
        this.Name = "IndicatorProgressBar";
        this.Size = new System.Drawing.Size(307, 15);
        this.Paint += new PaintEventHandler(ch_Paint);
        this.ResumeLayout(false);
    }
    #endregion
    #endregion
    #endregion

    #region Constructors
    private IContainer components = null;
    #endregion
}
