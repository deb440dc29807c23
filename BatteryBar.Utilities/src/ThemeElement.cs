/*
 * Builds a themed bar image from stacked bitmap layers and centred text, and caches it until the
 * attached theme signals a refresh. The constructor that takes a specification stores the XML and
 * then parses it. Each recognised child element either fills a text setting or builds one of the
 * five layers, with this element as the layer's parent. GetCachedImage renders lazily under the
 * sync lock. When the theme raises RefreshImageRequired, the cache is dropped and the event is
 * raised again to this element's own listeners.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities;

internal sealed class ThemeElement : IDisposable, IThemeParent, IThemeDisplayParent
{
	private BaseImageControl baseLayer;

	private PaddedImage contentLayer;

	private BaseImageControl normalLayer;

	private BaseImageControl hoverLayer;

	private BaseImageControl pressedLayer;

	private Theme theme;

	/// <summary>
	/// Null means the next GetCachedImage call must render again; ClearCachedImage sets it back to
	/// null.
	/// </summary>
	private Bitmap cachedImage;

	/// <summary>
	/// When null, GetTextFont falls back to Setting.Font.
	/// </summary>
	private Font textFont;

	private string settingsXml;

	private Padding textPadding;

	private Color textColor;

	private bool hasShadow;

	/// <summary>
	/// Guards lazy rendering and settings loading.
	/// </summary>
	private object syncRoot = new object();

	public ThemeElement(Theme theme)
	{
		// A null theme throws here, because AttachTheme subscribes to its event without a check.
		this.AttachTheme(theme);
	}

	public ThemeElement(string specification, Theme parent)
		: this(parent)
	{
		// The XML must be stored first, because LoadSettings reads it back through GetSettingsXml.
		this.SetSettingsXml(specification);
		this.LoadSettings();
	}

	public event EventHandler RefreshImageRequired;

	public BaseImageControl GetBaseLayer()
	{
		return this.baseLayer;
	}

	public void SetBaseLayer(BaseImageControl value)
	{
		this.baseLayer = value;
	}

	public PaddedImage GetContentLayer()
	{
		return this.contentLayer;
	}

	public void SetContentLayer(PaddedImage value)
	{
		this.contentLayer = value;
	}

	public BaseImageControl GetNormalLayer()
	{
		return this.normalLayer;
	}

	public void SetNormalLayer(BaseImageControl value)
	{
		this.normalLayer = value;
	}

	public BaseImageControl GetHoverLayer()
	{
		return this.hoverLayer;
	}

	public void SetHoverLayer(BaseImageControl value)
	{
		this.hoverLayer = value;
	}

	public BaseImageControl GetPressedLayer()
	{
		return this.pressedLayer;
	}

	public void SetPressedLayer(BaseImageControl value)
	{
		this.pressedLayer = value;
	}

	public Theme GetTheme()
	{
		return this.theme;
	}

	public void AttachTheme(Theme value)
	{
		// Unsubscribing from the previous theme stops it from clearing this element's cache.
		if (this.theme != null)
		{
			this.theme.RefreshImageRequired -= this.OnThemeRefreshImageRequired;
		}
		this.theme = value;
		this.theme.RefreshImageRequired += this.OnThemeRefreshImageRequired;
	}

	public Bitmap GetCachedImage()
	{
		using (TimedLock.Lock(this.syncRoot))
		{
			if (this.cachedImage == null)
			{
				// A null render from a zero-sized or missing theme is not kept, so each later call
				// tries to render again.
				this.cachedImage = this.RenderImage();
			}
			return this.cachedImage;
		}
	}

	public Font GetTextFont()
	{
		if (this.textFont == null)
		{
			return Setting.Font;
		}
		return this.textFont;
	}

	public void SetTextFont(Font value)
	{
		this.textFont = value;
	}

	public string GetSettingsXml()
	{
		return this.settingsXml;
	}

	public void SetSettingsXml(string value)
	{
		this.settingsXml = value;
	}

	public Padding GetTextPadding()
	{
		return this.textPadding;
	}

	public void SetTextPadding(Padding value)
	{
		this.textPadding = value;
	}

	public Color GetTextColor()
	{
		return this.textColor;
	}

	public void SetTextColor(Color value)
	{
		this.textColor = value;
	}

	public bool GetHasShadow()
	{
		return this.hasShadow;
	}

	public void SetHasShadow(bool value)
	{
		this.hasShadow = value;
	}

	public string ThemePath => (this.GetTheme() == null) ? null : this.GetTheme().ThemePath;

	public string Text => (this.GetTheme() == null) ? null : this.GetTheme().Text;

	/// <summary>
	/// With no theme, the content fill is drawn at 100 percent.
	/// </summary>
	public Percent Percent => (this.GetTheme() == null) ? new Percent(100d) : this.GetTheme().Percent;

	public Size Size => (this.GetTheme() != null) ? this.GetTheme().Size : Size.Empty;

	public int GetWidth()
	{
		return this.Size.Width;
	}

	public int GetHeight()
	{
		return this.Size.Height;
	}

	public DisplayState DisplayState => (this.GetTheme() != null) ? this.GetTheme().DisplayState : DisplayState.None;

	public void ClearCachedImage()
	{
		this.cachedImage = null;
	}

	private Bitmap RenderImage()
	{
		using (TimedLock.Lock(this.syncRoot))
		{
			// A zero or negative size, including the no-theme case where Size is Empty, returns
			// null instead of a bitmap.
			if (this.Size.Width <= 0 || this.Size.Height <= 0)
			{
				return null;
			}
			Bitmap bitmap = new Bitmap(this.GetWidth(), this.GetHeight(), PixelFormat.Format32bppArgb);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.PageUnit = GraphicsUnit.Pixel;
			graphics.CompositingMode = CompositingMode.SourceOver;
			// Draw order is base, then content, then one state overlay, then text; with
			// SourceOver, each later draw covers the earlier ones.
			if (this.GetBaseLayer() != null && this.GetBaseLayer().Image != null)
			{
				graphics.DrawImageUnscaled(this.GetBaseLayer().Image, 0, 0);
			}
			if (this.GetContentLayer() != null)
			{
				double availableWidth = checked(this.GetWidth() - this.GetContentLayer().Margin.Horizontal);
				// Example: width 200 and margin horizontal 10 give 190 available; at 42 percent,
				// 190 × 0.42 = 79.8, which rounds up to 80 pixels of fill.
				int fillWidth = checked((int)Math.Ceiling(availableWidth * (this.Percent.Percentage / 100d)));
				// With auto-crop, the layer width also includes the border, so it is 80 + 10 +
				// border horizontal; otherwise it is 80 + 10. The height always matches the
				// element.
				if (this.GetContentLayer().GetAutoCrop())
				{
					this.GetContentLayer().Size = new Size(checked(fillWidth + this.GetContentLayer().Margin.Horizontal + this.GetContentLayer().BorderSize.Horizontal), this.GetHeight());
				}
				else
				{
					this.GetContentLayer().Size = new Size(checked(fillWidth + this.GetContentLayer().Margin.Horizontal), this.GetHeight());
				}
				Bitmap contentImage = this.GetContentLayer().Image;
				if (contentImage != null)
				{
					graphics.DrawImageUnscaled(contentImage, this.GetContentLayer().GetPadding().Left, this.GetContentLayer().GetPadding().Top);
				}
			}
			// At most one state overlay is drawn, chosen by DisplayState; None selects the normal
			// layer.
			if (this.DisplayState == DisplayState.Hover && this.GetHoverLayer() != null && this.GetHoverLayer().Image != null)
			{
				graphics.DrawImageUnscaled(this.GetHoverLayer().Image, 0, 0);
			}
			if (this.DisplayState == DisplayState.Pressed && this.GetPressedLayer() != null && this.GetPressedLayer().Image != null)
			{
				graphics.DrawImageUnscaled(this.GetPressedLayer().Image, 0, 0);
			}
			if (this.DisplayState == DisplayState.None && this.GetNormalLayer() != null && this.GetNormalLayer().Image != null)
			{
				graphics.DrawImageUnscaled(this.GetNormalLayer().Image, 0, 0);
			}
			if (!string.IsNullOrEmpty(this.Text) && this.GetTextFont() != null)
			{
				StringFormat stringFormat = new StringFormat();
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;
				Rectangle rectangle;
				// Pressed text starts 2 pixels right and down instead of 1. Example: left padding
				// 4 gives x = 6 when pressed and 5 otherwise. The width is the element width minus
				// the horizontal padding.
				if (this.DisplayState == DisplayState.Pressed)
				{
					rectangle = new Rectangle(checked(this.GetTextPadding().Left + 2), checked(this.GetTextPadding().Top + 2), checked(this.GetWidth() - this.GetTextPadding().Horizontal), checked(this.GetHeight() - this.GetTextPadding().Vertical));
				}
				else
				{
					rectangle = new Rectangle(checked(this.GetTextPadding().Left + 1), checked(this.GetTextPadding().Top + 1), checked(this.GetWidth() - this.GetTextPadding().Horizontal), checked(this.GetHeight() - this.GetTextPadding().Vertical));
				}
				// Samples the already-composed bitmap at 75 percent of the width and half the
				// height, for example x = 150 when the width is 200. If that pixel is not fully
				// opaque, the text is filled as a path with high-quality smoothing; otherwise
				// DrawString is used.
				if (bitmap.GetPixel(checked((int)(this.GetWidth() * 0.75)), bitmap.Height / 2).A < 255)
				{
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					if (this.GetHasShadow())
					{
						using (GraphicsPath graphicsPath = new GraphicsPath())
						{
							// AddString takes the em size in pixels, so points are scaled by DPI /
							// 72; for example, 9 pt at 96 DPI gives 12 px.
							graphicsPath.AddString(this.Text, this.GetTextFont().FontFamily, (int)this.GetTextFont().Style, this.GetTextFont().SizeInPoints * (graphics.DpiX / 72f), rectangle, stringFormat);
							// The shadow is 180-alpha black, drawn at the rectangle before its
							// offset.
							using (SolidBrush solidBrush = new SolidBrush(Color.FromArgb(180, 0, 0, 0)))
							{
								graphics.FillPath(solidBrush, graphicsPath);
							}
						}
					}
					// Moving the main text up-left by 1 leaves the shadow one pixel down-right of
					// it; on the pressed path, the text still ends 1 pixel further down-right than
					// usual.
					rectangle.Offset(-1, -1);
					using (GraphicsPath graphicsPath2 = new GraphicsPath())
					{
						graphicsPath2.AddString(this.Text, this.GetTextFont().FontFamily, (int)this.GetTextFont().Style, this.GetTextFont().SizeInPoints * (graphics.DpiX / 72f), rectangle, stringFormat);
						using (SolidBrush solidBrush2 = new SolidBrush(this.GetTextColor()))
						{
							graphics.FillPath(solidBrush2, graphicsPath2);
						}
					}
				}
				else
				{
					if (this.GetHasShadow())
					{
						using (SolidBrush brush = new SolidBrush(Color.FromArgb(180, 0, 0, 0)))
						{
							graphics.DrawString(this.Text, this.GetTextFont(), brush, rectangle, stringFormat);
						}
					}
					// Same one-pixel shadow offset as the path branch.
					rectangle.Offset(-1, -1);
					using (SolidBrush brush2 = new SolidBrush(this.GetTextColor()))
					{
						graphics.DrawString(this.Text, this.GetTextFont(), brush2, rectangle, stringFormat);
					}
				}
				stringFormat.Dispose();
				graphics.ResetClip();
			}
			graphics.Save();
			graphics.Dispose();
			return bitmap;
		}
	}

	/// <summary>
	/// Parses the stored XML and matches each child of the root element by name; unmatched names
	/// are ignored, and a repeated name replaces the earlier value. Any failure, including null XML
	/// or a bad value, is logged as critical and rethrown, so the specification constructor fails.
	/// </summary>
	private void LoadSettings()
	{
		using (TimedLock.Lock(this.syncRoot))
		{
			XmlDocument xmlDocument = new XmlDocument();
			// A null resolver stops the parser from fetching external resources such as DTDs.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.LoadXml(this.GetSettingsXml());
				XmlNode rootNode = xmlDocument.DocumentElement;
				if (rootNode.HasChildNodes)
				{
					foreach (XmlNode childNode in rootNode.ChildNodes)
					{
						string name = childNode.Name;
						if (name == StringTable.aaa(-1649934805))
						{
							// The whole font element, tags included, is deserialized as a
							// SerializableFont.
							XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableFont));
							using (StringReader stringReader = new StringReader(childNode.OuterXml))
							{
								SerializableFont serializableFont = (SerializableFont)xmlSerializer.Deserialize(stringReader);
								this.SetTextFont(serializableFont.Font);
							}
						}
						else if (name == StringTable.aaa(-1649934816))
						{
							this.SetTextColor(ValueParser.ParseColor(childNode.InnerText));
						}
						else if (name == StringTable.aaa(-1649934768))
						{
							// The Boolean converter accepts "true" or "false" without regard to
							// case and throws on anything else.
							this.SetHasShadow((bool)TypeDescriptor.GetConverter(typeof(bool)).ConvertFromString(childNode.InnerText));
						}
						else if (name == StringTable.aaa(-1649934721))
						{
							this.SetTextPadding(ValueParser.ParsePadding(childNode.InnerText));
						}
						else if (name == StringTable.aaa(-1649934735))
						{
							// Each layer receives its own element's outer XML and this element as
							// its parent.
							this.SetBaseLayer(new BaseImageControl(childNode.OuterXml, this));
						}
						else if (name == StringTable.aaa(-1649934752))
						{
							this.SetContentLayer(new PaddedImage(childNode.OuterXml, this));
						}
						else if (name == StringTable.aaa(-1649966706))
						{
							this.SetNormalLayer(new BaseImageControl(childNode.OuterXml, this));
						}
						else if (name == StringTable.aaa(-1649966720))
						{
							this.SetHoverLayer(new BaseImageControl(childNode.OuterXml, this));
						}
						else if (name == StringTable.aaa(-1649966675))
						{
							this.SetPressedLayer(new BaseImageControl(childNode.OuterXml, this));
						}
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.LogException(DebugLog.LogLevel.Critical, ex, null);
				throw;
			}
		}
	}

	/// <summary>
	/// The cache is cleared before listeners are notified, so a listener that calls GetCachedImage
	/// gets a fresh render.
	/// </summary>
	private void OnThemeRefreshImageRequired(object sender, EventArgs e)
	{
		this.ClearCachedImage();
		if (this.RefreshImageRequired != null)
		{
			this.RefreshImageRequired(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Disposes each layer that is set; the cached bitmap and the font are not disposed here.
	/// </summary>
	public void Dispose()
	{
		if (this.GetBaseLayer() != null)
		{
			this.GetBaseLayer().Dispose();
		}
		if (this.GetContentLayer() != null)
		{
			this.GetContentLayer().Dispose();
		}
		if (this.GetNormalLayer() != null)
		{
			this.GetNormalLayer().Dispose();
		}
		if (this.GetHoverLayer() != null)
		{
			this.GetHoverLayer().Dispose();
		}
		if (this.GetPressedLayer() != null)
		{
			this.GetPressedLayer().Dispose();
		}
	}
}
