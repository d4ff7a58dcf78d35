// Stand-in for the outside PolaroidControl library, which no registry serves: a thumbnail card with
// an image, a caption, optional detail lines at its right, a tooltip and a selected state, that
// reports clicks on its frame. Written from ResourceViewer's calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PolaroidControl
{
    public class Polaroid : UserControl
    {
        private const int Pad = 4;
        private readonly List<string> details = new List<string>();
        private DetailsDisplayMode detailsDisplay = DetailsDisplayMode.None;
        private string title = string.Empty;
        private Bitmap image;
        private ToolTip toolTip;
        private bool selected;

        public Polaroid()
        {
            this.BackColor = SystemColors.Window;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public enum DetailsDisplayMode
        {
            None = 0,
            Partial_Right = 1
        }

        /// <summary>
        /// Raised when the card is clicked; the clicked card becomes the selected one among its
        /// siblings.
        /// </summary>
        public event MouseEventHandler FrameMouseClick;
        public event MouseEventHandler FrameMouseDoubleClick;

        /// <summary>
        /// Whether the detail lines are shown at the right of the image.
        /// </summary>
        public DetailsDisplayMode DetailsDisplay
        {
            get
            {
                return this.detailsDisplay;
            }
            set
            {
                this.detailsDisplay = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The server path of the resource shown.
        /// </summary>
        public string Url { get; set; }

        public string GpuIndex { get; set; }

        /// <summary>
        /// The request for the resource's image at a size: a PNG under the resource's path, in the
        /// "thumnail" folder that ServerCommand.CheckCreateDir knows (it makes no cache folder for it).
        /// </summary>
        public string GetThumbnailCommand(Size size)
        {
            return this.Url + "/thumnail/" + size.Width + "x" + size.Height + ".png";
        }

        public void SetImage(Bitmap image)
        {
            this.image = image;
            this.Invalidate();
        }

        /// <summary>
        /// Sets the caption and the detail lines (empty ones are left out).
        /// </summary>
        public void SetText(string title, string type, string dimension, string offset, string usage, string format, string misc)
        {
            this.title = title ?? string.Empty;
            this.details.Clear();
            foreach (string line in new[] { type, dimension, offset, usage, format, misc })
            {
                if (!string.IsNullOrEmpty(line))
                {
                    this.details.Add(line);
                }
            }
            this.Invalidate();
        }

        public void SetTooltip(string tooltip)
        {
            if (this.toolTip == null)
            {
                this.toolTip = new ToolTip();
            }
            this.toolTip.SetToolTip(this, tooltip);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (this.Parent != null)
            {
                foreach (Control sibling in this.Parent.Controls)
                {
                    Polaroid other = sibling as Polaroid;
                    if (other != null && other != this && other.selected)
                    {
                        other.selected = false;
                        other.Invalidate();
                    }
                }
            }
            this.selected = true;
            this.Invalidate();
            MouseEventHandler handler = this.FrameMouseClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            MouseEventHandler handler = this.FrameMouseDoubleClick;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.Invalidate();
        }

        /// <summary>
        /// A white card: the image in a square at its top left, the caption under it, and the detail
        /// lines at the right when shown. The selected card has a highlighted frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle card = new Rectangle(1, 1, this.ClientSize.Width - 3, this.ClientSize.Height - 3);
            if (card.Width <= 2 * Pad || card.Height <= 2 * Pad)
            {
                return;
            }
            g.FillRectangle(Brushes.White, card);
            using (Pen frame = new Pen(this.selected ? SystemColors.Highlight : Color.Silver, this.selected ? 2 : 1))
            {
                g.DrawRectangle(frame, card);
            }

            int captionHeight = this.Font.Height + Pad;
            bool showDetails = this.detailsDisplay == DetailsDisplayMode.Partial_Right;
            int side = Math.Min(card.Height - captionHeight - 2 * Pad, showDetails ? (card.Width - 3 * Pad) / 2 : card.Width - 2 * Pad);
            side = Math.Max(side, 0);
            Rectangle imageBox = new Rectangle(card.X + Pad, card.Y + Pad, side, side);
            g.FillRectangle(Brushes.Gainsboro, imageBox);
            if (this.image != null && side > 0)
            {
                float scale = Math.Min((float)side / this.image.Width, (float)side / this.image.Height);
                int width = Math.Max(1, (int)(this.image.Width * scale));
                int height = Math.Max(1, (int)(this.image.Height * scale));
                Rectangle target = new Rectangle(imageBox.X + (side - width) / 2, imageBox.Y + (side - height) / 2, width, height);
                if (this.Enabled)
                {
                    g.DrawImage(this.image, target);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, this.image, target.X, target.Y, Color.White);
                }
            }

            Color textColor = this.Enabled ? Color.Black : SystemColors.GrayText;
            Rectangle captionBox = new Rectangle(card.X + Pad, imageBox.Bottom + Pad / 2, card.Width - 2 * Pad, captionHeight);
            TextRenderer.DrawText(g, this.title, this.Font, captionBox, textColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);

            if (showDetails)
            {
                int x = imageBox.Right + Pad;
                Rectangle line = new Rectangle(x, card.Y + Pad, card.Right - Pad - x, this.Font.Height);
                foreach (string detail in this.details)
                {
                    if (line.Bottom > captionBox.Top)
                    {
                        break;
                    }
                    TextRenderer.DrawText(g, detail, this.Font, line, textColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);
                    line.Y += this.Font.Height;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.toolTip != null)
            {
                this.toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
