using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Shows one image, zoomed to fit or at a chosen zoom and offset, with each colour channel and
    /// gamma correction switchable. The mouse wheel zooms and a left drag pans. The *Enabled
    /// properties say whether a PictureUIControl may switch the matching setting; the *Displayed
    /// properties and GammaCorrect are the settings themselves. ArrayIndex and MipMapLevel name
    /// the slice and mip of a texture the owner renders into Image.
    /// </summary>
    public class Picture : UserControl
    {
        private const float MinZoom = 0.0625f;
        private const float MaxZoom = 64.0f;
        private const int PictureInPictureSize = 100;

        private Image image;
        private bool imageEnabled = true;
        private bool redDisplayed = true;
        private bool greenDisplayed = true;
        private bool blueDisplayed = true;
        private bool alphaDisplayed = true;
        private bool gammaCorrect = false;
        private bool zoomToFit = true;
        private float zoom = 1.0f;
        private PointF offset = PointF.Empty;
        private bool pictureInPicture = true;
        private Point dragStart;
        private PointF dragStartOffset;

        public event EventHandler ZoomToFitChangedEvent;
        public event EventHandler PictureInPictureChangedEvent;
        public event EventHandler OffsetChangedEvent;
        public event EventHandler ZoomChangedEvent;

        public Picture()
        {
            DoubleBuffered = true;
            BackColor = SystemColors.ControlDark;
            RedEnabled = true;
            GreenEnabled = true;
            BlueEnabled = true;
            AlphaEnabled = true;
            GammaCorrectEnabled = true;
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        /// <summary>
        /// While false the image is not drawn.
        /// </summary>
        public bool ImageEnabled
        {
            get { return imageEnabled; }
            set { imageEnabled = value; Invalidate(); }
        }

        public bool RedEnabled { get; set; }
        public bool GreenEnabled { get; set; }
        public bool BlueEnabled { get; set; }
        public bool AlphaEnabled { get; set; }
        public bool GammaCorrectEnabled { get; set; }

        public bool RedDisplayed
        {
            get { return redDisplayed; }
            set { redDisplayed = value; Invalidate(); }
        }

        public bool GreenDisplayed
        {
            get { return greenDisplayed; }
            set { greenDisplayed = value; Invalidate(); }
        }

        public bool BlueDisplayed
        {
            get { return blueDisplayed; }
            set { blueDisplayed = value; Invalidate(); }
        }

        /// <summary>
        /// When false the image is drawn opaque, whatever its alpha.
        /// </summary>
        public bool AlphaDisplayed
        {
            get { return alphaDisplayed; }
            set { alphaDisplayed = value; Invalidate(); }
        }

        /// <summary>
        /// Draws the image with a display gamma of 2.2.
        /// </summary>
        public bool GammaCorrect
        {
            get { return gammaCorrect; }
            set { gammaCorrect = value; Invalidate(); }
        }

        public int ArrayIndex { get; set; }

        public int MipMapLevel { get; set; }

        /// <summary>
        /// Scales the image to the control and centres it; Zoom and Offset are then not used.
        /// </summary>
        public bool ZoomToFit
        {
            get { return zoomToFit; }
            set
            {
                if (zoomToFit != value)
                {
                    zoomToFit = value;
                    Invalidate();
                    Raise(ZoomToFitChangedEvent);
                }
            }
        }

        public float Zoom
        {
            get { return zoom; }
            set
            {
                float newZoom = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (zoom != newZoom)
                {
                    zoom = newZoom;
                    Invalidate();
                    Raise(ZoomChangedEvent);
                }
            }
        }

        /// <summary>
        /// The position of the image's top left corner in the control, in control pixels.
        /// </summary>
        public PointF Offset
        {
            get { return offset; }
            set
            {
                if (offset != value)
                {
                    offset = value;
                    Invalidate();
                    Raise(OffsetChangedEvent);
                }
            }
        }

        /// <summary>
        /// Draws a small view of the whole image, with the visible part outlined, while the image
        /// does not fit in the control.
        /// </summary>
        public bool PictureInPicture
        {
            get { return pictureInPicture; }
            set
            {
                if (pictureInPicture != value)
                {
                    pictureInPicture = value;
                    Invalidate();
                    Raise(PictureInPictureChangedEvent);
                }
            }
        }

        /// <summary>
        /// Converts a point in the control to the image pixel under it. False when there is no
        /// image or the point is outside it.
        /// </summary>
        public bool GetPixelXY(int mouseX, int mouseY, out int pixelX, out int pixelY)
        {
            pixelX = -1;
            pixelY = -1;
            if (image == null)
            {
                return false;
            }
            RectangleF bounds = GetImageBounds();
            pixelX = (int)Math.Floor((mouseX - bounds.X) * image.Width / bounds.Width);
            pixelY = (int)Math.Floor((mouseY - bounds.Y) * image.Height / bounds.Height);
            return pixelX >= 0 && pixelY >= 0 && pixelX < image.Width && pixelY < image.Height;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image == null || !imageEnabled)
            {
                return;
            }

            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            RectangleF bounds = GetImageBounds();
            using (ImageAttributes attributes = GetImageAttributes())
            {
                e.Graphics.DrawImage(image, Rectangle.Round(bounds), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);

                if (pictureInPicture && (bounds.Width > Width || bounds.Height > Height))
                {
                    float scale = (float)PictureInPictureSize / Math.Max(image.Width, image.Height);
                    Rectangle overview = new Rectangle(Width - (int)(image.Width * scale) - 4, Height - (int)(image.Height * scale) - 4,
                                                       (int)(image.Width * scale), (int)(image.Height * scale));
                    e.Graphics.DrawImage(image, overview, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                    RectangleF visible = new RectangleF(overview.X - bounds.X * overview.Width / bounds.Width,
                                                        overview.Y - bounds.Y * overview.Height / bounds.Height,
                                                        Width * overview.Width / bounds.Width,
                                                        Height * overview.Height / bounds.Height);
                    visible.Intersect(overview);
                    e.Graphics.DrawRectangle(Pens.Red, Rectangle.Round(visible));
                    e.Graphics.DrawRectangle(Pens.Black, overview);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Zooms by a quarter per wheel step, keeping the pixel under the mouse in place.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (image == null)
            {
                return;
            }
            RectangleF bounds = GetImageBounds();
            float oldZoom = bounds.Width / image.Width;
            float newZoom = Math.Max(MinZoom, Math.Min(MaxZoom, e.Delta > 0 ? oldZoom * 1.25f : oldZoom / 1.25f));
            ZoomToFit = false;
            Zoom = newZoom;
            Offset = new PointF(e.X - (e.X - bounds.X) * newZoom / oldZoom, e.Y - (e.Y - bounds.Y) * newZoom / oldZoom);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            dragStart = e.Location;
            dragStartOffset = GetImageBounds().Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && image != null && e.Location != dragStart)
            {
                if (zoomToFit)
                {
                    Zoom = GetImageBounds().Width / image.Width;
                    ZoomToFit = false;
                }
                Offset = new PointF(dragStartOffset.X + e.X - dragStart.X, dragStartOffset.Y + e.Y - dragStart.Y);
            }
        }

        private RectangleF GetImageBounds()
        {
            if (!zoomToFit)
            {
                return new RectangleF(offset.X, offset.Y, image.Width * zoom, image.Height * zoom);
            }
            float scale = Math.Min((float)Width / image.Width, (float)Height / image.Height);
            if (scale <= 0)
            {
                scale = 1.0f;
            }
            return new RectangleF((Width - image.Width * scale) / 2, (Height - image.Height * scale) / 2, image.Width * scale, image.Height * scale);
        }

        private ImageAttributes GetImageAttributes()
        {
            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix00 = redDisplayed ? 1 : 0;
            matrix.Matrix11 = greenDisplayed ? 1 : 0;
            matrix.Matrix22 = blueDisplayed ? 1 : 0;
            if (!alphaDisplayed)
            {
                matrix.Matrix33 = 0;
                matrix.Matrix43 = 1;
            }
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(matrix);
            if (gammaCorrect)
            {
                attributes.SetGamma(1.0f / 2.2f);
            }
            return attributes;
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
