using System;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

namespace BatteryBar.Utilities.Controls.Themes
{
    public class BoxTile : IThemeParent, IDisposable
    {
		public event EventHandler RefreshImageRequired;
		private object imageLock = new object();
		private Bitmap internalImage = null;

		public BoxTile(IThemeParent parent)
		{
			Parent = parent;
			CornerTopLeft = new Tile();
			CornerTopRight = new Tile();
			CornerBottomRight = new Tile();
			CornerBottomLeft = new Tile();
			LeftBorder = new Tile();
			RightBorder = new Tile();
			TopBorder = new Tile();
			BottomBorder = new Tile();
			Center = new Tile();
		}

		public BoxTile(string xml, IThemeParent parent) : this(parent)
		{
			ReadXml(xml);
		}

	    public Bitmap Image
	    {
			get
			{
				using(TimedLock.Lock(imageLock))
				{
					if (internalImage == null)
					{
						internalImage = GetImage();
					}

					return internalImage;
				}
			}
		}

		private Tile cornerTopLeft;
		public Tile CornerTopLeft { get { return cornerTopLeft; }
			set
			{
				if (cornerTopLeft != null) cornerTopLeft.Dispose();
				cornerTopLeft = value;
			}
		}
		private Tile cornerTopRight;
		public Tile CornerTopRight { get { return cornerTopRight; }
			set
			{
				if (cornerTopRight != null) cornerTopRight.Dispose();
				cornerTopRight = value;
			}
		}
		private Tile cornerBottomLeft;
		public Tile CornerBottomLeft { get { return cornerBottomLeft; }
			set
			{
				if (cornerBottomLeft != null) cornerBottomLeft.Dispose();
				cornerBottomLeft = value;
			}
		}
		private Tile cornerBottomRight;
		public Tile CornerBottomRight { get { return cornerBottomRight; }
			set
			{
				if (cornerBottomRight != null) cornerBottomRight.Dispose();
				cornerBottomRight = value;
			}
		}
		private Tile leftBorder;
		public Tile LeftBorder { get { return leftBorder; }
			set
			{
				if (leftBorder != null) leftBorder.Dispose();
				leftBorder = value;
			}
		}
		private Tile rightBorder;
		public Tile RightBorder { get { return rightBorder; }
			set
			{
				if (rightBorder != null) rightBorder.Dispose();
				rightBorder = value;
			}
		}
		private Tile topBorder;
		public Tile TopBorder { get { return topBorder; }
			set
			{
				if (topBorder != null) topBorder.Dispose();
				topBorder = value;
			}
		}
		private Tile bottomBorder;
		public Tile BottomBorder { get { return bottomBorder; }
			set
			{
				if (bottomBorder != null) bottomBorder.Dispose();
				bottomBorder = value;
			}
		}
		private Tile center;
		public Tile Center { get { return center; }
			set
			{
				if (center != null) center.Dispose();
				center = value;
			}
		}

		private Size size = Size.Empty;
		public Size Size
		{
			get
			{
				if (Parent == null)
				{
					return size;
				}
				else
				{
					if (size == Size.Empty)
					{
						return Parent.Size;
					}
					return size;
				}
			}
			set
			{
				if(!size.Equals(value))
				{
					size = value;
					internalImage = null;
				}
			}
		}

	    public Padding BorderSize
	    {
			get
			{
				int borderLeft = 0, borderTop = 0, borderRight = 0, borderBottom = 0;

			    if(!LeftBorder.IsEmpty)
			    {
				    borderLeft = LeftBorder.Width;
			    }

				if(!TopBorder.IsEmpty)
				{
					borderTop = TopBorder.Height;
				}

				if(!RightBorder.IsEmpty)
				{
					borderRight = RightBorder.Width;
				}

				if(!BottomBorder.IsEmpty)
				{
					borderBottom = BottomBorder.Height;
				}

			    return new Padding(borderLeft, borderTop, borderRight, borderBottom);
			}
	    }

		private Padding margin;
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Margin
		{
			get { return margin; }
			set { margin = value; }
		}
		private Padding padding;
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Padding
		{
			get { return padding; }
			set { padding = value; }
		}

