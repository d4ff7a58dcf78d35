using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace LANLETRA.GDTControls.Timeline
{
    /// <summary>
    /// The timeline: a TimelineGrid ruler at the top, then one row per branch (sub-branches under
    /// their parent), each with its title on the left and its items placed by time on the right.
    /// The wheel zooms around the mouse, a drag over the rows zooms to the dragged range, the
    /// scroll bars pan and scroll the rows, a click selects an item (or a branch by its title) and
    /// a double click reports the item. Times are ulong ticks; pivots are fractions of the row.
    /// </summary>
    public class TimelineControl : Control
    {
        // The narrowest visible range is the full range divided by this, which keeps the widest
        // item's pixel width inside an int.
        private const ulong MaxZoomFactor = 100000;
        private const int ScrollResolution = 10000;
        private const int RowSpacing = 4;
        private const int SubBranchIndent = 10;
        private const int MinTitleWidth = 100;
        private const int RightSpace = 8;

        private List<TimelineBranch> branches;
        private List<TimelineBranch> rows;
        private HScrollBar hScrollBar;
        private VScrollBar vScrollBar;
        private bool vScrollNeeded;
        private ToolTip toolTip;
        private TimelineItem hoverItem;
        private TimelineItem selectedItem;
        private Graphics measureGraphics;
        private StringFormat titleFormat;
        private ulong endTime;
        private bool hasItems;
        private int dragStartX;
        private bool selecting;

        public event OnTimelineItemClicked TimelineItemClickedEvent;
        public event OnTimelineItemClicked TimelineItemDoubleClickedEvent;
        public event OnTimelineBranchClicked TimelineBranchClickedEvent;

        public TimelineControl()
        {
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            this.BackColor = Color.White;

            branches = new List<TimelineBranch>();
            rows = new List<TimelineBranch>();
            measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
            Brush = new SolidBrush(Color.Black);
            Pen0 = new Pen(Color.Black, 1);
            ItemOutlinePen = new Pen(Color.Black, 2);
            TextFormat = new StringFormat(StringFormatFlags.NoWrap);
            TextFormat.Alignment = StringAlignment.Center;
            TextFormat.LineAlignment = StringAlignment.Center;
            TextFormat.Trimming = StringTrimming.EllipsisCharacter;
            titleFormat = new StringFormat(StringFormatFlags.NoWrap);
            titleFormat.LineAlignment = StringAlignment.Center;
            titleFormat.Trimming = StringTrimming.EllipsisCharacter;
            VisualEffects = true;
            EnableDrawOutline = true;
            HasNestedSubbranchItems = true;
            EndSelectionPivot = -1;

            TimelineSectionTopSpace = 40;
            TitleSectionLeftSpace = 5;
            TitleWidth = MinTitleWidth;
            RowHeight = 20;

            hScrollBar = new HScrollBar();
            hScrollBar.Dock = DockStyle.Bottom;
            hScrollBar.Maximum = ScrollResolution;
            hScrollBar.Enabled = false;
            hScrollBar.Scroll += new ScrollEventHandler(HScrollBar_Scroll);
            vScrollBar = new VScrollBar();
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Visible = false;
            vScrollBar.Scroll += new ScrollEventHandler(VScrollBar_Scroll);
            this.Controls.Add(hScrollBar);
            this.Controls.Add(vScrollBar);
            toolTip = new ToolTip();

            // The grid reads the layout values above when it is made.
            TimeGrid = new TimelineGrid(this);
        }

        #region Layout and drawing values
        public TimelineGrid TimeGrid { get; private set; }

        /// <summary>
        /// Height of the ruler band at the top.
        /// </summary>
        public int TimelineSectionTopSpace { get; private set; }
        public int TitleSectionLeftSpace { get; private set; }

        /// <summary>
        /// Width of the title column, wide enough for the longest branch title.
        /// </summary>
        public int TitleWidth { get; private set; }

        public int RowWidth
        {
            get { return Math.Max(1, ClientSize.Width - TitleWidth - RightSpace - (vScrollNeeded ? vScrollBar.Width : 0)); }
        }

        public int RenderWidth
        {
            get { return RowWidth; }
        }

        public int RowHeight { get; private set; }

        /// <summary>
        /// Height of all the rows together and the scroll bar below them, below the ruler.
        /// </summary>
        public int DrawHeight
        {
            get { return CountRows() * (RowHeight + RowSpacing) + RowSpacing + hScrollBar.Height; }
        }

        public SolidBrush Brush { get; private set; }
        public Pen Pen0 { get; private set; }
        public Pen ItemOutlinePen { get; set; }

        public Font TextFont
        {
            get { return Font; }
        }

        public StringFormat TextFormat { get; private set; }

        /// <summary>
        /// Items are drawn with gradients and rounded corners when set, flat otherwise.
        /// </summary>
        public bool VisualEffects { get; set; }
        public bool EnableDrawOutline { get; private set; }

        /// <summary>
        /// True when a trace's items sit in nested sub-branches, one level per tree level, so the
        /// trace view can find an item from its row by walking the branches.
        /// </summary>
        public bool HasNestedSubbranchItems { get; set; }

        public Point MouseLocation { get; private set; }
        #endregion

        #region Time range
        /// <summary>
        /// The earliest item start; the ruler counts from here.
        /// </summary>
        public ulong StartTime { get; private set; }
        public ulong VisibleRangeStartTime { get; private set; }
        public ulong VisibleRange { get; private set; }

        public double InvRange
        {
            get { return 1.0 / Math.Max(1UL, VisibleRange); }
        }

        /// <summary>
        /// Mouse position over the rows, as a fraction of the row width.
        /// </summary>
        public double Pivot { get; private set; }

        /// <summary>
        /// The ends of the range being dragged, as fractions of the row width; EndSelectionPivot is
        /// -1 when no range is being dragged.
        /// </summary>
        public double StartSelectionPivot { get; private set; }
        public double EndSelectionPivot { get; private set; }

        /// <summary>
        /// Pixels from the start of the row to the time; negative before the visible range.
        /// </summary>
        public int ToGUIPositionX(ulong time)
        {
            return (int)(((double)time - VisibleRangeStartTime) * InvRange * RenderWidth);
        }

        /// <summary>
        /// Widens the full range to take in an item, and shows the full range.
        /// </summary>
        internal void ExtendRange(ulong start, ulong end)
        {
            if (!hasItems || start < StartTime)
            {
                StartTime = start;
            }
            if (!hasItems || end > endTime)
            {
                endTime = end;
            }
            hasItems = true;

            if (VisibleRangeStartTime != StartTime || VisibleRange != endTime - StartTime)
            {
                VisibleRangeStartTime = StartTime;
                VisibleRange = endTime - StartTime;
                TimeGrid.FullRange = VisibleRange;
                UpdateHScrollBar();
                Invalidate();
            }
        }

        /// <summary>
        /// Shows the given time range, kept inside the full range and no narrower than the zoom
        /// limit.
        /// </summary>
        private void ZoomToRange(ulong start, ulong end)
        {
            ulong fullRange = endTime - StartTime;
            ulong range = Math.Max(end > start ? end - start : 0, Math.Max(1UL, fullRange / MaxZoomFactor));
            range = Math.Min(range, fullRange);
            start = Math.Max(start, StartTime);
            if (start + range > endTime)
            {
                start = endTime - range;
            }

            VisibleRangeStartTime = start;
            VisibleRange = range;
            UpdateHScrollBar();
            Invalidate();
        }

        private double TimeAtX(int x)
        {
            return VisibleRangeStartTime + (double)(x - TitleWidth) / RowWidth * VisibleRange;
        }

        private double PivotAtX(int x)
        {
            return Math.Min(1.0, Math.Max(0.0, (double)(x - TitleWidth) / RowWidth));
        }
        #endregion

        #region Branches and items
        public void AddBranch(TimelineBranch branch)
        {
            branches.Add(branch);
            LayoutRows();
            Invalidate();
        }

        /// <summary>
        /// The first branch with this text, among the top branches or, with searchSubBranches,
        /// among all of them; null if there is none.
        /// </summary>
        public TimelineBranch GetBranchByName(string name, bool searchSubBranches)
        {
            foreach (TimelineBranch branch in branches)
            {
                TimelineBranch found = FindBranch(branch, name, searchSubBranches);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every branch and item and forgets the time range.
        /// </summary>
        public void Reset()
        {
            branches.Clear();
            rows.Clear();
            hasItems = false;
            StartTime = endTime = VisibleRangeStartTime = VisibleRange = 0;
            TimeGrid.FullRange = 0;
            selectedItem = null;
            hoverItem = null;
            EndSelectionPivot = -1;
            vScrollBar.Value = 0;
            UpdateHScrollBar();
            LayoutRows();
            Invalidate();
        }

        /// <summary>
        /// Zooms to the item, with a tenth of its length free on each side, and selects it.
        /// </summary>
        public void ZoomIn(TimelineItem item)
        {
            ulong margin = (item.EndTime - item.StartTime) / 10;
            ZoomToRange(item.StartTime > margin ? item.StartTime - margin : 0, item.EndTime + margin);
            ShowItem(item);
        }

        /// <summary>
        /// Selects the item and brings it into view: the view keeps its zoom and is centred on the
        /// item unless the item already shows whole, and is zoomed out to the item if the item is
        /// longer than the view. The item's row is scrolled into view.
        /// </summary>
        public void ShowItem(TimelineItem item)
        {
            ulong visibleEnd = VisibleRangeStartTime + VisibleRange;
            if (item.EndTime - item.StartTime > VisibleRange)
            {
                ZoomToRange(item.StartTime, item.EndTime);
            }
            else if (item.StartTime < VisibleRangeStartTime || item.EndTime > visibleEnd)
            {
                ulong middle = item.StartTime + (item.EndTime - item.StartTime) / 2;
                ulong halfRange = VisibleRange / 2;
                ZoomToRange(middle > halfRange ? middle - halfRange : 0, middle + halfRange);
            }

            SelectItem(item);
            ScrollToBranch(item.Parent);
        }

        public SizeF MeasureString(string text)
        {
            return measureGraphics.MeasureString(text, TextFont);
        }

        private static TimelineBranch FindBranch(TimelineBranch branch, string name, bool searchSubBranches)
        {
            if (branch.Text == name)
            {
                return branch;
            }
            if (searchSubBranches)
            {
                foreach (TimelineBranch subBranch in branch.SubBranches)
                {
                    TimelineBranch found = FindBranch(subBranch, name, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private void SelectItem(TimelineItem item)
        {
            if (selectedItem != null)
            {
                selectedItem.DrawOutline = false;
            }
            selectedItem = item;
            if (item != null)
            {
                item.DrawOutline = true;
            }
            Invalidate();
        }

        /// <summary>
        /// The item drawn under the mouse in the last paint, or null (also when the mouse is over
        /// the ruler or the title column).
        /// </summary>
        private TimelineItem GetItemAtMouse()
        {
            if (MouseLocation.X < TitleWidth || MouseLocation.Y < TimelineSectionTopSpace)
            {
                return null;
            }
            foreach (TimelineBranch branch in rows)
            {
                // Later items are drawn over earlier ones, so they are tried first.
                for (int i = branch.TimelineItems.Count - 1; i >= 0; i--)
                {
                    if (branch.TimelineItems[i].IsSelected)
                    {
                        return branch.TimelineItems[i];
                    }
                }
            }
            return null;
        }

        private TimelineBranch GetBranchAtY(int y)
        {
            foreach (TimelineBranch branch in rows)
            {
                if (y >= branch.Y && y < branch.Y + RowHeight + RowSpacing)
                {
                    return branch;
                }
            }
            return null;
        }
        #endregion

        #region Layout
        private int CountRows()
        {
            int count = 0;
            foreach (TimelineBranch branch in branches)
            {
                count += CountRows(branch);
            }
            return count;
        }

        private static int CountRows(TimelineBranch branch)
        {
            int count = 1;
            foreach (TimelineBranch subBranch in branch.SubBranches)
            {
                count += CountRows(subBranch);
            }
            return count;
        }

        private static int Depth(TimelineBranch branch)
        {
            int depth = 0;
            for (TimelineBranch parent = branch.Parent; parent != null; parent = parent.Parent)
            {
                depth++;
            }
            return depth;
        }

        private void AddRows(TimelineBranch branch)
        {
            rows.Add(branch);
            foreach (TimelineBranch subBranch in branch.SubBranches)
            {
                AddRows(subBranch);
            }
        }

        /// <summary>
        /// Lists the rows top to bottom, sizes the title column to the titles, shows the vertical
        /// scroll bar when the rows do not fit, and gives each row its Y.
        /// </summary>
        private void LayoutRows()
        {
            rows.Clear();
            foreach (TimelineBranch branch in branches)
            {
                AddRows(branch);
            }

            int titleWidth = MinTitleWidth;
            foreach (TimelineBranch branch in rows)
            {
                int width = TitleSectionLeftSpace * 2 + Depth(branch) * SubBranchIndent + (int)Math.Ceiling(MeasureString(branch.Text).Width);
                titleWidth = Math.Max(titleWidth, width);
            }
            TitleWidth = Math.Min(titleWidth, Math.Max(MinTitleWidth, ClientSize.Width / 2));

            int rowsHeight = RowsBottom - TimelineSectionTopSpace;
            int drawHeight = rows.Count * (RowHeight + RowSpacing) + RowSpacing;
            vScrollNeeded = drawHeight > rowsHeight && rowsHeight > 0;
            vScrollBar.Visible = vScrollNeeded;
            if (vScrollNeeded)
            {
                vScrollBar.Maximum = drawHeight;
                vScrollBar.LargeChange = rowsHeight;
                vScrollBar.Value = Math.Min(vScrollBar.Value, drawHeight - rowsHeight + 1);
            }
            else
            {
                vScrollBar.Value = 0;
            }

            int y = TimelineSectionTopSpace + RowSpacing - vScrollBar.Value;
            foreach (TimelineBranch branch in rows)
            {
                branch.Y = y;
                y += RowHeight + RowSpacing;
            }
            TimeGrid.OnResize();
        }

        private int RowsBottom
        {
            get { return ClientSize.Height - hScrollBar.Height; }
        }

        private void ScrollToBranch(TimelineBranch branch)
        {
            LayoutRows();
            int scroll = vScrollBar.Value;
            if (branch.Y < TimelineSectionTopSpace)
            {
                scroll -= TimelineSectionTopSpace + RowSpacing - branch.Y;
            }
            else if (branch.Y + RowHeight > RowsBottom)
            {
                scroll += branch.Y + RowHeight + RowSpacing - RowsBottom;
            }
            if (scroll != vScrollBar.Value && vScrollNeeded)
            {
                vScrollBar.Value = Math.Max(0, Math.Min(scroll, vScrollBar.Maximum - vScrollBar.LargeChange + 1));
                LayoutRows();
                Invalidate();
            }
        }

        private void UpdateHScrollBar()
        {
            ulong fullRange = endTime - StartTime;
            hScrollBar.Enabled = VisibleRange < fullRange;
            if (fullRange > 0)
            {
                hScrollBar.LargeChange = Math.Max(1, (int)(ScrollResolution * ((double)VisibleRange / fullRange)));
                hScrollBar.Value = Math.Min(ScrollResolution - hScrollBar.LargeChange + 1, (int)(ScrollResolution * ((double)(VisibleRangeStartTime - StartTime) / fullRange)));
            }
        }

        private void HScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ulong start = StartTime + (ulong)((double)e.NewValue / ScrollResolution * (endTime - StartTime));
            ZoomToRange(start, start + VisibleRange);
        }

        private void VScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            vScrollBar.Value = e.NewValue;
            LayoutRows();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutRows();
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            LayoutRows();

            g.SetClip(new Rectangle(0, TimelineSectionTopSpace, ClientSize.Width, Math.Max(0, RowsBottom - TimelineSectionTopSpace)));
            for (int i = 0; i < rows.Count; i++)
            {
                TimelineBranch branch = rows[i];
                Brush.Color = (i % 2 == 0) ? Color.FromArgb(245, 245, 245) : Color.White;
                g.FillRectangle(Brush, 0, branch.Y - RowSpacing / 2, ClientSize.Width, RowHeight + RowSpacing);

                Brush.Color = Enabled ? Color.Black : SystemColors.GrayText;
                int titleX = TitleSectionLeftSpace + Depth(branch) * SubBranchIndent;
                g.DrawString(branch.Text, TextFont, Brush, new RectangleF(titleX, branch.Y, TitleWidth - titleX, RowHeight), titleFormat);

                branch.Mask.Reset(RowWidth);
                foreach (TimelineItem item in branch.TimelineItems)
                {
                    item.Draw(g);
                }
            }

            Pen0.Color = Color.Gray;
            g.DrawLine(Pen0, TitleWidth - 1, TimelineSectionTopSpace, TitleWidth - 1, RowsBottom);
            if (EndSelectionPivot != -1)
            {
                int x0 = TitleWidth + (int)(Math.Min(StartSelectionPivot, EndSelectionPivot) * RowWidth);
                int x1 = TitleWidth + (int)(Math.Max(StartSelectionPivot, EndSelectionPivot) * RowWidth);
                Brush.Color = Color.FromArgb(64, SystemColors.Highlight);
                g.FillRectangle(Brush, x0, TimelineSectionTopSpace, Math.Max(1, x1 - x0), RowsBottom - TimelineSectionTopSpace);
            }
            g.ResetClip();

            TimeGrid.Draw(g);
        }
        #endregion

        #region Mouse
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            MouseLocation = e.Location;
            dragStartX = e.X;
            selecting = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MouseLocation = e.Location;
            if (e.X >= TitleWidth)
            {
                Pivot = PivotAtX(e.X);
            }

            if (e.Button == MouseButtons.Left && dragStartX >= TitleWidth &&
                (selecting || Math.Abs(e.X - dragStartX) > SystemInformation.DragSize.Width / 2))
            {
                selecting = true;
                StartSelectionPivot = PivotAtX(dragStartX);
                EndSelectionPivot = PivotAtX(e.X);
            }
            else
            {
                UpdateToolTip();
            }
            // Only a drag changes the rows; the pivot shows in the ruler.
            Invalidate(selecting ? ClientRectangle : new Rectangle(0, 0, ClientSize.Width, TimelineSectionTopSpace));
        }

        /// <summary>
        /// Ends a drag by zooming to the dragged range; otherwise it is a click, on an item or on a
        /// branch title.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            MouseLocation = e.Location;
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            if (selecting)
            {
                selecting = false;
                double start = TimeAtX(TitleWidth + (int)(Math.Min(StartSelectionPivot, EndSelectionPivot) * RowWidth));
                double end = TimeAtX(TitleWidth + (int)(Math.Max(StartSelectionPivot, EndSelectionPivot) * RowWidth));
                EndSelectionPivot = -1;
                ZoomToRange((ulong)start, (ulong)end);
            }
            else if (e.X < TitleWidth)
            {
                TimelineBranch branch = GetBranchAtY(e.Y);
                if (branch != null && e.Y >= TimelineSectionTopSpace && TimelineBranchClickedEvent != null)
                {
                    TimelineBranchClickedEvent(this, branch);
                }
            }
            else
            {
                TimelineItem item = GetItemAtMouse();
                if (item != null)
                {
                    SelectItem(item);
                    if (TimelineItemClickedEvent != null)
                    {
                        TimelineItemClickedEvent(this, item);
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            MouseLocation = e.Location;
            TimelineItem item = GetItemAtMouse();
            if (item != null && TimelineItemDoubleClickedEvent != null)
            {
                TimelineItemDoubleClickedEvent(this, item);
            }
        }

        /// <summary>
        /// Each notch of the wheel shows 0.8 (forward) or 1.25 (back) of the range, keeping the
        /// time under the mouse in place.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!hasItems)
            {
                return;
            }

            double factor = Math.Pow(e.Delta > 0 ? 0.8 : 1.25, Math.Max(1, Math.Abs(e.Delta) / 120));
            double pivotTime = TimeAtX(TitleWidth + (int)(PivotAtX(e.X) * RowWidth));
            double start = pivotTime - (pivotTime - VisibleRangeStartTime) * factor;
            double range = VisibleRange * factor;
            ZoomToRange((ulong)Math.Max(0, start), (ulong)Math.Max(0, start + range));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hoverItem = null;
            toolTip.Hide(this);
        }

        /// <summary>
        /// Shows the hovered item's tooltip lines ("Name: value", then any additional text).
        /// </summary>
        private void UpdateToolTip()
        {
            TimelineItem item = GetItemAtMouse();
            if (item == hoverItem)
            {
                return;
            }
            hoverItem = item;

            TimelineItemToolTip tooltip = new TimelineItemToolTip();
            if (item != null)
            {
                item.GetToolTipItems(tooltip);
            }
            if (!tooltip.IsValid)
            {
                toolTip.Hide(this);
                return;
            }

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < tooltip.Count; i++)
            {
                text.AppendLine(tooltip.GetName(i) + ": " + tooltip.GetValue(i));
            }
            text.Append(tooltip.AdditionalText);
            toolTip.Show(text.ToString().TrimEnd(), this, MouseLocation.X + 16, MouseLocation.Y + 16);
        }
        #endregion
    }
}
