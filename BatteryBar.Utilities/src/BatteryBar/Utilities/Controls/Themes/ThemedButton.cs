/*
 * Draws a Windows Forms button entirely from a Theme renderer that it owns. Each change to display
 * state, theme state, text, percent or size is pushed into the renderer and followed by a repaint,
 * and OnPaint copies the renderer's bitmap onto the control. Mouse handlers move the display state
 * between None, Hover and Pressed. Setting ThemeFilename swaps in a Theme loaded from that file,
 * or a DefaultTheme for a null or empty name, and replays the current state into it. The renderer
 * is disposed whenever it is replaced and when the control is disposed.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BatteryBar.Utilities.Controls.Themes
{
    public class ThemedButton : UserControl
    {
        /// <summary>
        /// Gates only the Pressed and Hover changes made in OnMouseDown and OnMouseUp; the base
        /// mouse handlers still run either way.
        /// </summary>
        private bool        m_bMouseClickEnabled = true;

        /// <summary>
        /// Backing fields for the hidden Margin and Padding properties; they start empty and are
        /// filled from the renderer's default state.
        /// </summary>
        private Padding     m_margin = Padding.Empty;
        private Padding     m_padding = Padding.Empty;
        private Percent     m_Percent = new Percent(100);

        /// <summary>
        /// Owned by this button: setRenderer disposes the previous instance before replacing it.
        /// </summary>
        private Theme       m_renderer = null;
        private DisplayState m_displayState;
        private ThemeState  m_themeState;
        private string      m_themeFilename = null;
        private Container   components = null;

        public ThemedButton()
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug, null);

            // measure the time it takes to load a button
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The renderer is created before InitializeComponent, so it already exists when the
            // Size set there reaches OnSizeChanged.
            setRenderer(new DefaultTheme());
            this.InitializeComponent();

            // Initial text padding and margin come from the default theme's default state, the
            // same values ThemeFilename applies after a theme switch.
            Padding = Renderer.GetDefaultState().GetTextPadding();
            Margin = Renderer.GetDefaultState().GetFrontTile().Margin;

            // Double-buffered user painting with a transparent back color lets OnPaint draw the
            // theme bitmap over the parent without flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;

            DebugLog.Log(DebugLog.LogLevel.Info, "button created in " + sw.Elapsed.ToString());
            sw.Stop();
        }

        private Theme Renderer
        {
            get { return m_renderer; }
        }

        /// <summary>
        /// Disposes the current renderer, if any, before storing the new one; passing null, as
        /// Dispose does, just releases it.
        /// </summary>
        private void setRenderer(Theme renderer)
        {
            if (m_renderer != null)
                m_renderer.Dispose();

            m_renderer = renderer;
        }

        public new Image Image
        {
            get
            {
                return Renderer == null ? null : Renderer.GetImage();
            }
        }

        public bool MouseClickEnabled
        {
            get { return m_bMouseClickEnabled; }
            set { m_bMouseClickEnabled = value; }
        }

        /// <summary>
        /// The null checks let the base control read these defaults while no renderer or default
        /// state is available.
        /// </summary>
        protected override Padding DefaultPadding
        {
            get
            {
                return ((Renderer == null) || (Renderer.GetDefaultState() == null)) 
                    ? Padding.Empty 
                    : Renderer.GetDefaultState().GetTextPadding();
            }
        }

        protected override Padding DefaultMargin
        {
            get
            {
                return ((Renderer == null) || (Renderer.GetDefaultState() == null)) 
                    ? Padding.Empty 
                    : Renderer.GetDefaultState().GetFrontTile().Margin;
            }
        }

        /// <summary>
        /// Hides the base Margin: the value is kept in m_margin and is not passed to the base
        /// control; Padding below works the same way with m_padding.
        /// </summary>
        public new Padding Margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        public new Padding Padding
        {
            get { return m_padding; }
            set { m_padding = value; }
        }

        public DisplayState DisplayState
        {
            get
            {
                return m_displayState;
            }
            set
            {
                // Only a different value is stored, pushed to the renderer and repainted, so
                // repeated mouse events for the same state cause no extra repaint; Refresh
                // repaints at once.
                if (m_displayState != value)
                {
                    m_displayState = value;
                    if (Renderer != null) Renderer.SetDisplayState(m_displayState);
                    Refresh();
                }
            }
        }

        public ThemeState ThemeState
        {
            get
            {
                return m_themeState;
            }
            set
            {
                if (m_themeState != value)
                {
                    m_themeState = value;
                    if (Renderer != null) Renderer.SetThemeState(m_themeState);
                    Refresh();
                }
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (value != base.Text)
                {
                    base.Text = value;
                    // The renderer receives base.Text after the assignment, so it sees exactly
                    // what the control stored.
                    if (Renderer != null) Renderer.SetText(base.Text);
                    Refresh();
                }
            }
        }

        public override Font Font
        {
            get
            {
                // The renderer's font wins whenever it has one, so a font set through the setter
                // is returned only while the renderer gives none.
                return (Renderer == null || Renderer.GetFont() == null) ? base.Font : Renderer.GetFont();
            }
            set
            {
                base.Font = value;
            }
        }

        public Percent Percent
        {
            get { return m_Percent; }
            set
            {
                // Compared with Equals, so only a different value is pushed to the renderer and
                // repainted.
                if (!m_Percent.Equals(value))
                {
                    m_Percent = value;
                    Renderer.SetPercent(value);
                    Refresh();
                }
            }
        }

        public string ThemeFilename
        {
            get
            {
                return m_themeFilename;
            }
            set
            {
                if (m_themeFilename != value)
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    // The new renderer is built before setRenderer runs, so if the Theme
                    // constructor throws, the old renderer and m_themeFilename stay as they were.
                    if (string.IsNullOrEmpty(value))
                    {
                        setRenderer(new DefaultTheme());
                        DebugLog.Log(DebugLog.LogLevel.Info, "created new MissingRenderer in " + sw.Elapsed.ToString());
                    }
                    else
                    {
                        setRenderer(new Theme(value));
                        DebugLog.Log(DebugLog.LogLevel.Info, "created new XMLRenderer in " + sw.Elapsed.ToString());
                    }

                    // A fresh renderer knows nothing of this button, so its current text, states,
                    // percent and size are replayed into it before the first repaint.
                    Renderer.SetText(Text);
                    Renderer.SetThemeState(ThemeState);
                    Renderer.SetDisplayState(DisplayState);
                    Renderer.SetPercent(Percent);
                    Renderer.SetSize(Size);
                    Padding = Renderer.GetDefaultState().GetTextPadding();
                    Margin = Renderer.GetDefaultState().GetFrontTile().Margin;

                    m_themeFilename = value;

                    Refresh();
                    DebugLog.Log(DebugLog.LogLevel.Info, "button initialization took " + sw.Elapsed.ToString());
                    sw.Stop();
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "ButtonImpl";
            this.Size = new Size(50, 26);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs whether or not disposing is true, so the renderer is released on both paths.
            setRenderer(null);
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Renderer != null)
            {
                // The display state is re-applied before the bitmap is fetched, so the image
                // matches the current state.
                Renderer.SetDisplayState(DisplayState);
                Bitmap image = Renderer.GetImage();
                if (image != null)
                {
                    try
                    {
                        // Drawn at the top-left without scaling; SetSize in OnSizeChanged and
                        // ThemeFilename keeps the renderer at the control's size.
                        e.Graphics.DrawImageUnscaled(image, 0, 0);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Error, ex, null);
                        // If drawing fails, the error is logged and the control is cleared to
                        // fully transparent instead of the exception leaving the paint handler.
                        e.Graphics.Clear(Color.FromArgb(0, 0, 0, 0));
                    }
                }
            }
            else
            {
                e.Graphics.Clear(Color.FromArgb(0, 0, 0, 0));
            }

            base.OnPaint(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (Renderer != null) Renderer.SetSize(Size);
            base.OnSizeChanged(e);
        }

        #region mouse events

        protected override void OnMouseEnter(EventArgs e)
        {
            // Hover is shown on entry regardless of MouseClickEnabled, and leaving always resets
            // to None.
            DisplayState = DisplayState.Hover;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            DisplayState = DisplayState.None;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button, and only while MouseClickEnabled is true, shows Pressed.
            if (MouseClickEnabled && e.Button == MouseButtons.Left) DisplayState = DisplayState.Pressed;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (MouseClickEnabled)
            {
                // Hover is restored only when the button is released over the control; if it is
                // released elsewhere, this handler leaves the state unchanged.
                if (this.ClientRectangle.Contains(e.Location))
                {
                    DisplayState = DisplayState.Hover;
                }
            }
            base.OnMouseUp(e);
        }
        #endregion
    }
}