		public virtual Bitmap GetImage()
		{
			Bitmap bitmap = null;
			Graphics graphics = null;

			using (TimedLock.Lock(imageLock))
			{
				Size targetSize = Size;
				if(targetSize.Width < 1 || targetSize.Height < 1)
				{
					return null;
				}

				try
				{    
					Size size = Size;
					bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);

					graphics = Graphics.FromImage(bitmap);
					try
					{
						graphics.CompositingMode = CompositingMode.SourceOver;
						graphics.CompositingQuality = CompositingQuality.HighQuality;
						graphics.InterpolationMode = InterpolationMode.Bilinear;
						graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
						graphics.SmoothingMode = SmoothingMode.Default;

						Padding margins = Margin;
						Rectangle boxBounds = new Rectangle(margins.Left, margins.Top, Size.Width - margins.Horizontal, Size.Height - margins.Vertical);

						ImageAttributes imageAttributes = new ImageAttributes();
						imageAttributes.SetWrapMode(WrapMode.TileFlipXY);

						Rectangle destRect = new Rectangle(boxBounds.X + LeftBorder.Width, boxBounds.Y + TopBorder.Height, boxBounds.Width - LeftBorder.Width - RightBorder.Width, boxBounds.Height - TopBorder.Height - BottomBorder.Height);
						if (destRect.Width > 0 && destRect.Height > 0 && !Center.IsEmpty)
						{
							graphics.DrawImage(Center.Image, destRect, 0, 0, Center.Width, Center.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						destRect = new Rectangle(boxBounds.X + CornerTopLeft.Width, boxBounds.Y, boxBounds.Width - CornerTopLeft.Width - CornerTopRight.Width, TopBorder.Height);
						if (destRect.Width > 0 && destRect.Height > 0 && !TopBorder.IsEmpty)
						{
							graphics.DrawImage(TopBorder.Image, destRect, 0, 0, TopBorder.Width, TopBorder.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						destRect = new Rectangle(boxBounds.X, boxBounds.Y + CornerTopLeft.Height, LeftBorder.Width, boxBounds.Height - CornerTopLeft.Height - CornerBottomLeft.Height);
						if (destRect.Width > 0 && destRect.Height > 0 && !LeftBorder.IsEmpty)
						{
							graphics.DrawImage(LeftBorder.Image, destRect, 0, 0, LeftBorder.Width, LeftBorder.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						destRect = new Rectangle(boxBounds.X + CornerBottomLeft.Width, boxBounds.Bottom - BottomBorder.Height, boxBounds.Width - CornerBottomLeft.Width - CornerBottomRight.Width, BottomBorder.Height);
						if (destRect.Width > 0 && destRect.Height > 0 && !BottomBorder.IsEmpty)
						{
							graphics.DrawImage(BottomBorder.Image, destRect, 0, 0, BottomBorder.Width, BottomBorder.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						destRect = new Rectangle(boxBounds.Right - RightBorder.Width, boxBounds.Y + CornerTopRight.Height, RightBorder.Width, boxBounds.Height - CornerTopRight.Height - CornerBottomRight.Height);
						if (destRect.Width > 0 && destRect.Height > 0 && !RightBorder.IsEmpty)
						{
							graphics.DrawImage(RightBorder.Image, destRect, 0, 0, RightBorder.Width, RightBorder.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						if (!CornerTopLeft.IsEmpty)
						{
							graphics.DrawImage(CornerTopLeft.Image, new Rectangle(boxBounds.X, boxBounds.Y, CornerTopLeft.Width, CornerTopLeft.Height), 0, 0, CornerTopLeft.Width, CornerTopLeft.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						if (!CornerTopRight.IsEmpty)
						{
							graphics.DrawImage(CornerTopRight.Image, new Rectangle(boxBounds.Right - CornerTopRight.Width, boxBounds.Y, CornerTopRight.Width, CornerTopRight.Height), 0, 0, CornerTopRight.Width, CornerTopRight.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						if (!CornerBottomLeft.IsEmpty)
						{
							graphics.DrawImage(CornerBottomLeft.Image, new Rectangle(boxBounds.X, boxBounds.Bottom - CornerBottomLeft.Height, CornerBottomLeft.Width, CornerBottomLeft.Height), 0, 0, CornerBottomLeft.Width, CornerBottomLeft.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						if (!CornerBottomRight.IsEmpty)
						{
							graphics.DrawImage(CornerBottomRight.Image, new Rectangle(boxBounds.Right - CornerBottomRight.Width, boxBounds.Bottom - CornerBottomRight.Height, CornerBottomRight.Width, CornerBottomRight.Height), 0, 0, CornerBottomRight.Width, CornerBottomRight.Height, GraphicsUnit.Pixel, imageAttributes);
						}

						imageAttributes.Dispose();
					}
					catch (Exception ex)
					{
						DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
						throw;
					}
					finally
					{
						if (graphics != null) graphics.Dispose();
					}

					return bitmap;
				}
				catch (Exception ex)
				{
					DebugLog.LogException(DebugLog.LogLevel.Critical, ex);

					return null;
				}
			}
		}

		protected void ReadXml(string xml)
		{
			using (TimedLock.Lock(imageLock))
			{
				Type type = this.GetType();
				try
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(xml);

					foreach (XmlNode node in doc.DocumentElement.ChildNodes)
					{
						PropertyInfo property = type.GetProperty(node.Name, BindingFlags.Public | BindingFlags.Instance);

						if (property != null)
						{
							string value = node.FirstChild.Value;

							ReadXmlProperty(property, value);
						}
					}
				}
				catch(Exception ex)
				{
					DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
					throw new Exception(Res.GetString("Exception_ReadingFromXml"), ex);
				}
			}
		}

		protected virtual void ReadXmlProperty(PropertyInfo prop, string value)
		{			
			if (prop.PropertyType == typeof(Tile))
			{
				prop.SetValue(this, new Tile(ThemePath, value), null);
				return;
			}

			if (prop.PropertyType == typeof(Padding))
			{
				prop.SetValue(this, ThemeHelper.PaddingFromString(value), null);
				return;
			}
		}

		public string ThemePath
		{
			get { return Parent == null ? null : Parent.ThemePath; }
		}

		private IThemeParent parent;
		public IThemeParent Parent
		{
			get { return parent; }
			set
			{
				if(parent != null) parent.RefreshImageRequired -= parent_RefreshImageRequired;
				parent = value;
				if(parent != null) parent.RefreshImageRequired += parent_RefreshImageRequired;
			}
		}

		void parent_RefreshImageRequired(object sender, EventArgs e)
		{
			internalImage = null;
			if (RefreshImageRequired != null) RefreshImageRequired(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			CornerBottomLeft = null;
			CornerBottomRight = null;
			CornerTopLeft = null; 
			CornerTopRight = null;
			TopBorder = null;
			LeftBorder = null; 
			RightBorder = null;
			BottomBorder = null;
			Center = null;
		}
    }

	public class ProgressBarBoxTile : BoxTile
	{
		public ProgressBarBoxTile(IThemeParent parent) : base(parent)
		{
		}

		public ProgressBarBoxTile(string xml, IThemeParent parent) : this(parent)
		{
			ReadXml(xml);
		}

		private Padding clipping;
		[DefaultValue(typeof(Padding), "0,0,0,0")]
		public Padding Clipping
		{
			get { return clipping; }
			set { clipping = value; }
		}

		private bool borderIsOutside;
		public bool BorderIsOutside
		{
			get { return borderIsOutside; }
			set { borderIsOutside = value; }
		}

		public override Bitmap GetImage()
		{
			if (Parent == null) return base.GetImage();

			Size parentSize = Parent.Size;
			if (Clipping.Vertical == 0 && Clipping.Horizontal == 0 ||
				(parentSize.Width <= 0 && parentSize.Height <= 0))
			{
				return base.GetImage();
			}

			Bitmap bitmap = base.GetImage();
			if (bitmap != null)
			{
				if(bitmap.Size.Height <= parentSize.Height && bitmap.Size.Width <= parentSize.Width)
				{
					return bitmap;
				}

				int newWidth = parentSize.Width - Clipping.Horizontal;
				int newHeight = parentSize.Height - Clipping.Vertical;

				if (newWidth <= 0) newWidth = bitmap.Width;
				if (newHeight <= 0) newHeight = bitmap.Height;

				return bitmap.Clone(new Rectangle(Clipping.Left, Clipping.Top, newWidth, newHeight), PixelFormat.Format32bppArgb);
			}

			return null;
		}

		protected override void ReadXmlProperty(PropertyInfo prop, string value)
		{
			if (prop.PropertyType == typeof(bool))
			{
				prop.SetValue(this, bool.Parse(value), null);
				return;
			}
			base.ReadXmlProperty(prop, value);
		}
	}
}
