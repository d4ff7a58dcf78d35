/*
 * Paints the time-axis header of a TimelineControl: a grey band with a title, long tick lines
 * labelled with times, short ticks between them, and boxed hint labels for the pivot or a selected
 * range. Setting FullRange measures the widest label and derives NumCount, the number of intervals
 * that fit in the row. OnResize repeats that count for a new width. GridHeight splits the header
 * into bands that Draw and the hint layout share. Draw changes the colours of the parent's Brush
 * and Pen0, and reuses its own StringFormat and label rectangles on every call.
 */
using System;
using System.Drawing;

namespace LANLETRA.GDTControls.Timeline
{
    public class TimelineGrid
    {
        RectangleF textRect;
        RectangleF numTextRect;
        RectangleF endSelectionPivotTextRect;
        RectangleF selectedRangeTextRect;
        Point p0, p1;
        StringFormat sf;

        /// <summary>
        /// Vertical bands in pixels, all set together by the GridHeight setter; the short-line
        /// length lies inside the long-line band and is not counted in the height.
        /// </summary>
        int gridTopSpace;
        int gridBottomSpace;
        int gridShortLineSpace;
        int gridLongLineSpace;
        int gridNumTextSpace;

        /// <summary>
        /// fullRange is in raw time units. maxTextWidth stays 0 until FullRange is set.
        /// paintEndTime starts false and becomes true only once a computed count is at least 1;
        /// while it is false the end label is hidden.
        /// </summary>
        ulong fullRange;
        private float maxTextWidth;
        private bool paintEndTime;

        public TimelineGrid(TimelineControl parent)
        {
            // Raw values are divided by this before printing, so with "F3" a value of 2,500,000
            // shows as "2.500".
            TimeUnitDivisor = (float)(1000.0 * 1000.0);
            TimelineNumberMarkerFormatString = "F3";
            ShowPivotValue = true;
            Pen = new Pen(Color.Black);

            ParentControl = parent;
            GridHeight = parent.TimelineSectionTopSpace;  // the marker section is initialized to the same size as the title section

            NumCount = 10;
            ShortlineNum = 5;
            Text = "Milliseconds";
            DurationHintLabel = "{0} ms";
            // The title box starts a third of the way down the top section and spans the title
            // column minus its left margin; OnResize rebuilds it with the same formula.
            textRect = new RectangleF(ParentControl.TitleSectionLeftSpace, ParentControl.TimelineSectionTopSpace / 3,
                ParentControl.TitleWidth - ParentControl.TitleSectionLeftSpace, ParentControl.TimelineSectionTopSpace);

            p0 = new Point();
            p1 = new Point();

            StringFormatFlags flags = new StringFormatFlags();
            flags = StringFormatFlags.MeasureTrailingSpaces;
            // One StringFormat serves every label, and its Alignment is changed before each
            // DrawString, so each draw must set the alignment it needs.
            sf = new StringFormat(flags);
            sf.Alignment = StringAlignment.Center;

            numTextRect = new RectangleF();
            endSelectionPivotTextRect = new RectangleF();
        }
        //Label
        public string Text { get; set; }
        public string DurationHintLabel { get; set; }

        public int NumCount { get; private set; }

        /// <summary>
        /// Divides the row width by the widest label, rounding through Convert.ToInt32, so a
        /// 600-pixel row with 45-pixel labels gives 13.33 and NumCount 13. Before FullRange is set,
        /// NumCount keeps its current value, 10 from the constructor.
        /// </summary>
        private void CalcAndSetNumCount()
        {
            if (maxTextWidth > 0)
            {
                int numNumbers = Convert.ToInt32(ParentControl.RowWidth / maxTextWidth);

                paintEndTime = numNumbers > 0;

                // A row narrower than half a label rounds to 0. NumCount becomes 1, so Draw still
                // has a start line and an end line, while paintEndTime false suppresses the end
                // label.
                if (numNumbers == 0)
                {
                    numNumbers = 1;
                }

                NumCount = numNumbers;
            }
        }

        public ulong FullRange
        {
            get { return fullRange; }
            set
            {
                fullRange = value;

                // The full-range label is taken as the widest one; for example, 12,345,678 prints
                // as "12.346". The 1.5 factor leaves space between neighbouring labels.
                double numberFloat = (float)value / TimeUnitDivisor;
                string textToCalcWidth = numberFloat.ToString(TimelineNumberMarkerFormatString);
                maxTextWidth = ParentControl.MeasureString(textToCalcWidth).Width * 1.5f;

                CalcAndSetNumCount();
            }
        }

