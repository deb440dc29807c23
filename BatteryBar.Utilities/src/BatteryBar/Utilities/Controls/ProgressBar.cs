/*
 * Draws a fill bar behind a VistaButton that covers the whole control. Each invalidation builds a
 * bitmap 4 pixels smaller than the control in each direction, fills it in BarColor to the share
 * given by Percent, and hands it to the button as BackImage. The control's Text is copied to the
 * button, the button's hover and leave are raised as this control's own, and single left clicks
 * become ButtonClick.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace BatteryBar.Utilities.Controls
{
    public class ProgressBar : UserControl, IDisposable
    {
        private Color _barColor = Color.FromArgb(200, 128, 128, 50);
        public event EventHandler ButtonClick;
        private bool alreadyDisposed = false;
        private IContainer components;
        private VistaButton vistaButton1;
        private ToolTip toolTip1;
        private Percent _percent;

        public ProgressBar()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            this.InitializeComponent();

            // The button fills the control, so without forwarding, hover and leave would never
            // reach this control's subscribers.
            vistaButton1.MouseHover += delegate(object o, EventArgs e) { this.OnMouseHover(e); };
            vistaButton1.MouseLeave += delegate(object o, EventArgs e) { this.OnMouseLeave(e); };
            vistaButton1.MouseClick += new MouseEventHandler(vistaButton1_MouseDown);
        }

        void vistaButton1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (e.Clicks == 1)
                {
                    // e.Location is in the button's coordinates, which match this client rectangle
                    // because the button fills the control from the origin.
                    if (this.ClientRectangle.Contains(e.Location) && ButtonClick != null)
                        ButtonClick(this, new EventArgs());
                }
            }
        }

        public Color BarColor
        {
            get { return _barColor; }
            // Refresh invalidates the control, which rebuilds the bar in the new colour; setting
            // Percent does not, so callers must invalidate after changing it.
            set { _barColor = value; this.Refresh(); }
        } // BarColor

        public Color TextColor
        {
            get { return vistaButton1.ForeColor; }
            set { vistaButton1.ForeColor = value; }
        } // TextColor

        public Percent Percent
        {
            get { return _percent; }
            set { _percent = value; }
        } // Percent

        #region Event Handlers

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Rebuilds the bar bitmap at the new size.
            base.Refresh();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            vistaButton1.ButtonText = this.Text;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (this.Visible)
            {
                // Calls OnInvalidated directly so a control that becomes visible gets a current
                // bar.
                this.OnInvalidated(new InvalidateEventArgs(this.ClientRectangle));
            }
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            // Example: a width of 144 at 50 percent gives (144 − 4) × 0.5 = 70 pixels.
            int width = (int)((float)(this.Width - 4) * ((double)this.Percent / 100d));

            // The bar image made by the previous call is replaced below in either branch.
            if (vistaButton1.BackImage != null)
                vistaButton1.BackImage.Dispose();
            // A Bitmap needs a positive size, so a control under 4 pixels or an empty bar gets no
            // image.
            if (width > 0 && this.Width >= 4 && this.Height >= 4)
            {
                Bitmap bmp = new Bitmap(this.Width - 4, this.Height - 4);

                using (Graphics g = Graphics.FromImage(bmp))
                {
                    using (SolidBrush sb = new SolidBrush(BarColor))
                    {
                        g.FillRectangle(sb, 0, 0, width, g.VisibleClipBounds.Height);
                    }
                }
                vistaButton1.BackImage = bmp;
            }
            else
            {
                vistaButton1.BackImage = null;
            }

            base.OnInvalidated(e);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs once: later calls and any exception from disposal are ignored, and the flag is set
        /// even if disposal threw.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.alreadyDisposed)
            {
                try
                {
                    if (disposing)
                        if (this.components != null)
                            this.components.Dispose();

                    base.Dispose(disposing);
                }
                catch { }
            }

            this.alreadyDisposed = true;
        } // Dispose(bool disposing)

        /// <summary>
        /// Calls made through an IDisposable reference come here and go straight to Dispose(true).
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// The tooltip is created inside components, so Dispose(true) releases it with the
        /// container.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.vistaButton1 = new VistaButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);

            this.SuspendLayout();

            this.vistaButton1.BackColor = System.Drawing.Color.Transparent;
            this.vistaButton1.ButtonText = null;
            this.vistaButton1.CornerRadius = 3;
            this.vistaButton1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vistaButton1.Location = new System.Drawing.Point(0, 0);
            this.vistaButton1.Name = "vistaButton1";
            this.vistaButton1.Size = new System.Drawing.Size(144, 30);
            this.vistaButton1.TabIndex = 0;

            this.toolTip1.ShowAlways = true; // Display even when the form is not active
            this.toolTip1.AutomaticDelay = 1500; // Show after 1500 millisecond

            this.AutoScaleDimensions = new System.Drawing.SizeF(107F, 107F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.vistaButton1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.747663F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ProgressBar";
            this.Size = new System.Drawing.Size(144, 30);

            this.ResumeLayout(false);
        }

        #endregion
    }
}
