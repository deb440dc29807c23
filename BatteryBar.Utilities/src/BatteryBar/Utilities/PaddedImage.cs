/*
 * Produces a bitmap sized to its parent control. The base class builds the image, and when padding
 * is set and that image is larger than the parent, a region starting at the padding's top-left
 * corner is cut out, no larger than the parent minus the padding. With no parent, no padding, or
 * an image that already fits, the base result is returned unchanged.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace BatteryBar.Utilities {
    internal sealed class PaddedImage : BaseImageControl {
        private Padding padding;
        private Boolean autoCrop;
        public Padding GetPadding() {
            return padding;
        }
        public void SetPadding(Padding value) {
            padding = value;
        }
        public Boolean GetAutoCrop() {
            return autoCrop;
        }
        public void SetAutoCrop(Boolean value) {
            autoCrop = value;
        }
        public override System.Drawing.Bitmap CreatePaddedImage() {
            if (Parent == null) {
                return base.CreatePaddedImage();
            }
            System.Drawing.Size size = Parent.Size;
            // Cropping applies only when some padding is set and the parent has a nonzero width or
            // height; otherwise the base result passes through.
            if (((GetPadding().Vertical != 0) ||  ((GetPadding().Horizontal != 0)) ) && ((size.Width > 0) || (size.Height > 0))) {
                System.Drawing.Bitmap bm = base.CreatePaddedImage();
                if (bm != null) {
                    System.Drawing.Size imageSize = bm.Size;
                    if ((imageSize.Height <= size.Height) && (imageSize.Width <= size.Width)) {
                        return bm;
                    }
                    // Checked arithmetic throws OverflowException instead of wrapping. Example: a
                    // 100x50 parent with padding 10 on every side and a 120x40 image gives
                    // maxWidth 80 and maxHeight 30, so the clone is taken at (10,10) with size
                    // 80x30.
                    Int32 maxWidth = checked((size.Width - GetPadding().Horizontal));
                    Int32 maxHeight = checked((size.Height - GetPadding().Vertical));
                    // If the padding is as large as the parent, the image's own size is used
                    // instead. The crop is kept inside the image from the padding offset on.
                    if (maxWidth <= 0) {
                        maxWidth = bm.Width;
                    }
                    if (maxHeight <= 0) {
                        maxHeight = bm.Height;
                    }
                    return bm.Clone(new System.Drawing.Rectangle(GetPadding().Left, GetPadding().Top, Math.Min(maxWidth, bm.Width - GetPadding().Left), Math.Min(maxHeight, bm.Height - GetPadding().Top)), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                }
                return null;
            }
            return base.CreatePaddedImage();
        }
        /// <summary>
        /// Boolean properties are parsed with Boolean.Parse, which accepts only true or false text
        /// and throws on anything else; other property types go to the base class.
        /// </summary>
        protected override void SetPropertyValue(PropertyInfo p, String v) {
            if (p.PropertyType == typeof(Boolean)) {
                p.SetValue(this, Boolean.Parse(v), null);
            } else {
                base.SetPropertyValue(p, v);
            }
        }
    }
}