        public int ShortlineNum { get; set; }

        public Pen Pen { get; private set; }

        /// <summary>
        /// Each band is cast down to whole pixels, and the text band takes the remainder so the
        /// getter returns the value that was set. For 33: top and bottom are 3, short is 5, long is
        /// 16, text is 33-3-3-16 = 11, and 3+3+16+11 = 33.
        /// </summary>
        public int GridHeight
        {
            get
            {
                return gridTopSpace + gridBottomSpace + gridLongLineSpace + gridNumTextSpace;
            }
            set
            {
                int gridHeight = value;
                gridTopSpace = gridBottomSpace = (int)(gridHeight * 0.1f);
                gridShortLineSpace = (int)(gridHeight * 0.16f);
                gridLongLineSpace = (int)(gridHeight * 0.5f);
                gridNumTextSpace = gridHeight - gridBottomSpace - gridTopSpace - gridLongLineSpace;
            }
        }
        public bool ShowPivotValue { get; set; }

        public float TimeUnitDivisor { get; set; }

        public string TimelineNumberMarkerFormatString { get; set; }

        private TimelineControl ParentControl { get; set; }

        public void OnResize()
        {
            textRect = new RectangleF(ParentControl.TitleSectionLeftSpace, ParentControl.TimelineSectionTopSpace / 3,
                ParentControl.TitleWidth - ParentControl.TitleSectionLeftSpace, ParentControl.TimelineSectionTopSpace);

            CalcAndSetNumCount();
        }

        /// <summary>
        /// Paints the background and title, then NumCount+1 long lines with labels and short ticks,
        /// then the pivot hints, then the top bar; each later step paints over the earlier ones.
        /// </summary>
        public void Draw(Graphics g)
        {
            //first Fill Timeline section with grey
            ParentControl.Brush.Color = Color.FromArgb(210, 210, 210);
            g.FillRectangle(ParentControl.Brush, 0, 0, ParentControl.Width, ParentControl.TimelineSectionTopSpace);

            //draw Timeline Title
            ParentControl.Brush.Color = Color.Black;
            sf.Alignment = StringAlignment.Center;
            g.DrawString(Text, ParentControl.TextFont, ParentControl.Brush, textRect, sf);

            /* draw Timeline on top of the grid */
            if (NumCount == 0)
            {
                return;
            }

            // numberInterval uses integer division: a visible range of 1,000,000 over 3 intervals
            // gives 333,333, and the labels step by that amount.
            float intervalWidth = ParentControl.RowWidth / (float)NumCount;
            ulong visibleRange = ParentControl.VisibleRange;
            // Labels count from the timeline's own StartTime, so the first line reads 0 when the
            // view begins at the start; this needs VisibleRangeStartTime not below StartTime.
            ulong startTime = ParentControl.VisibleRangeStartTime - ParentControl.StartTime;
            ulong numberInterval = visibleRange / (ulong)NumCount;
            int titleOffset = 0;

            int intervalWidthInt = Convert.ToInt32(intervalWidth / ShortlineNum);

            for (int i = 0; i <= NumCount; i++)
            {
                int posx0 = Convert.ToInt32(i * intervalWidth);
                p0.X = ParentControl.TitleWidth + posx0;
                p0.Y = gridTopSpace;
                p1.X = p0.X;
                p1.Y = gridTopSpace + gridLongLineSpace;

                if (i == 0)
                {
                    /* if the very beginning of the timeline is the very beginning of the row, lengthen the line to include the text area*/
                    if (startTime == 0)
                    {
                        p1.Y += gridNumTextSpace;
                    }
                }
                else if (i == NumCount)
                {
                    /*if the very end of the timeline is the very end of the row, lengthen the line to include the text area*/
                    if (startTime + visibleRange == FullRange)
                    {
                        p1.Y += gridNumTextSpace;
                    }
                    p0.X = ParentControl.TitleWidth + ParentControl.RowWidth;
                    p1.X = p0.X;

                    titleOffset = p0.X;
                }

                ParentControl.Pen0.Color = Color.Black;
                g.DrawLine(ParentControl.Pen0, p0, p1);

                ulong numberToPrint = startTime + numberInterval * (ulong)i;
                double numberToPrintFloat = (float)numberToPrint / TimeUnitDivisor;
                string numberString = numberToPrintFloat.ToString(TimelineNumberMarkerFormatString);

                if (numberToPrintFloat < 0)
                {
                    numberString = "-" + numberString;
                }

                ParentControl.Brush.Color = Color.Black;
                float textWidth = g.MeasureString(numberString, ParentControl.Font).Width;

                //get the string rect
                if (i == 0)
                {
                    numTextRect.X = p0.X;
                    sf.Alignment = StringAlignment.Near;
                }
                else if (i == NumCount)
                {
                    numTextRect.X = p0.X - textWidth;
                    sf.Alignment = StringAlignment.Far;

                    // When no label fits, the end label is skipped. titleOffset is already set at
                    // this point, so the top bar is still drawn.
                    if (!paintEndTime)
                    {
                        continue;
                    }
                }
                else
                {
                    numTextRect.X = p0.X - textWidth / 2;
                    sf.Alignment = StringAlignment.Center;
                }

                numTextRect.Y = gridLongLineSpace + gridTopSpace;
                numTextRect.Width = textWidth;
                numTextRect.Height = gridNumTextSpace;
                g.DrawString(numberString, ParentControl.TextFont, ParentControl.Brush, numTextRect, sf);

                //draw shortline
                if (titleOffset == 0)
                {
                    p1.Y = gridTopSpace + gridShortLineSpace;

                    for (int j = 0; j < ShortlineNum; j++)
                    {
                        p0.X = ParentControl.TitleWidth + posx0 + j * intervalWidthInt;
                        p1.X = p0.X;
                        g.DrawLine(ParentControl.Pen0, p0, p1);
                    }
                }

            }

            DrawPivotHints(startTime, visibleRange, g);

            //draw horizontal bar
            if (titleOffset > 0)
            {
                p0.X = ParentControl.TitleWidth;
                p0.Y = gridTopSpace;
                p1.X = titleOffset;
                p1.Y = gridTopSpace;
                g.DrawLine(Pen, p0, p1);
            }
        }

