/*
 * Each item covers StartTime to EndTime on a branch row, and every Draw call first rebuilds its
 * pixel rectangle with UpdateDrawRectangle and then paints it. UpdateDrawRectangle culls items
 * outside the visible time range or left of the title column. It clips to the row area, checks the
 * branch mask, and builds rounded outline paths. Draw then chooses a one-pixel line, a flat fill,
 * or gradient fills per sub-chunk, based on the item's width and the control's VisualEffects flag.
 * IsSelected and GetDrawRectangle read the rectangle left by the most recent Draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LANLETRA.GDTControls.RoundedRectangles;

namespace LANLETRA.GDTControls.Timeline
{
    public class TimelineItem
    {
        /// <summary>
        /// Reads parent.ParentControl and parent.Mask, so parent must be non-null; ParentMask is
        /// captured once here, so later changes to the branch's Mask are not seen unless ParentMask
        /// is reassigned. Sub-chunk state stays empty until the first UpdateDrawRectangle.
        /// </summary>
        public TimelineItem(TimelineBranch parent, ulong startTime, ulong endTime)
        {
            this.StartTime = startTime;
            this.EndTime = endTime;

            this.Parent = parent;
            this.ParentControl = parent.ParentControl;
            this.BlockColor = Color.Black;
            this.FontColor = Color.White;
            this.Propagatable = true;
            this.ParentMask = this.Parent.Mask;
            this.DrawOutline = false;
            this.OutlineColor = Color.Black;

            PercentHeight = 1.0;
            Tag = null;

            mNumSubChunks = 0;
            mChunkOutlines = null;
            mChunkColors = null;
        }

        /// <summary>
        /// Cache shared by every item, keyed only by the input color; the amount is not part of the
        /// key, so a color's first lightened result is returned for any later amount (all calls
        /// here pass 0.5).
        /// </summary>
        static Dictionary<Color, Color> lightenedColorMap = new Dictionary<Color, Color>();

        public TimelineBranch Parent { get; private set; }
        public TimelineBranch.MaskBuffer ParentMask { set; get; }
        public bool Propagatable { set; get; }
        public TimelineControl ParentControl { get; private set; }

        public Color BlockColor
        {
            get { return blockColor; }
            set
            {
                // A different color clears lightenedColorSet so the lightened color is recomputed
                // on next read; assigning the same color keeps any explicitly set lightened color.
                if (blockColor != value)
                {
                    blockColor = value;
                    lightenedColorSet = false;
                }
            }
        }
        public Color LightenedBlockColor
        {
            set
            {
                lightenedBlockColor = value;
                lightenedColorSet = true;
            }
            get
            {
                // Lazily derived through the setter, which also marks it cached; e.g. BlockColor
                // (200, 40, 0) gives (255, 167, 127), since each channel adds 127.5, is truncated
                // and is capped at 255.
                if (!lightenedColorSet)
                {
                    LightenedBlockColor = Lighten(BlockColor, 0.5);
                }
                return lightenedBlockColor;
            }
        }
        public Color FontColor { set; get; }
        public virtual bool DrawOutline { get { return mDrawOutline; } set { mDrawOutline = value; } }
        public bool IsVisible { get; private set; }
        public Color OutlineColor { set; get; }

        public string Text
        {
            set
            {
                text = value;
                // Measures once per assignment and caches the size for Draw's fit test;
                // singleCharWidth is the average character width, and an empty string gives 0/0 =
                // NaN, so Draw's width test fails and no text is drawn.
                SizeF textSize = ParentControl.MeasureString(text);
                this.textWidth = textSize.Width;
                this.textHeight = textSize.Height;
                this.singleCharWidth = textWidth / (float)text.Length;
            }
            get
            {
                return text;
            }
        }
        public ulong StartTime { get; protected set; }
        public ulong EndTime { get; protected set; }
        public int Index { set; get; }
        public bool IsSelected
        {
            get
            {
                // A width of -1 marks an item culled by the last UpdateDrawRectangle.
                if (rect.Width < 0)
                {
                    return false;
                }

                Rectangle toCheck = rect;
                // Grows the hit area by one pixel per side; a one-pixel item at X=100 is hit for
                // mouse X from 99 to 101.
                toCheck.Inflate(1, 1);
                return toCheck.Contains(this.ParentControl.MouseLocation);
            }
        }
        /// <summary>
        /// Only values strictly between 0 and 1 shrink the block; 0, 1, negatives and values above
        /// 1 all draw at full row height.
        /// </summary>
        public double PercentHeight { get; set; }
        public object Tag { set; get; }

        public virtual int ComputeTraceViewItemIndex()
        {
            // -1 by default: the base item maps to no trace view entry.
            return -1;
        }

        // returns the number of chunks to create
        // "one" means that the single color chunk is supplied in outChunkColors[0], so default brush draw logic can be used
        protected virtual int GetSubChunksInfo(out Color[] outChunkColors, out float[] outPercentages)
        {
            // Default: one chunk with null colors, which makes Draw use the BlockColor gradient
            // over the whole rounded outline.
            outChunkColors = null;
            outPercentages = null;
            return 1;
        }

        public virtual void Draw(Graphics g)
        {
            // Must run before any drawing: it sets rect, the sub-chunk data and mItemOutline for
            // this frame.
            UpdateDrawRectangle();

            if (rect.Width > 0)
            {
                Color startColor = BlockColor;
                Color endColor = LightenedBlockColor;

                if (!ParentControl.Enabled)
                {
                    // FromArgb(32, color) replaces the alpha, so a disabled control shows items
                    // faded but with the same hue.
                    startColor = Color.FromArgb(32, startColor);
                    endColor = Color.FromArgb(32, LightenedBlockColor);
                }

                IsVisible = true;
            
                if (rect.Width == 1)
                {
                    ParentControl.Pen0.Color = startColor;
                    // Height - 1 because DrawLine includes both endpoints, keeping the line inside
                    // the row.
                    g.DrawLine(ParentControl.Pen0, rect.X, rect.Y, rect.X, rect.Y + rect.Height - 1);
                }
                else if (!ParentControl.VisualEffects)
                {
                    ParentControl.Brush.Color = startColor;
                    g.FillRectangle(ParentControl.Brush, rect);

                    if (ParentControl.EnableDrawOutline && this.DrawOutline && rect.Width > 2)
                    {
                        ParentControl.ItemOutlinePen.Color = OutlineColor;
                        // Deflating keeps the one-pixel pen inside the filled area; the restore
                        // matters because rect is read later for text and by IsSelected.
                        rect.Inflate(-1, -1);
                        g.DrawRectangle(ParentControl.ItemOutlinePen, rect);
                        rect.Inflate(1, 1);
                    }
                }
                else
                {
                    LinearGradientBrush itemBrush = new LinearGradientBrush(rect, startColor, endColor, LinearGradientMode.ForwardDiagonal);
                    // Above 4 pixels wide, mItemOutline was rebuilt in UpdateDrawRectangle (it
                    // builds at width >= 4), so the path matches this frame.
                    if (rect.Width > RoundedRectRadius)
                    {
                        // One chunk fills the item's rounded outline; a derived class can supply
                        // mChunkColors[0] to replace BlockColor as the gradient start.
                        if (mNumSubChunks == 1)
                        {
                            // single-subchunk mode -- if not using default color this is where we step through the subchunks
                            if (mChunkColors != null)
                            {
                                itemBrush.Dispose();
                                Color startTemp = mChunkColors[0];
                                Color endTemp = Lighten(startTemp, 0.5);

                                itemBrush = new LinearGradientBrush(rect, mChunkColors[0], endTemp, LinearGradientMode.ForwardDiagonal);
                            }
                            g.FillPath(itemBrush, mItemOutline);
                        }
                        else
                        {
                            // multiple-subchunk mode
                            for (int idx = 0; idx < mNumSubChunks; idx++)
                            {
                                // Each chunk's gradient spans the whole item rect rather than the
                                // chunk, so shading runs continuously across chunk borders; a
                                // chunk count of zero fills nothing.
                                Color chunkColor = mChunkColors[idx];
                                System.Drawing.Drawing2D.GraphicsPath chunkOutline = mChunkOutlines[idx];

                                if (chunkOutline != null)
                                {
                                    Color startTemp = chunkColor;
                                    Color endTemp = Lighten(startTemp, 0.5);

                                    using (LinearGradientBrush localChunkBrush = new LinearGradientBrush(this.rect, startTemp, endTemp, LinearGradientMode.ForwardDiagonal))
                                    {
                                        // Each per-chunk brush is disposed by the using block;
                                        // itemBrush is disposed separately below.
                                        g.FillPath(localChunkBrush, mChunkOutlines[idx]);
                                    }
                                }
                            }
                        }

                        itemBrush.Dispose();

                        if (ParentControl.EnableDrawOutline && this.DrawOutline && rect.Width > RoundedRectRadius)
                        {
                            ParentControl.ItemOutlinePen.Color = OutlineColor;
                            g.DrawPath(ParentControl.ItemOutlinePen, mItemOutline);
                        }
                    }
                    else
                    {
                        // Items 2 to 4 pixels wide get a square gradient fill, because a rounded
                        // path would not fit at that size.
                        g.FillRectangle(itemBrush, rect);
                        if (ParentControl.EnableDrawOutline && this.DrawOutline)
                        {
                            g.DrawRectangle(ParentControl.ItemOutlinePen, rect);
                        }
                        itemBrush.Dispose();
                    }
                }

                //Draw text
                if (rect.Width > singleCharWidth && rect.Height >= textHeight)
                {
                    // Text is drawn only if the block is wider than one average character and at
                    // least one line tall; DrawString then lays it out inside rect using the
                    // control's TextFormat.
                    ParentControl.Brush.Color = FontColor;
                    g.DrawString(Text, ParentControl.TextFont, ParentControl.Brush, rect, ParentControl.TextFormat);
                }
            }
            else
            {
                // Lets callers skip items culled in this frame.
                IsVisible = false;
            }
        }

        public virtual void GetToolTipItems(TimelineItemToolTip tooltip)
        {
            //Add name
            tooltip.Add("Name", Text);

            //Add start time
            double startTime = (StartTime - ParentControl.StartTime) / 1e6;
            // Offsets from the control's start are divided by 1e6; e.g. 2,500,000 ticks after the
            // start prints "2.500 millisecond".
            string startTimeStr = startTime.ToString("F3");
            tooltip.Add("Start Time", string.Format("{0} millisecond", startTimeStr));

            //Add end time
            double endTime = (EndTime - ParentControl.StartTime) / 1e6;
            string endTimeStr = endTime.ToString("F3");
            tooltip.Add("End Time", string.Format("{0} millisecond", endTimeStr));

            //Add duration
            ulong duration = EndTime - StartTime;
            // The duration is the raw tick difference, formatted in the largest fitting unit.
            tooltip.Add("Duration", GetDurationString(duration));
        }

        public virtual TimelineItem GetTimelineItemToFocus()
        {
            // The base item focuses itself.
            return this;
        }

        public Rectangle GetDrawRectangle()
        {
            // Returns the rectangle from the last Draw, with Width -1 when the item was culled.
            return this.rect;
        }

        protected string GetDurationString(ulong duration)
        {
            // Chooses the largest unit the duration strictly exceeds; 1,500,000 gives "1.500
            // milliseconds", but exactly 1,000,000 is not greater than ms and gives "1000.000
            // microseconds". Values up to 1000 print as whole nanoseconds.
            double s = 1e9;
            double ms = 1e6;
            double us = 1e3;

            string formatStr = string.Empty;
            double tempDuration = (double)duration;
            if (tempDuration > s)
            {
                tempDuration /= s;
                formatStr = tempDuration.ToString("F3") + " seconds";
            }
            else if (tempDuration > ms)
            {
                tempDuration /= ms;
                formatStr = tempDuration.ToString("F3") + " milliseconds";
            }
            else if (tempDuration > us)
            {
                tempDuration /= us;
                formatStr = tempDuration.ToString("F3") + " microseconds";
            }
            else
            {
                formatStr = duration.ToString() + " nanoseconds";
            }

            return formatStr;
        }

        const int RoundedRectRadius = 4;    // controls radius of outline filleting

        /// <summary>
        /// Rebuilt on every UpdateDrawRectangle; Width -1 is the culled marker that Draw,
        /// IsSelected and GetDrawRectangle all test.
        /// </summary>
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle();

        System.Drawing.Drawing2D.GraphicsPath mItemOutline = null;      // used for each item when in single-subchunk or multiple-subchunk mode
        /// <summary>
        /// Last count returned by GetSubChunksInfo; 1 selects the single-outline fill path in Draw.
        /// </summary>
        int mNumSubChunks;
        System.Drawing.Drawing2D.GraphicsPath[] mChunkOutlines = null;  // used in multi-subchunk mode
        /// <summary>
        /// Per-chunk colors from GetSubChunksInfo; in one-chunk mode, null means BlockColor is
        /// used.
        /// </summary>
        Color[] mChunkColors = null;

        string text;
        float textWidth;
        float textHeight;
        float singleCharWidth;

        Color blockColor;
        Color lightenedBlockColor;
        /// <summary>
        /// False until LightenedBlockColor is assigned or first computed, and reset whenever
        /// BlockColor changes.
        /// </summary>
        bool lightenedColorSet;

        protected bool mDrawOutline;

        protected bool VisibilityCheck()
        {
            // Visibility Flag Set
            if (EndTime < ParentControl.VisibleRangeStartTime ||
                StartTime > ParentControl.VisibleRangeStartTime + ParentControl.VisibleRange)
            {
                return false;
            }

            return true;
        }

        protected void UpdateDrawRectangle()
        {
            // Returns before any layout, so an off-range item keeps no fresh sub-chunk or outline
            // data.
            if (!VisibilityCheck())
            {
                rect.Width = -1;
                return;
            }

            // X is the title column's width plus the start time mapped to pixels, so row pixels
            // begin at TitleWidth.
            this.rect.X = ParentControl.TitleWidth + ParentControl.ToGUIPositionX(StartTime);
            this.rect.Y = (int)this.Parent.Y;
            this.rect.Width = GetDrawWidth();
            this.rect.Height = ParentControl.RowHeight;

            int heightDiff;
            if ((PercentHeight > 0) && (PercentHeight < 1))
            {
                // Centres a shorter block in the row; RowHeight 20 at 0.5 gives heightDiff 10,
                // Height 10 and Y moved down 5.
                heightDiff = (int)(this.rect.Height * (1 - PercentHeight));
                this.rect.Height -= heightDiff;
                this.rect.Y += heightDiff / 2;
            }

            // Cull against timeline control bounds with special cases if item's window-space extents exceed beyond bounds of time line control on either side.
            // The window-space extents of an item will always be a subset of the time bounds in the window
            if (rect.X + rect.Width <= ParentControl.TitleWidth)
            {
                // x,w are completely off the left side of the control -- cull it out
                rect.Width = -1;
            }

            // Clipped ends get square corners, so an item cut off by the view edge shows no
            // rounded end there.
            bool shouldRoundStart = true;
            bool shouldRoundEnd = true;

            // This culling does not return, but a width of -1 fails both clip tests below; e.g.
            // TitleWidth 100, X 80 and Width 50 becomes X 100 and Width 30.
            if ((rect.X < ParentControl.TitleWidth) && (rect.X + rect.Width > ParentControl.TitleWidth))
            {
                // We overlap the left edge of the control -- clip the left edge of the size
                rect.Width = (rect.X + rect.Width) - ParentControl.TitleWidth;
                rect.X = ParentControl.TitleWidth;
                // we're x-clipped against left edge
                shouldRoundStart = false;
            }

            // E.g. TitleWidth 100, RowWidth 500, X 550 and Width 100 ends at 650, past 600, so
            // Width becomes 50.
            if (rect.X + rect.Width > ParentControl.TitleWidth + ParentControl.RowWidth)
            {
                // we overlap the right edge of the control -- clip the right edge of the size. this is lazier to handle because
                // we don't have to clip the x since we know it's in bounds (or we culled it out if it wasn't)
                rect.Width = ParentControl.TitleWidth + ParentControl.RowWidth - rect.X;
                // we're x-clipped against right edge
                shouldRoundEnd = false;
            }

            if (Parent.EnableMask)
            {
                // The mask position is X relative to the row, clamped to 0..RowWidth-1 after
                // clipping. If CheckMask reports a hit, the item is culled before any chunk work;
                // otherwise SetMask records it, so items checked later see this one.
                int maskPos = rect.X - ParentControl.TitleWidth;

                maskPos = (maskPos > ParentControl.RowWidth - 1) ? (ParentControl.RowWidth - 1) : maskPos;
                maskPos = (maskPos < 0) ? 0 : maskPos;

                if (ParentMask.CheckMask(maskPos, rect))
                {
                    rect.Width = -1;
                    return;
                }

                ParentMask.SetMask(maskPos, rect);
            }

            float[] chunkPercentages;
            // Queried every update so a derived class can change chunk colors and proportions on
            // each frame.
            mNumSubChunks = GetSubChunksInfo(out mChunkColors, out chunkPercentages);

            // Create outlines for the sub-chunks. If there's only one chunk we use brush-fill mode so no need to generate outlines zero
            if (mNumSubChunks > 1)
            {
                List<System.Drawing.Drawing2D.GraphicsPath> pathList = new List<System.Drawing.Drawing2D.GraphicsPath>();

                float chunkX = this.rect.X;

                // create an outline for each subchunk
                for (int i = 0; i < mNumSubChunks; i++)
                {
                    // Percentages are fractions of the item width, and chunkPercentages needs at
                    // least mNumSubChunks entries. For width 100, [0.3, 0.7] gives chunks of 30
                    // and 70 pixels; widths are truncated while chunkX stays a float, so
                    // truncation does not shift later chunks. A total below 1 leaves the right end
                    // unfilled.
                    float chunkWidth = chunkPercentages[i] * rect.Width;

                    Rectangle chunkPOV = new Rectangle((int)chunkX, this.rect.Y, (int)chunkWidth, this.rect.Height);

                    // Only the outer ends of the first and last chunks are rounded; inner borders
                    // stay square, and these corners ignore edge clipping.
                    bool roundTopLeft = (i == 0);
                    bool roundBottomLeft = (i == 0);
                    bool roundTopRight = (i == mNumSubChunks - 1);
                    bool roundBottomRight = (i == mNumSubChunks - 1);

                    RoundedRectangle.RectangleCorners corners = RoundedRectangle.RectangleCorners.None;

                    if (roundTopLeft)
                    {
                        corners |= RoundedRectangle.RectangleCorners.TopLeft;
                    }

                    if (roundBottomLeft)
                    {
                        corners |= RoundedRectangle.RectangleCorners.BottomLeft;
                    }

                    if (roundTopRight)
                    {
                        corners |= RoundedRectangle.RectangleCorners.TopRight;
                    }

                    if (roundBottomRight)
                    {
                        corners |= RoundedRectangle.RectangleCorners.BottomRight;
                    }

                    System.Drawing.Drawing2D.GraphicsPath chunkGraphicsPath = RoundedRectangle.Create(chunkPOV, RoundedRectRadius, corners);
                    pathList.Add(chunkGraphicsPath);

                    chunkX += chunkWidth;
                }

                mChunkOutlines = pathList.ToArray();
            }

            // Create the item outlines if doing visuals. Only create them (and draw them later) if we're not tiny
            if ((ParentControl.VisualEffects) && (rect.Width >= RoundedRectRadius))
            {
                // Each end is rounded unless it was clipped against a control edge; below 4 pixels
                // wide the previous frame's path is left in place.
                RoundedRectangle.RectangleCorners outlineCorners = RoundedRectangle.RectangleCorners.None;
                if (shouldRoundStart)
                {
                    outlineCorners |= RoundedRectangle.RectangleCorners.TopLeft | RoundedRectangle.RectangleCorners.BottomLeft;
                }
                if (shouldRoundEnd)
                {
                    outlineCorners |= RoundedRectangle.RectangleCorners.TopRight | RoundedRectangle.RectangleCorners.BottomRight;
                }
                mItemOutline = RoundedRectangle.Create(rect, RoundedRectRadius, outlineCorners);
            }
        }

        static Color Lighten(Color inColor, double inAmount)
        {
            // Channels and alpha are kept from the input; e.g. (100, 200, 50) at 0.5 becomes (227,
            // 255, 177), since each adds 127.5, is truncated and is capped at 255.
            if (lightenedColorMap.ContainsKey(inColor))
            {
                return lightenedColorMap[inColor];
            }

            Color newColor = Color.FromArgb(
                        inColor.A,
                        (int)Math.Min(255, inColor.R + 255 * inAmount),
                        (int)Math.Min(255, inColor.G + 255 * inAmount),
                        (int)Math.Min(255, inColor.B + 255 * inAmount));
            lightenedColorMap.Add(inColor, newColor);
            return newColor;
        }

        private static Color Darken(Color inColor, double inAmount)
        {
            // The inverse of Lighten: it subtracts 255 * inAmount per channel, floors at 0, keeps
            // alpha and caches nothing.
            Color newColor = Color.FromArgb(
                        inColor.A,
                        (int)Math.Max(0, inColor.R - 255 * inAmount),
                        (int)Math.Max(0, inColor.G - 255 * inAmount),
                        (int)Math.Max(0, inColor.B - 255 * inAmount));
            return newColor;
        }

        private int GetDrawWidth()
        {
            // Pixels equal ticks times InvRange times RenderWidth; e.g. 1000 ticks with InvRange
            // 1e-6 and RenderWidth 800 gives 0.8.
            double ratio = (this.EndTime - this.StartTime) * this.ParentControl.InvRange * this.ParentControl.RenderWidth;

            int width;

            // Under one pixel rounds up to 1 so that very short items stay visible; larger ratios
            // are truncated.
            if (ratio < (double)1)
            {
                width = 1;
            }
            else
            {
                width = (int)ratio;
            }

            return width;
        }
    }
}
