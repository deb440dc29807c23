/*
 * Paints a two-tone progress bar as a user control. OnPaintBackground fills the empty track in two
 * gradient halves, and a Paint handler attached in InitializeComponent draws the filled part and a
 * rounded border on top of it. SetTheme picks the bar colors through LoadTheme, SetStyle switches
 * between horizontal and vertical layout, and SetProgress clamps the value; each setter
 * invalidates the control so the next paint uses the new values.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BatteryBar.Utilities.Controls
{
    internal partial class VistaProgressBar : UserControl
    {
        public VistaProgressBar()
        {
            // These are the base Control.SetStyle(ControlStyles, bool) calls, not the
            // SetStyle(VistaProgressBarStyle) overload below. SupportsTransparentBackColor must be
            // on before BackColor is set to Transparent, or that assignment throws.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();
            BackColor = Color.Transparent;
            LoadTheme();
        }

        private Color border = Color.FromArgb(178, 178, 178);
        private Color backColor1 = Color.FromArgb(202, 202, 202);
        private Color backColor2 = Color.FromArgb(234, 234, 234);

        private Color foreColor1 = Color.FromArgb(219, 219, 219);
        private Color foreColor2 = Color.FromArgb(243, 243, 243);

        private Color barColorBegin = Color.FromArgb(180, 0, 0);
        private Color barColorEnd = Color.FromArgb(252, 0, 0);

        private Color barColor1 = Color.FromArgb(255, 127, 127);
        private Color barColor2 = Color.FromArgb(255, 205, 205);

        //Property declarations
        private float _progress = 50.0f;
        private VistaProgressBarTheme _theme;
        private VistaProgressBarStyle _style;

        #region Component Designer generated code
        /// <summary>
        /// Horizontally the fill width is (Width - 1) * progress / 100, so Width 307 at 50 gives
        /// 153 pixels, split into a lighter upper strip and a darker lower strip around Height / 2.
        /// Vertically the fill grows up from the bottom and is split into left and right halves. A
        /// strip with zero height is skipped, because a gradient brush cannot be built on an empty
        /// rectangle.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            this.Name = "BatteryBar.Utilities.Controls.VistaProgressBar";
            this.Size = new Size(307, 15);
            this.Paint += (s, e) =>
            {
                // Draw the bar
                if (_progress > 0)
                {
                    Rectangle foreRect;
                    Rectangle barRect;
                    //If Horizontal
                    if (_style == VistaProgressBarStyle.Horizontal)
                    {
                        float w = (Width - 1) * _progress / 100.0F;
                        foreRect = new Rectangle(1, 1, (int)w, (Height / 2) + 1);
                        barRect = new Rectangle(1, Height / 2, (int)w, Height - Height / 2 - 1);
                    }
                    else
                    {
                        float w = Height * _progress / 100.0F;
                        foreRect = new Rectangle(1, Height - (int)w, Width / 2 + 1, (int)w);
                        barRect = new Rectangle(Width / 2, Height - (int)w, Width - Width / 2 - 1, (int)w);
                    }
                    // fore bg 
                    if (foreRect.Height > 0)
                    {
                        using (Brush foreBrush = new LinearGradientBrush(foreRect, barColor2, barColor1, LinearGradientMode.Vertical))
                        {
                            e.Graphics.FillRectangle(foreBrush, foreRect);
                        }
                    }

                    //  bar
                    if (barRect.Height > 0)
                    {
                        using (Brush barBrush = new LinearGradientBrush(barRect, barColorBegin, barColorEnd, LinearGradientMode.Vertical))
                        {
                            e.Graphics.FillRectangle(barBrush, barRect);
                        }
                    }
                }
                // Border
                Rectangle borderRect = new Rectangle(0, 0, Width - 1, Height - 1);
                GraphicsPath path = GetRoundPath(borderRect, 2);
                using (Pen pen = new Pen(border))
                {
                    e.Graphics.DrawPath(pen, path);
                }
                path.Dispose();
            };
            ResumeLayout(false);
        }
        #endregion
        public float GetProgress()
        {
            return _progress;
        }

        /// <summary>
        /// Clamps the value to the range 1 to 100, so 150 becomes 100 and 0 becomes 1. As a result
        /// _progress stays positive and the fill branch of the Paint handler always runs.
        /// </summary>
        public void SetProgress(float value)
        {
            if (value > 100.0f)
            {
                value = 100.0f;
            }
            if (value < 1.0f)
            {
                value = 1.0f;
            }
            _progress = value;
            Invalidate();
        }

        public VistaProgressBarTheme GetTheme()
        {
            return _theme;
        }

        /// <summary>
        /// LoadTheme rewrites the color fields before Invalidate, so the repaint uses the new
        /// colors.
        /// </summary>
        public void SetTheme(VistaProgressBarTheme value)
        {
            _theme = value;
            LoadTheme();
            Invalidate();
        }

        public VistaProgressBarStyle GetStyle()
        {
            return _style;
        }

        /// <summary>
        /// Switches the orientation of both the track and the fill. The colors depend only on
        /// _theme.
        /// </summary>
        public void SetStyle(VistaProgressBarStyle value)
        {
            _style = value;
            LoadTheme();
            Invalidate();
        }

        /// <summary>
        /// For Height 15 in horizontal mode, rect0 covers rows 0 to 6 and rect1 starts at row 6
        /// with height 8, so the two share one row. rect1 is filled first and rect0 is drawn over
        /// it, each with a gradient across the bar's axis.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            //calculate the back rectangle
            Rectangle rect0;
            Rectangle rect1;

            //If Horizontal
            if (_style == VistaProgressBarStyle.Horizontal)
            {
                rect0 = new Rectangle(0, 0, Width, Height / 2);
                rect1 = new Rectangle(0, (Height / 2) - 1, Width, Height - Height / 2);
            }
            else
            {
                rect0 = new Rectangle(0, 0, Width / 2, Height);
                rect1 = new Rectangle((Width / 2) - 1, 0, Width - Width / 2, Height);
            }
            //back
            GraphicsPath path1 = GetRoundPath(rect1, 2);
            GraphicsPath path0 = GetRoundPath(rect0, 2);

            if (rect1.Height > 0)
            {
                using (Brush backBrush1 = new LinearGradientBrush(rect1, backColor1, backColor2, (_style == VistaProgressBarStyle.Horizontal ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal)))
                {
                    e.Graphics.FillPath(backBrush1, path1);
                }
            }

            if (rect0.Height > 0)
            {
                using (Brush backBrush0 = new LinearGradientBrush(rect0, foreColor2, foreColor1, (_style == VistaProgressBarStyle.Horizontal ? LinearGradientMode.Vertical : LinearGradientMode.Horizontal)))
                {
                    e.Graphics.FillPath(backBrush0, path0);
                }
            }
            path1.Dispose();
            path0.Dispose();
        }
        /// <summary>
        /// AddArc takes a bounding box, so each corner arc fits in a radius-by-radius square. The
        /// arcs go clockwise from the top-left, and the final line runs up the left edge.
        /// </summary>
        internal static GraphicsPath GetRoundPath(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
            path.AddArc(rect.X + rect.Width - radius, rect.Y, radius, radius, 270, 90);
            path.AddArc(rect.X + rect.Width - radius, rect.Y + rect.Height - radius, radius, radius, 0, 90);
            path.AddArc(rect.X, rect.Y + rect.Height - radius, radius, radius, 90, 90);
            path.AddLine(rect.X, rect.Y + rect.Height - radius, rect.X, rect.Y + (radius / 2));
            return path;
        }
        /// <summary>
        /// Default shares the Green colors. Any value outside these cases leaves the current colors
        /// unchanged.
        /// </summary>
        private void LoadTheme()
        {
            switch (_theme)
            {
                case VistaProgressBarTheme.Red:
                    barColorBegin = Color.FromArgb(180, 0, 0);
                    barColorEnd = Color.FromArgb(252, 0, 0);
                    barColor1 = Color.FromArgb(255, 127, 127);
                    barColor2 = Color.FromArgb(255, 205, 205);
                    break;
                case VistaProgressBarTheme.Default: // fall through
                case VistaProgressBarTheme.Green:
                    barColorBegin = Color.FromArgb(12, 182, 20);
                    barColorEnd = Color.FromArgb(55, 217, 60);
                    barColor1 = Color.FromArgb(117, 226, 119);
                    barColor2 = Color.FromArgb(171, 237, 171);
                    break;
                case VistaProgressBarTheme.Blue:
                    barColorBegin = Color.FromArgb(8, 49, 216);
                    barColorEnd = Color.FromArgb(22, 106, 238);
                    barColor1 = Color.FromArgb(102, 171, 255);
                    barColor2 = Color.FromArgb(140, 192, 255);
                    break;
            }
        }
    }
}