        /// <summary>
        /// Centres a box at fraction pivotPos of the row and clamps it inside the row. With
        /// TitleWidth 100, RowWidth 500 and width 40, pivotPos 0.5 gives X 330, and 0.01 gives 85,
        /// which is clamped to 100. The box ends at the bottom of the long lines.
        /// </summary>
        private void CalculateHintRect(float textWidth, double pivotPos, ref RectangleF textRect)
        {
            textRect.X = ParentControl.TitleWidth + Convert.ToInt32(ParentControl.RowWidth * pivotPos) - textWidth / 2;

            if (textRect.X < ParentControl.TitleWidth)
            {
                textRect.X = ParentControl.TitleWidth;
            }
            else if (textRect.X + textWidth > ParentControl.TitleWidth + ParentControl.RowWidth)
            {
                textRect.X = ParentControl.TitleWidth + ParentControl.RowWidth - textWidth;
            }

            textRect.Y = gridTopSpace + gridLongLineSpace - gridNumTextSpace;
            textRect.Height = gridNumTextSpace;
            textRect.Width = textWidth;
        }

        /// <summary>
        /// Positions are fractions of the visible row. With no selection (EndSelectionPivot == -1),
        /// one box shows the Pivot time. With a selection, the start, end and duration are shown as
        /// three boxes, or merged into one box if any two of them overlap.
        /// </summary>
        private void DrawPivotHints(ulong startTime, ulong range, Graphics g)
        {
            if (ShowPivotValue)
            {
                /* draw the number on the pivot position */
                double pivotPos;
                if (ParentControl.EndSelectionPivot != -1)
                {
                    pivotPos = ParentControl.StartSelectionPivot;
                }
                else
                {
                    pivotPos = ParentControl.Pivot;
                }

                // pivotTime is in raw units. A fraction below 0 or above 1 lies outside the view,
                // so an arrow is added on that side, while the box stays clamped at the row edge.
                double pivotTime = startTime + pivotPos * range;
                string pivotPosFormat = "{0}";
                if (pivotTime < startTime)
                {
                    pivotPosFormat = string.Format("{0} {1}", (char)9668/*'◄'*/, pivotPosFormat);
                }
                else if (pivotTime > startTime + ParentControl.VisibleRange)
                {
                    pivotPosFormat = string.Format("{0} {1}", pivotPosFormat, (char)9658/*'►'*/);
                }

                pivotTime /= TimeUnitDivisor;

                string pivotPosText = string.Format(pivotPosFormat, pivotTime.ToString(TimelineNumberMarkerFormatString));

                float textWidth = g.MeasureString(pivotPosText, ParentControl.TextFont).Width;
                CalculateHintRect(textWidth, pivotPos, ref numTextRect);

                endSelectionPivotTextRect = RectangleF.Empty;
                if (ParentControl.EndSelectionPivot != -1)
                {
                    double endTime = (startTime + ParentControl.EndSelectionPivot * range) / TimeUnitDivisor;
                    string endPivotText = endTime.ToString(TimelineNumberMarkerFormatString);

                    textWidth = g.MeasureString(endPivotText, ParentControl.TextFont).Width;
                    CalculateHintRect(textWidth, ParentControl.EndSelectionPivot, ref endSelectionPivotTextRect);

                    double durationTime;
                    double midPos;
                    // The duration is unsigned, and its box is centred between the two pivots
                    // whichever lies left: 0.2 and 0.6 in either order give midPos 0.4.
                    if (endTime > pivotTime)
                    {
                        durationTime = endTime - pivotTime;
                        midPos = ParentControl.EndSelectionPivot - ParentControl.StartSelectionPivot;
                        midPos = ParentControl.StartSelectionPivot + midPos / 2;
                    }
                    else
                    {
                        durationTime = pivotTime - endTime;
                        midPos = ParentControl.StartSelectionPivot - ParentControl.EndSelectionPivot;
                        midPos = ParentControl.EndSelectionPivot + midPos / 2;
                    }

                    string durationTimeStr = string.Format(DurationHintLabel, durationTime.ToString(TimelineNumberMarkerFormatString));
                    textWidth = g.MeasureString(durationTimeStr, ParentControl.TextFont).Width;
                    CalculateHintRect(textWidth, midPos, ref selectedRangeTextRect);

                    // On any overlap, the three boxes are replaced by one text in time order, such
                    // as "1.000 - 2.500 (1.500 ms)". That text is re-measured and centred on the
                    // start pivot, and the end and duration boxes are not drawn.
                    if (endSelectionPivotTextRect != Rectangle.Empty &&
                        (RectangleF.Intersect(numTextRect, endSelectionPivotTextRect) != Rectangle.Empty ||
                         RectangleF.Intersect(numTextRect, selectedRangeTextRect) != Rectangle.Empty ||
                         RectangleF.Intersect(selectedRangeTextRect, endSelectionPivotTextRect) != Rectangle.Empty))
                    {
                        if (endTime > pivotTime)
                        {
                            pivotPosText = pivotPosText + " - " + endPivotText + " (" + durationTimeStr + ")";
                        }
                        else
                        {
                            pivotPosText = endPivotText + " - " + pivotPosText + " (" + durationTimeStr + ")";
                        }

                        textWidth = g.MeasureString(pivotPosText, ParentControl.TextFont).Width;
                        CalculateHintRect(textWidth, pivotPos, ref numTextRect);
                    }
                    else
                    {
                        sf.Alignment = StringAlignment.Center;

                        ParentControl.Brush.Color = Color.FromArgb(192, SystemColors.Info);
                        g.FillRectangle(ParentControl.Brush, endSelectionPivotTextRect);
                        g.FillRectangle(ParentControl.Brush, selectedRangeTextRect);
                        ParentControl.Brush.Color = Color.Black;
                        g.DrawString(endPivotText, ParentControl.TextFont, ParentControl.Brush, endSelectionPivotTextRect, sf);
                        g.DrawString(durationTimeStr, ParentControl.TextFont, ParentControl.Brush, selectedRangeTextRect, sf);
                    }
                }

                sf.Alignment = StringAlignment.Center;
                ParentControl.Brush.Color = Color.FromArgb(192, SystemColors.Info);
                g.FillRectangle(ParentControl.Brush, numTextRect);
                ParentControl.Brush.Color = Color.Black;
                g.DrawString(pivotPosText, ParentControl.TextFont, ParentControl.Brush, numTextRect, sf);
            }
        }
    }
}
