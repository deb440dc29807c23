/*
 * Renders one visual state into a cached 32-bit ARGB bitmap. A State holds tiles and text styling,
 * set one by one through its setters or parsed from an XML fragment, and reads size, percent,
 * caption and display state from its parent. GetImage renders on first use and keeps the bitmap
 * until Refresh clears it. The parent's RefreshImageRequired event also clears the cache and is
 * passed on through this state's own event. Drawing stacks the back tile, a percent-scaled
 * progress bar, one frame tile, then the caption.
 */
namespace BatteryBar.Utilities.Controls.Themes
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using BatteryBar.Utilities.Settings;

    #region State

    /// <summary>
    /// Acts both as a holder of theme settings and as a display parent. Tiles built with a State as
    /// their parent see the parent's size, percent, text and display state relayed through it.
    /// </summary>
    internal class State : IThemeParent, IThemeDisplayParent, IDisposable
    {
        /// <summary>
        /// Lock shared by GetImage, RefreshImage and ProcessDocument so rendering and parsing on
        /// one instance don't interleave. GetImage re-enters it when calling RefreshImage, which
        /// Monitor allows.
        /// </summary>
        private object syncObj = new object();

        private IThemeDisplayParent parentObject;
        /// <summary>
        /// Cached render. Null means not yet drawn or cleared by Refresh; only GetImage assigns it.
        /// </summary>
        private Bitmap image;
        private Font font;
        private BoxTile backTile;
        private ProgressBarBoxTile progressTile;
        private BoxTile frontTile;
        private BoxTile hoverTile;
        private BoxTile pressedTile;
        private string text;
        private Padding padding;
        private Color color;
        private bool transparency;

        /// <summary>
        /// The parent must not be null, since SetParentObject attaches the refresh handler to it
        /// without a check.
        /// </summary>
        public State(IThemeDisplayParent parentObject)
        {
            // Set up the related settings
            this.SetParentObject(parentObject);
        }

        /// <summary>
        /// The parent is attached before the XML is parsed, so tiles created during parsing get a
        /// State that can already answer size and state queries. A malformed or empty string makes
        /// this constructor throw after the error is logged.
        /// </summary>
        public State(string textContents, IThemeDisplayParent parentObject)
            : this(parentObject)
        {
            // Set up the text string
            this.SetTextContents(textContents);

            // Process the document
            this.ProcessDocument();
        }

        #region IThemeParent Members

        public BoxTile GetBackTile()
        {
            return backTile;
        }

        public void SetBackTile(BoxTile value)
        {
            backTile = value;
        }

        public ProgressBarBoxTile GetProgressTile()
        {
            return progressTile;
        }

        public void SetProgressTile(ProgressBarBoxTile value)
        {
            progressTile = value;
        }

        public BoxTile GetFrontTile()
        {
            return frontTile;
        }

        public void SetFrontTile(BoxTile value)
        {
            frontTile = value;
        }

        public BoxTile GetHoverTile()
        {
            return hoverTile;
        }

        public void SetHoverTile(BoxTile value)
        {
            hoverTile = value;
        }

        public BoxTile GetPressedTile()
        {
            return pressedTile;
        }

        public void SetPressedTile(BoxTile value)
        {
            pressedTile = value;
        }

        public IThemeDisplayParent GetParentObject()
        {
            return parentObject;
        }

        /// <summary>
        /// Detaches from the old parent before attaching to the new one, so the state is never
        /// subscribed twice or left listening to a parent it no longer uses. Removing a newly
        /// created delegate works because delegates to the same method on the same instance compare
        /// equal. The cached image is not cleared here.
        /// </summary>
        public void SetParentObject(IThemeDisplayParent value)
        {
            // Remove us from any prior event connection
            if (this.parentObject != null)
                this.parentObject.RefreshImageRequired -= new EventHandler(this.OnParentRefreshImageRequired);

            parentObject = value;

            // Setup the new event connection
            this.parentObject.RefreshImageRequired += new EventHandler(this.OnParentRefreshImageRequired);
        }

        /// <summary>
        /// Renders lazily under the lock. If the size is zero or negative, RefreshImage returns
        /// null and the cache stays null, so every later call tries again and callers must handle a
        /// null bitmap.
        /// </summary>
        public Bitmap GetImage()
        {
            lock (syncObj)
            {
                if (image == null)
                    image = RefreshImage();
                return image;
            }
        }

        /// <summary>
        /// A null font means the application-wide Setting.Font. It is read on every call, so a
        /// change to that setting takes effect on the next render.
        /// </summary>
        public Font GetFont()
        {
            if (font == null)
                return Setting.Font;
            else
                return font;
        }

        public void SetFont(Font value)
        {
            font = value;
        }

        public string GetTextContents()
        {
            return text;
        }

        public void SetTextContents(string value)
        {
            this.text = value;
        }

        public Padding GetTextPadding()
        {
            return padding;
        }

        public void SetTextPadding(Padding value)
        {
            this.padding = value;
        }

        public Color GetBGColor()
        {
            return color;
        }

        public void SetBGColor(Color value)
        {
            this.color = value;
        }

        public bool GetTransparency()
        {
            return transparency;
        }

        public void SetTransparency(bool value)
        {
            this.transparency = value;
        }

        #endregion //IThemeParent Members

        #region IThemeDisplayParent Members

        /// <summary>
        /// Raised with this state as sender, after it has dropped its cached image in response to
        /// the parent's event.
        /// </summary>
        public event EventHandler RefreshImageRequired;

        /// <summary>
        /// Each parent proxy falls back to a neutral value when there is no parent: null path and
        /// text, 100 percent, an empty size and DisplayState.None.
        /// </summary>
        public string ThemePath
        {
            get
            {
                if (GetParentObject() != null)
                    return GetParentObject().ThemePath;
                return null;
            }
        }

        public string Text
        {
            get
            {
                if (GetParentObject() != null)
                    return GetParentObject().Text;
                return null;
            }
        }

        public Percent Percent
        {
            get
            {
                if (GetParentObject() != null)
                    return GetParentObject().Percent;
                return new Percent(100d);
            }
        }

        public Size Size
        {
            get
            {
                if (GetParentObject() != null)
                    return GetParentObject().Size;
                return Size.Empty;
            }
        }

        /// <summary>
        /// Width and Height query Size, and so the parent, on every access, and RefreshImage reads
        /// them many times per render.
        /// </summary>
        public int Width
        {
            get { return this.Size.Width; }
        }

        public int Height
        {
            get { return this.Size.Height; }
        }

        public DisplayState DisplayState
        {
            get
            {
                if (GetParentObject() != null)
                    return GetParentObject().DisplayState;
                return DisplayState.None;
            }
        }

        /// <summary>
        /// Only drops the cache, so the next GetImage redraws. It does not raise
        /// RefreshImageRequired.
        /// </summary>
        public void Refresh()
        {
            image = null;
        }

        #endregion //IThemeDisplayParent Members

        #region private Methods

        /// <summary>
        /// Draws a fresh bitmap the size of the parent and returns it without storing it. The local
        /// named image shadows the cached field, which only GetImage assigns.
        /// </summary>
        private Bitmap RefreshImage()
        {
            lock (syncObj)
            {
                // A zero or negative dimension would make the Bitmap constructor throw, so null is
                // returned instead.
                if (Size.Width <= 0 || Size.Height <= 0)
                    return null;
                Bitmap image = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics g = Graphics.FromImage(image);
                g.PageUnit = GraphicsUnit.Pixel;
                // SourceOver blends each layer onto the ones below by alpha instead of replacing
                // them, so partly transparent tiles let lower layers show through.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

                //Draw the Background
                if (this.GetBackTile() != null && this.GetBackTile().Image != null)
                {
                    // Layers are drawn back to front: background tile at the origin, then the
                    // progress bar, then one frame tile, then text. Reordering these changes which
                    // layer covers which.
                    g.DrawImageUnscaled(this.GetBackTile().Image, 0, 0);
                }

                //Draw the "progress bar"
                if (this.GetProgressTile() != null)
                {
                    //Claculate the width of the bar
                    int barWidth = (int)Math.Ceiling((Width - GetProgressTile().Margin.Horizontal) * (this.Percent.Percentage / 100D));
                    //Update the size of the bar
                    if (GetProgressTile().BorderIsOutside)
                        this.GetProgressTile().Size = new Size(barWidth + GetProgressTile().Margin.Horizontal + GetProgressTile().BorderSize.Horizontal, this.Height);
                    else
                        this.GetProgressTile().Size = new Size(barWidth + GetProgressTile().Margin.Horizontal, this.Height);
                    //Get the bar's image
                    Bitmap progressBar = this.GetProgressTile().Image;
                    // The bar tile was resized just above to the fraction of the width inside its
                    // margin, rounded up. With Width 100, a 2-pixel margin each side and 33.3
                    // percent, ceil(96 * 0.333) = 32, giving a tile 36 pixels wide plus any
                    // outside border. It is drawn at its clipping offset, and a null image skips
                    // the bar.
                    if (progressBar != null)
                    {
                        //Draw the bar's image
                        g.DrawImageUnscaled(progressBar, this.GetProgressTile().Clipping.Left, this.GetProgressTile().Clipping.Top);
                    }
                }

                //Draw the "hover"
                if (this.DisplayState == DisplayState.Hover && this.GetHoverTile() != null && this.GetHoverTile().Image != null)
                {
                    // At most one frame is drawn per render: hover in the Hover state, pressed in
                    // the Pressed state, and front only in None. Any other display state draws
                    // none of them.
                    g.DrawImageUnscaled(this.GetHoverTile().Image, 0, 0);
                }

                //Draw the "pressed"
                if (this.DisplayState == DisplayState.Pressed && this.GetPressedTile() != null && this.GetPressedTile().Image != null)
                {
                    g.DrawImageUnscaled(this.GetPressedTile().Image, 0, 0);
                }

                //Draw the buttton frame
                if (this.DisplayState == DisplayState.None && this.GetFrontTile() != null && this.GetFrontTile().Image != null)
                {
                    g.DrawImageUnscaled(this.GetFrontTile().Image, 0, 0);
                }

                //Draw the text
                if (!string.IsNullOrEmpty(this.Text) && this.GetFont() != null)
                {
                    // The caption is centered horizontally and vertically in the text rectangle.
                    StringFormat strFormat = new StringFormat();
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Center;

                    Rectangle textrect;
                    // The rectangle starts one pixel right and down from the padded origin (two
                    // when pressed) for the shadow pass, then moves back one pixel for the main
                    // text. Pressed text therefore sits one pixel lower and further right. With
                    // empty padding on a 100 by 20 state, the shadow rect is (1,1,100,20) and the
                    // text rect is (0,0,100,20).
                    if (this.DisplayState == DisplayState.Pressed)
                        textrect = new Rectangle(this.GetTextPadding().Left + 2, this.GetTextPadding().Top + 2, this.Width - this.GetTextPadding().Horizontal, this.Height - this.GetTextPadding().Vertical);
                    else
                        textrect = new Rectangle(this.GetTextPadding().Left + 1, this.GetTextPadding().Top + 1, this.Width - this.GetTextPadding().Horizontal, this.Height - this.GetTextPadding().Vertical);

                    // Samples the layers drawn so far at three quarters of the width and half the
                    // height, e.g. pixel (75, 10) on a 100 by 20 state. Any alpha below 255
                    // selects filled glyph paths; a fully opaque pixel selects DrawString.
                    Color pixel = image.GetPixel((int)(this.Width * 0.75), image.Height / 2);
                    if (pixel.A < 255)
                    {
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                        // The shadow is black at alpha 180 and is drawn only when transparency is
                        // set.
                        if (this.GetTransparency())
                        {
                            using (System.Drawing.Drawing2D.GraphicsPath pthGrph = new System.Drawing.Drawing2D.GraphicsPath())
                            {
                                // AddString takes the em size in drawing units, pixels here, so
                                // points are scaled by DpiX / 72: a 9-point font at 96 DPI becomes
                                // 12 pixels.
                                pthGrph.AddString(this.Text, this.GetFont().FontFamily, (int)this.GetFont().Style, this.GetFont().SizeInPoints * (g.DpiX / 72), textrect, strFormat);
                                using (SolidBrush bg = new SolidBrush(System.Drawing.Color.FromArgb(180, 0, 0, 0)))
                                    g.FillPath(bg, pthGrph);
                            }
                        }
                        textrect.Offset(-1, -1);
                        using (System.Drawing.Drawing2D.GraphicsPath pthGrph = new System.Drawing.Drawing2D.GraphicsPath())
                        {
                            pthGrph.AddString(this.Text, this.GetFont().FontFamily, (int)this.GetFont().Style, this.GetFont().SizeInPoints * (g.DpiX / 72), textrect, strFormat);
                            // The main text is filled with GetBGColor, so that value is the text
                            // colour, not a background fill.
                            using (SolidBrush bg = new SolidBrush(this.GetBGColor()))
                                g.FillPath(bg, pthGrph);
                        }
                    }
                    else
                    {
                        // Same shadow-then-text sequence as the path branch, but drawn with
                        // DrawString and the font directly.
                        if (this.GetTransparency())
                            using (SolidBrush bg = new SolidBrush(System.Drawing.Color.FromArgb(180, 0, 0, 0)))
                                g.DrawString(
                                    this.Text,
                                    this.GetFont(),
                                    bg,
                                    new RectangleF(textrect.Location, textrect.Size),
                                    strFormat);
                        textrect.Offset(-1, -1);
                        using (SolidBrush bg = new SolidBrush(this.GetBGColor()))
                            g.DrawString(
                                this.Text,
                                this.GetFont(),
                                bg,
                                new RectangleF(textrect.Location, textrect.Size),
                                strFormat);
                    }

                    strFormat.Dispose();
                    g.ResetClip();
                }

                g.Save();
                // Disposing the Graphics leaves the bitmap intact, and the bitmap is returned to
                // GetImage for caching.
                g.Dispose();
                return image;
            }
        }

        /// <summary>
        /// Loads the stored text as XML and applies each direct child of the root by exact,
        /// case-sensitive name. Unknown names are skipped, and a repeated name overwrites the
        /// earlier value because each setter replaces the field. Tile elements are passed whole as
        /// OuterXml to the tile constructors, with this state as parent.
        /// </summary>
        private void ProcessDocument()
        {
            lock (syncObj)
            {
                //Create the xdoc
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, external resources named in the document, such as DTDs or
                // entities, are not fetched while loading.
                xdoc.XmlResolver = null;

                try
                {
                    //Load the file
                    xdoc.LoadXml(this.GetTextContents());

                    //Navigate to the root element
                    XmlNode xRoot = xdoc.DocumentElement;
                    //Check for child items
                    if (xRoot.HasChildNodes)
                    {
                        //Look through the childnodes
                        foreach (XmlNode xStateNode in xRoot.ChildNodes)
                        {
                            // Each branch parses one setting. BackColor and Padding go through
                            // ThemeHelper, and Transparency goes through the bool TypeConverter,
                            // which throws on text that isn't a boolean.
                            if (xStateNode.Name == "font")
                            {
                                //Serialize a new Font
                                System.Xml.Serialization.XmlSerializer xSer = new System.Xml.Serialization.XmlSerializer(typeof(SerializableFont));
                                using (System.IO.StringReader xReader = new System.IO.StringReader(xStateNode.OuterXml))
                                {
                                    // The font element's outer XML is deserialized as a
                                    // SerializableFont and its Font is stored. A shape that
                                    // doesn't match that type throws and aborts the whole parse.
                                    SerializableFont newFont = (SerializableFont)xSer.Deserialize(xReader);
                                    this.SetFont(newFont.Font);
                                }
                            }
                            else if (xStateNode.Name == "BackColor")
                                SetBGColor(ThemeHelper.ColorFromString(xStateNode.InnerText));
                            else if (xStateNode.Name == "Transparency")
                                SetTransparency((bool)TypeDescriptor.GetConverter(typeof(bool)).ConvertFromString(xStateNode.InnerText));
                            else if (xStateNode.Name == "Padding")
                                SetTextPadding(ThemeHelper.PaddingFromString(xStateNode.InnerText));
                            else if (xStateNode.Name == "BackTile")
                                SetBackTile(new BoxTile(xStateNode.OuterXml, this));
                            else if (xStateNode.Name == "ProgressTile")
                                SetProgressTile(new ProgressBarBoxTile(xStateNode.OuterXml, this));
                            else if (xStateNode.Name == "FrontTile")
                                SetFrontTile(new BoxTile(xStateNode.OuterXml, this));
                            else if (xStateNode.Name == "HoverTile")
                                SetHoverTile(new BoxTile(xStateNode.OuterXml, this));
                            else if (xStateNode.Name == "PressedTile")
                                SetPressedTile(new BoxTile(xStateNode.OuterXml, this));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, from empty or malformed XML to a bad value, is logged and
                    // rethrown unchanged. Settings applied before the failure stay set, and the
                    // constructor that called this fails.
                    DebugLog.LogException(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Clears the cache before raising the event, so a listener that calls GetImage gets a
        /// redraw rather than the stale bitmap.
        /// </summary>
        private void OnParentRefreshImageRequired(object sender, EventArgs e)
        {
            Refresh();
            if (RefreshImageRequired != null)
                RefreshImageRequired(this, EventArgs.Empty);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the parent and disposes every tile currently set, so tiles handed to
        /// the setters are treated as owned by this state. The font and the cached bitmap are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            if (this.parentObject != null)
                this.parentObject.RefreshImageRequired -= new EventHandler(this.OnParentRefreshImageRequired);
            if (this.GetBackTile() != null)
                this.GetBackTile().Dispose();
            if (this.GetProgressTile() != null)
                this.GetProgressTile().Dispose();
            if (this.GetFrontTile() != null)
                this.GetFrontTile().Dispose();
            if (this.GetHoverTile() != null)
                this.GetHoverTile().Dispose();
            if (this.GetPressedTile() != null)
                this.GetPressedTile().Dispose();
        }

        #endregion
    }

    #endregion //State
}
