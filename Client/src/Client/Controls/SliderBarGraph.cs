using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Client.Controls;

namespace Client.Controls
{
    /// <summary>
    /// A Bar Graph Control that acts as a slider.
    /// It contains a colored and scaled bar for each value provided to it.
    /// The bar corresponding to the currently selected value is displayed
    /// in a highlighted color.
    /// The control's value can be changed by dragging the slider's thumb or
    /// by clicking on a particular bar in the graph.
    /// </summary>
    public class SliderBarGraph : UserControl
    {
        #region BarHightlight Struct

        /// <summary>
        /// A 2 px strip under a bar that has more info. It is cached so it can be drawn after all
        /// bars.
        /// </summary>
        private struct BarHightlight
        {
            public RectangleF Rect;
            public SolidBrush Brush;
        }
        #endregion

        #region BarInfo Struct

        /// <summary>
        /// The layout for one tick: its bar rectangle and the x of its center.
        /// </summary>
        private struct BarInfo
        {
            public RectangleF Rect;
            public float TickPos;
        }
        #endregion

        /// <summary>
        /// Used to re-run a method on the UI thread through Invoke.
        /// </summary>
        private delegate void ParameterLessDelegate();

        #region Events

        /// <summary>
        /// Constructor
        /// </summary>
        public SliderBarGraph()
        {
            // default location
            this.Location = new Point(10, 10);

            // OnPaint clears and redraws everything, so double buffering avoids flicker.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Event triggered whenever control's value is changed
        /// </summary>
        public event EventHandler ValueChanged;

        public event EventHandler MouseRightClicked;

        #endregion

        #region Properties

        public int LargeChange
        {
            get
            {
                return largeChange;
            }

            set
            {
                largeChange = value;
            }
        }

        public int Maximum
        {
            get
            {
                return maximumValue;
            }
            set
            {
                maximumValue = value;
            }
        }

        public int Minimum
        {
            get
            {
                return minimumValue;
            }

            set
            {
                minimumValue = value;
            }
        }

        public Color SelectedBarColor
        {
            get
            {
                return selectedBarColor;
            }
            set
            {
                selectedBarColor = value;

                // At runtime, a new color shows on the next repaint, not immediately.
                if(this.DesignMode)
                {
                    ThreadSafeRefresh();
                }
            }
        }

        public Color SelectedRegionColor
        {
            get
            {
                return selectedRegionColor;
            }
            set
            {
                selectedRegionColor = value;

                if(this.DesignMode)
                {
                    ThreadSafeRefresh();
                }
            }
        }

        public Color ZoomColor
        {
            get
            {
                return zoomColor;
            }
            set
            {
                zoomColor = value;
            }
        }

        /// <summary>
        /// Control's value
        /// </summary>
        public int Value
        {
            get
            {
                return currentTickPosition + minimumValue;
            }
            set
            {
                // Value is stored as a zero-based tick offset from Minimum and clamped to
                // 0..numberTicks-1. With no ticks it still ends at 0.
                int newTickPos = value - minimumValue;

                if (newTickPos >= numberTicks)
                {
                    newTickPos = numberTicks - 1;
                }
                if (newTickPos < 0)
                {
                    newTickPos = 0;
                }

                // don't do anything if no change
                if (newTickPos != currentTickPosition)
                {
                    // update new value
                    currentTickPosition = newTickPos;

                    // trigger event if anyone is listening
                    if (ValueChanged != null)
                    {
                        // ValueChanged is raised before the repaint and only on an actual change,
                        // so handlers already see the new Value.
                        ValueChanged(this, EventArgs.Empty);
                    }

                    // refresh display
                    ThreadSafeRefresh();
                }
            }
        }

        public int SelectedRegionStartValue
        {
            get
            {
                return selectedRegionStartPosition + minimumValue;
            }
            set
            {
                int newTickPos = value - minimumValue;

                if (newTickPos >= numberTicks)
                {
                    newTickPos = numberTicks - 1;
                }
                if (newTickPos < 0)
                {
                    newTickPos = 0;
                }

                // don't do anything if no change
                if (newTickPos != selectedRegionStartPosition)
                {
                    selectedRegionStartPosition = newTickPos;
                    ThreadSafeRefresh();
                }
            }
        }

        public int SelectedRegionEndValue
        {
            get
            {
                return selectedRegionEndPosition + minimumValue;
            }
            set
            {
                int newTickPos = value - minimumValue;

                if (newTickPos >= numberTicks)
                {
                    newTickPos = numberTicks - 1;
                }
                if (newTickPos < 0)
                {
                    newTickPos = 0;
                }

                // don't do anything if no change
                if (newTickPos != selectedRegionEndPosition)
                {
                    selectedRegionEndPosition = newTickPos;
                    ThreadSafeRefresh();
                }
            }
        }

        public bool ShowSelectedRegion
        {
            get
            {
                return showSelectedRegion;
            }
            set
            {
                if(showSelectedRegion != value)
                {
                    showSelectedRegion = value;

                    ThreadSafeRefresh();
                }
            }
        }

        public double SelectedBarValue
        {
            get
            {
                // Returns 0.0 when no value exists at the current position.
                if (barGraphValues.Count > currentTickPosition)
                {
                    return barGraphValues[currentTickPosition];
                }

                return 0.0;
            }
        }

        public int NumberOfZoomedBars
        {
            get { return numberOfZoomedBars; }
            set { numberOfZoomedBars = value; }
        }

        public int SelectedBarZoomWidth
        {
            get { return selectedBarZoomWidth; }
            set { selectedBarZoomWidth = value; }
        }

        public List<int> BarGraphMarkers
        {
            get { return barGraphMarkers; }
            set
            {
                barGraphMarkers = value;
                ThreadSafeRefresh();
            }
        }

        public bool DisplaySliderControl
        {
            get { return displaySliderControl; }
            set
            {
                displaySliderControl = value;
                // The graph height depends on whether the track is shown, so the layout is
                // recalculated.
                SetupTrackBar();
                ThreadSafeRefresh();
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Assigns values, and re-calculates the minimum and maximum,
        /// making sure selected value is still valid.
        /// Forces a redraw to happen to reflect the new values
        /// </summary>
        public bool SetBarGraphDataAndRefresh(List<bool> newbarGraphCurrentIsBase, List<bool> newBarGraphValueHasMoreInfo, int newMaximumValue, List<double> newBarGraphValues)
        {
            // The lock serializes callers of this method so the three lists and the maximum are
            // replaced together.
            lock (this)
            {
                System.Diagnostics.Debug.Assert(newbarGraphCurrentIsBase.Count == newBarGraphValueHasMoreInfo.Count);
                System.Diagnostics.Debug.Assert(newBarGraphValueHasMoreInfo.Count == newBarGraphValues.Count);
                barGraphCurrentIsBase = newbarGraphCurrentIsBase;
                barGraphValueHasMoreInfo = newBarGraphValueHasMoreInfo;
                // This maximum is kept only while the value list is empty. Otherwise SetupTrackBar
                // resets it to Minimum + count - 1.
                maximumValue = newMaximumValue;
                barGraphValues = newBarGraphValues;
                SetupTrackBar();
            }

            // The result is true only when all three lists have equal length and that length
            // equals the tick count just derived.
            bool success = barGraphCurrentIsBase.Count == barGraphValueHasMoreInfo.Count &&
                barGraphValueHasMoreInfo.Count == barGraphValues.Count &&
                barGraphValues.Count == numberTicks;

            // refresh display
            ThreadSafeRefresh();

            return success;
        }

        /// <summary>
        /// Overridden to recalculate the layout while resizing
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetupTrackBar();
            ThreadSafeRefresh();
        }

        /// <summary>
        /// Overridden to force a refresh
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ThreadSafeRefresh();
        }

        protected void ReportException(String text)
        {
            // The message goes both to the main window's status bar and to a modal box.
            MainForm.Instance.StatusBarText = text;
            MessageBox.Show(null, text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Overridden to draw slider and its ticks
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            //clear existing data
            e.Graphics.Clear(this.BackColor);

            // Each drawing stage has its own try block, so a failure in one stage is reported by
            // label and the later stages still draw.
            try
            {
                if (numberTicks > 0)
                {
                    // recalculate the widths of each bar
                    // if the width of any of the bars are too small
                    // and if we want to do zooming for that bar
                    // then prepare for the corresponding re-width

                    // and re-calculate the width and locations of bars
                    UpdateBarGraphWidths();
                }
            }
            catch
            {
                ReportException("Section 1");
            }

            try
            {
                // set x position of thumb position based on width of thumb
                thumbRectangle.X = (int)Math.Round((CurrentTickXCoordinate() - thumbRectangle.Width / 2.0f));
            }
            catch
            {
                ReportException("Section 2");
            }

            try
            {
                if(displaySliderControl)
                {
                    // draw track
                    if (TrackBarRenderer.IsSupported == true)
                    {
                        //Draw under Visual Styles.
                        TrackBarRenderer.DrawHorizontalTrack(e.Graphics, trackRectangle);
                        TrackBarRenderer.DrawTopPointingThumb(e.Graphics, thumbRectangle, thumbState);
                    }
                    else
                    {
                        //Draw under Normal mode.
                        int alpha = 0x3F;

                        if (!Enabled)
                        {
                            alpha /= 2;
                        }

                        e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(alpha / 3, Color.Black)), trackRectangle);
                        e.Graphics.DrawLine(new Pen(Color.FromArgb(alpha, Color.Black)),
                            trackRectangle.Left, trackRectangle.Top,
                            trackRectangle.Right, trackRectangle.Top);

                        e.Graphics.DrawLine(new Pen(Color.FromArgb(alpha, Color.Black)),
                            trackRectangle.Left, trackRectangle.Top,
                            trackRectangle.Left, trackRectangle.Bottom);

                        e.Graphics.DrawLine(new Pen(Color.FromArgb(125, Color.White)),
                            trackRectangle.Left, trackRectangle.Bottom,
                            trackRectangle.Right, trackRectangle.Bottom);

                        e.Graphics.DrawLine(new Pen(Color.FromArgb(125, Color.White)),
                            trackRectangle.Right, trackRectangle.Bottom,
                            trackRectangle.Right, trackRectangle.Top);

                        switch (thumbState)
                        {
                            case TrackBarThumbState.Hot:
                                // draw thumb
                                e.Graphics.DrawIcon(Properties.Resources.ThumbHot,
                                    thumbRectangle);
                                break;

                            case TrackBarThumbState.Disabled:
                                // draw thumb
                                e.Graphics.DrawIcon(Properties.Resources.ThumbDisabled,
                                    thumbRectangle);
                                break;

                            default:
                                // draw thumb
                                e.Graphics.DrawIcon(Properties.Resources.Thumb,
                                    thumbRectangle);
                                break;
                        }
                    }
                }
            }
            catch
            {
                ReportException("Section 3");
            }

            SolidBrush normalBrush = new SolidBrush(AdjustColorBasedOnEnabledState(ForeColor));
            SolidBrush currentFrameMarkerBrush = new SolidBrush(Color.Red);
            SolidBrush currentFrameMarkerBrushIsBase = new SolidBrush(Color.FromArgb(139, 17, 16));

            try
            {
                if (DoZoom())
                {
                    e.Graphics.FillRectangle(new SolidBrush(AdjustColorBasedOnEnabledState(zoomColor)),
                            new RectangleF(startZoomRegion, barGraphRectangle.Top, endZoomRegion - startZoomRegion, barGraphRectangle.Height));
                }
            }
            catch
            {
                ReportException("Section 4");
            }

            // draw bar graph
            List<BarHightlight> highlightList = new List<BarHightlight>();
            try
            {
                float currentFrameWidth = 0f;
                float currentFrameBarHeight = 0f;
                float currentXPos = 0f;
                int markerPos = 0;
                for (int i = 0; i < barGraphInfoList.Count; i++)
                {
                    BarInfo binfo = barGraphInfoList[i];

                    float left = binfo.Rect.Left;
                    // Heights are scaled by the global GPUTimeBarScale setting at draw time, so
                    // the stored rectangles stay unscaled.
                    float barHeight = barGraphInfoList[i].Rect.Height * GlobalSettings.Instance.GetIntData("GPUTimeBarScale");
                    float width = barGraphInfoList[i].Rect.Width;
                    // Bars narrower than 1 px are merged until their combined width exceeds 1 px.
                    // The merged bar is then drawn at the first bar's left edge with the tallest
                    // height seen. Narrow bars left over at the end whose total never passes 1 px
                    // are not drawn.
                    if (width < 1)
                    {
                        if (currentFrameWidth == 0)
                        {
                            currentXPos = left;
                        }
                        currentFrameWidth += width;
                        currentFrameBarHeight = Math.Max(currentFrameBarHeight, barHeight);
                        if (currentFrameWidth > 1)
                        {
                            left = currentXPos;
                            width = currentFrameWidth;
                            barHeight = (int)currentFrameBarHeight;

                            currentXPos = 0;
                            currentFrameWidth = 0;
                            currentFrameBarHeight = 0;
                        }
                        else
                        {
                            // A bar absorbed into a merge still gets its 2 px info strip, even
                            // though the bar itself is skipped.
                            if (i < barGraphValueHasMoreInfo.Count && barGraphValueHasMoreInfo[i])
                            {
                                float barHighlightWidth = width < 1 ? 1 : width;
                                BarHightlight highlightUnit = new BarHightlight();
                                highlightUnit.Rect = new RectangleF(left, barGraphRectangle.Bottom + 1, barHighlightWidth, 2);
                                highlightUnit.Brush = barGraphCurrentIsBase[i] ? currentFrameMarkerBrushIsBase : currentFrameMarkerBrush;
                                highlightList.Add(highlightUnit);
                            }
                            continue;
                        }
                    }

                    // Markers are matched in list order against the bar index, with each marker
                    // holding index + 1. The list therefore has to be ascending. A marker on a bar
                    // absorbed into a merge is drawn on the merged bar.
                    if (BarGraphMarkers != null && markerPos < BarGraphMarkers.Count)
                    {
                        while (markerPos < BarGraphMarkers.Count && BarGraphMarkers[markerPos] - 1 <= i)
                        {
                            float xPos = left + width / 2;
                            float yPos = barGraphRectangle.Bottom;
                            e.Graphics.DrawLine(Pens.Red, xPos, yPos - 10, xPos, yPos + 10);
                            markerPos++;
                        }
                    }

                    RectangleF rect = new RectangleF(left, barGraphRectangle.Bottom - barHeight, width, barHeight);

                    e.Graphics.FillRectangle(normalBrush, rect);

                    if ((i < barGraphValueHasMoreInfo.Count) && barGraphValueHasMoreInfo[i])
                    {
                        float barHighlightWidth = width < 1 ? 1 : width;
                        float barHighlightHeight = 2;
                        BarHightlight highlightUnit = new BarHightlight();
                        highlightUnit.Rect = new RectangleF(left, barGraphRectangle.Bottom + 1, barHighlightWidth, barHighlightHeight);
                        highlightUnit.Brush = barGraphCurrentIsBase[i] ? currentFrameMarkerBrushIsBase : currentFrameMarkerBrush;
                        highlightList.Add(highlightUnit);
                    }
                }
            }
            catch
            {
                ReportException("Section 5");
            }

            // highlight the current element
            try
            {
                if (barGraphInfoList.Count > currentTickPosition)
                {
                    if (!displaySliderControl)
                    {
                        // Each channel is moved two thirds of the way toward white. Orange (255,
                        // 165, 0) becomes (255, 225, 170).
                        Color slightlyHighlightedColor = Color.FromArgb(255,
                                selectedBarColor.R + (2 * (255 - selectedBarColor.R) / 3),
                                selectedBarColor.G + (2 * (255 - selectedBarColor.G) / 3),
                                selectedBarColor.B + (2 * (255 - selectedBarColor.B) / 3));
                        RectangleF surroundingRectangle = barGraphInfoList[currentTickPosition].Rect;
                        // Without the slider, a pale column the full height of the graph marks the
                        // selected bar behind its own fill.
                        e.Graphics.FillRectangle(new SolidBrush(slightlyHighlightedColor),
                            surroundingRectangle.X,
                            barGraphRectangle.Top,
                            surroundingRectangle.Width,
                            barGraphRectangle.Height);
                    }

                    SolidBrush highlightBrush = new SolidBrush(AdjustColorBasedOnEnabledState(selectedBarColor));
                    e.Graphics.FillRectangle(highlightBrush,
                        barGraphInfoList[currentTickPosition].Rect);
                }
            }
            catch
            {
                ReportException("Section 6");
            }

            // highlight the selected region
            try
            {
                if (showSelectedRegion)
                {
                    // The region is a 4 px strip just below the graph, spanning from the start
                    // bar's left edge to the end bar's right edge.
                    e.Graphics.FillRectangle(new SolidBrush(AdjustColorBasedOnEnabledState(selectedRegionColor)),
                            new RectangleF(startSelectedRegion, barGraphRectangle.Bottom, endSelectedRegion - startSelectedRegion, 4));
                }
            }
            catch
            {
                ReportException("Section 7");
            }

            // draw the cached highlights on top
            try
            {
                foreach (var highlightUnit in highlightList)
                {
                    e.Graphics.FillRectangle(highlightUnit.Brush, highlightUnit.Rect);
                }
            }
            catch
            {
                ReportException("Section 8");
            }
        }

        /// <summary>
        /// Overridden for thumb dragging and index selection
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // clicking on thumb
            if (thumbRectangle.Contains(e.Location))
            {
                thumbClicked = true;
                thumbState = TrackBarThumbState.Pressed;
            }

            Invalidate();
        }

        /// <summary>
        /// Overridden for thumb dragging and index selection
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                // dragging thumb
                if (e.Location.X > trackRectangle.X &&
                    e.Location.X < (trackRectangle.X + trackRectangle.Width - thumbRectangle.Width))
                {
                    // release thumb
                    thumbClicked = false;
                    thumbState = TrackBarThumbState.Hot;
                    Invalidate();
                }

                // release thumb - don't redraw
                thumbClicked = false;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // While the thumb is held, a left click does not change the selection, and a right
            // click raises MouseRightClicked without selecting.
            if (e.Button == MouseButtons.Right)
            {
                if (thumbClicked == true)
                {
                    MouseRightClicked?.Invoke(this, System.EventArgs.Empty);
                    return;
                }
            }
            else if (thumbClicked == true)
            {
                return;
            }

            // check if clicked on a bar graph
            int newTickPos = -1;
            for (int i = 0; i < barGraphInfoList.Count; i++)
            {
                // The first bar whose span contains the click wins, so a click on a shared edge
                // selects the left bar.
                if (e.Location.X >= barGraphInfoList[i].Rect.Left &&
                    e.Location.X <= barGraphInfoList[i].Rect.Right)
                {
                    newTickPos = i;
                    break;
                }
            }

            // if did click on one, then select it
            if (newTickPos != -1)
            {
                Value = newTickPos + minimumValue;
            }

            if (e.Button == MouseButtons.Right)
            {
                MouseRightClicked?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Overridden for thumb dragging and index selection
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (thumbClicked)
            {
                int newTickPos = -1;
                for (int i = 0; i < barGraphInfoList.Count; i++)
                {
                    if (e.Location.X >= barGraphInfoList[i].Rect.Left &&
                        e.Location.X <= barGraphInfoList[i].Rect.Right)
                    {
                        newTickPos = i;
                        break;
                    }
                }

                // A drag outside every bar leaves the value unchanged.
                if (newTickPos >= 0)
                {
                    Value = newTickPos + minimumValue;
                }
            }
            else
            {
                if (thumbRectangle.Contains(e.Location))
                {
                    // mouse over thumb
                    thumbState = TrackBarThumbState.Hot;
                    Invalidate();
                }
                else
                {
                    // mouse elsewhere
                    thumbState = TrackBarThumbState.Normal;
                    Invalidate();
                }
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Enabled)
            {
                // The thumb state is set before the base call so a repaint triggered by it uses
                // the new state.
                thumbState = TrackBarThumbState.Normal;
            }
            else
            {
                thumbState = TrackBarThumbState.Disabled;
            }

            base.OnEnabledChanged(e);
        }

        #endregion

        #region Internal Methods

        private bool DoZoom()
        {
            // Zoom applies only when plain bars are narrower than the zoom width and the tapered
            // group fits in the graph.
            return barWidth < selectedBarZoomWidth && barGraphRectBigEnoughForZoom;
        }

        /// <summary>
        /// Recalculate slider rectangles based on range size
        /// </summary>
        private void SetupTrackBar()
        {
            if (!this.IsDisposed)
            {
                // Layout runs on the UI thread. Invoke blocks the caller until it finishes.
                if (InvokeRequired)
                {
                    ParameterLessDelegate del = new ParameterLessDelegate(SetupTrackBar);
                    this.Invoke(del);
                    return;
                }

                // A Graphics object is needed to measure the themed thumb size.
                using (Graphics grfx = this.CreateGraphics())
                {
                    // size track
                    trackRectangle.X = ClientRectangle.X + 2;
                    // The track is a 4 px strip placed 10 px above the bottom edge, and the graph
                    // fills the space above it.
                    trackRectangle.Y = ClientRectangle.Y + ClientRectangle.Height - 10;
                    trackRectangle.Width = ClientRectangle.Width - 4;
                    trackRectangle.Height = 4;

                    // size bar graph
                    if (displaySliderControl)
                    {
                        barGraphRectangle.X = trackRectangle.X + 1;
                        barGraphRectangle.Y = ClientRectangle.Y + 1;
                        barGraphRectangle.Width = trackRectangle.Width - 4;
                        barGraphRectangle.Height = trackRectangle.Y - 10;
                    }
                    else
                    {
                        barGraphRectangle.X = trackRectangle.X + 1;
                        barGraphRectangle.Y = ClientRectangle.Y + 1;
                        barGraphRectangle.Width = trackRectangle.Width - 4;
                        barGraphRectangle.Height = ClientRectangle.Height - 4;
                    }

                    if (barGraphValues.Count > 0)
                    {
                        // calculate number of tick marks
                        numberTicks = barGraphValues.Count;

                        // With data present, the range always becomes exactly one tick per value.
                        maximumValue = minimumValue + barGraphValues.Count - 1;
                    }
                    else
                    {
                        // calculate number of tick marks
                        numberTicks = maximumValue - minimumValue + 1;
                    }

                    // clip current value and position to range
                    if (Value > maximumValue)
                    {
                        // Clipping through the Value setter can raise ValueChanged during layout.
                        Value = maximumValue;
                    }

                    // calculate width of each bar
                    barWidth = (barGraphRectangle.Width) / ((float)maximumValue - minimumValue);

                    // size thumb
                    if (displaySliderControl)
                    {
                        if (TrackBarRenderer.IsSupported == true)
                        {
                            thumbRectangle.Size = TrackBarRenderer.GetTopPointingThumbSize(
                                 grfx, TrackBarThumbState.Normal);
                        }
                        else
                        {
                            thumbRectangle.Size = Properties.Resources.Thumb.Size;
                        }

                        // slider position
                        thumbRectangle.X = (int)CurrentTickXCoordinate();
                        thumbRectangle.Y = trackRectangle.Y - 8;
                    }
                    else
                    {
                        // Without the slider, the thumb is an invisible hit area over the selected
                        // bar, spanning the graph height.
                        thumbRectangle.Size = new Size(selectedBarZoomWidth, barGraphRectangle.Height);

                        // slider position
                        thumbRectangle.X = (int)CurrentTickXCoordinate();
                        thumbRectangle.Y = barGraphRectangle.Top;
                    }
                }
            }
        }

        /// <summary>
        /// Returns x position of current tick
        /// </summary>
        private float CurrentTickXCoordinate()
        {
            if (barGraphInfoList.Count == 0)
            {
                return 0f;
            }
            else
            {
                // This clamps the stored position directly, without raising ValueChanged, when the
                // bar list is shorter than the position.
                if (currentTickPosition >= barGraphInfoList.Count)
                {
                    currentTickPosition = barGraphInfoList.Count - 1;
                }
                return barGraphInfoList[currentTickPosition].TickPos;
            }
        }

        // what this does it bascialy do a bar line zoom for the bar graphs
        // this function calculates the amount by which each bar surrounding the selected bar should be reduced in width
        // (to obtain zoom in for the selected bar) in pixels
        private void CalculateZoomWidths(int indexOfSelectedBar)
        {
            // the array itself represents the widths for each bar in pixels

            // def array size 1 + 2 * numberOfZoomedBars

            // and then per frame the amount of width that needs to subtract for that bar is calculated

            // an extra bar for the selected one

            zoomBarWidths = new float[1 + 2 * numberOfZoomedBars];
            zoomBarWidthsSum = new float[1 + 2 * numberOfZoomedBars];

            // width of a bar if all width available where distributed among all bars
            float originalWidth = (float)barGraphRectangle.Width / numberTicks;

            // we want to zoom a known number of bars around the selected bar
            // so 1 + 2 * numberOfZoomedBars is the number of bars around the selected bar we are zooming to

            // this reduction in width is equally distributed among the bars proportional to how close they are to the selected bar

            // each bar will reduced by a pixel amount corresponding to the reductionPerBar
            // the first bar (left to selected bar) will get reductionPerBar
            // second bar will get 2 * reductionPerBar
            // third bar will get 3 * reductionPerBar
            // and this continues as we go away from the selected bar

            // just the opposite for bars right to selected bar

            float firstBarReduction = 0f;
            float lastBarReduction = 0f;
            float selectedBarWidth = selectedBarZoomWidth;

            // When bars are already wider than the zoom width, every slot keeps the plain width
            // and nothing tapers.
            if (originalWidth > selectedBarZoomWidth)
            {
                firstBarReduction = 0;
                selectedBarWidth = originalWidth;
            }
            else
            {
                if (numberOfZoomedBars > 0)
                {
                    // The extra width the selected bar gains is spread over the slots on each
                    // side, so the reduction per step depends on where the selected slot sits. At
                    // index 0 with 5 slots, the left step is 8 and the right step is 8/5 = 1.6,
                    // giving 10, 8.4, 6.8, 5.2, 3.6.
                    firstBarReduction = (selectedBarZoomWidth - originalWidth) / (indexOfSelectedBar + 1);
                    lastBarReduction = (selectedBarZoomWidth - originalWidth) / (zoomBarWidths.Length - indexOfSelectedBar);
                }
            }

            for (int i = 0; i < zoomBarWidths.Length; i++)
            {
                // left side
                if (i < indexOfSelectedBar)
                {
                    // Left-side bars grow linearly toward the selected slot; slot 0 gets the
                    // narrowest width. With 2 zoomed bars, zoom width 10 and original width 2 at
                    // index 2, both reductions are 8/3, giving widths 4.67, 7.33, 10, 7.33, 4.67,
                    // which sum to 34.
                    zoomBarWidths[i] = selectedBarWidth - indexOfSelectedBar * firstBarReduction + i * firstBarReduction;
                }
                // selected and right side
                else
                {
                    zoomBarWidths[i] = selectedBarWidth - (i - indexOfSelectedBar) * lastBarReduction;

                }

                if (i == 0)
                {
                    zoomBarWidthsSum[i] = zoomBarWidths[i];
                }
                else
                {
                    zoomBarWidthsSum[i] = zoomBarWidthsSum[i - 1] + zoomBarWidths[i];
                }
            }

            // Zoom is allowed only if the whole tapered group fits inside the graph with room to
            // spare. DoZoom reads this flag.
            barGraphRectBigEnoughForZoom = zoomBarWidthsSum[zoomBarWidthsSum.Length - 1] < barGraphRectangle.Width;
        }

        /// <summary>
        /// Calculates width for each bar, as well as the x coords for each bar
        /// </summary>
        private void UpdateBarGraphWidths()
        {
            // determine where to do the zoom
            // if the current tick position is within the half the zoomed bar width at the beginning or end, just zoom in there at the beginning or the end of the barchart
            // otherwise zoom in the current tick position
            int indexOfSelectedBar = 0;
            int startIndexForChange = 0;
            int endIndexForChange = 0;
            // Near the start, the window is pinned to tick 0, so the selected slot equals the tick
            // position.
            if (currentTickPosition < numberOfZoomedBars)
            {
                indexOfSelectedBar = currentTickPosition;
            }
            // middle, so just the center of the current bar chart
            else if (currentTickPosition >= numberOfZoomedBars && currentTickPosition < (numberTicks - numberOfZoomedBars - 1))
            {
                indexOfSelectedBar = numberOfZoomedBars;
            }
            // near the end
            else
            {
                // Near the end, the window is pinned to the last 1 + 2 * numberOfZoomedBars ticks,
                // so the selected slot shifts right. With 100 ticks and 2 zoomed bars, tick 97
                // maps to slot 2 and tick 99 maps to slot 4.
                indexOfSelectedBar = (1 + 2 * numberOfZoomedBars) - (numberTicks - currentTickPosition);
            }

            CalculateZoomWidths(indexOfSelectedBar);

            if (currentTickPosition < numberOfZoomedBars)
            {
                startIndexForChange = 0;
                endIndexForChange = zoomBarWidths.Length - 1;
            }
            // middle, so just the center of the current bar chart
            else if (currentTickPosition >= numberOfZoomedBars && currentTickPosition < (numberTicks - numberOfZoomedBars - 1))
            {
                startIndexForChange = currentTickPosition - numberOfZoomedBars;
                endIndexForChange = currentTickPosition + numberOfZoomedBars;
            }
            // near the end
            else
            {
                endIndexForChange = numberTicks - 1;
                startIndexForChange = numberTicks - (1 + 2 * numberOfZoomedBars);
            }

            // we want to calculate the width lost by zooming the bars
            // so total diff for all zoomed bars and recalculate the width that is left
            // for the others for drawing
            float totalDiff = zoomBarWidthsSum[zoomBarWidthsSum.Length - 1];
            // disregard totalDiff
            if (DoZoom() == false)
            {
                totalDiff = 0;
            }

            barGraphInfoList.Clear();
            int numOfbars = numberTicks;
            if (DoZoom())
            {
                numOfbars -= (1 + 2 * numberOfZoomedBars);
            }

            // width of one bar
            float singleBarWidth = (barGraphRectangle.Width - totalDiff) / numOfbars;

            float remainder = 0;

            // there is no data so keep the width of the selected bar at >= 1
            if (barGraphValues.Count == 0)
            {
                // Without data, placeholder bars are drawn 1 px wide, and the rest of each slot is
                // added as a gap after the bar. A 4 px slot becomes a 1 px bar followed by a 3 px
                // gap.
                remainder = singleBarWidth - 1;
                if (DoZoom())
                {
                    remainder -= (((1 + 2 * numberOfZoomedBars) * (singleBarWidth - 1f) / numOfbars));
                }
                singleBarWidth = 1;
            }

            float maxBarValue = 0;
            if (barGraphValues.Count > 0)
            {
                foreach (double value in barGraphValues)
                {
                    float convertedValue = (float)value;
                    maxBarValue = Math.Max(maxBarValue, convertedValue);
                }
            }

            // This holds the graph's bottom edge; bars grow upward from it.
            float xPos = barGraphRectangle.Bottom;
            float graphHeight = barGraphRectangle.Height;

            float runningXPos = barGraphRectangle.Left;

            float barHeight = 0f;

            // create each bar
            for (int tickPos = 0; tickPos < numberTicks; tickPos++)
            {
                // calculate height of bar
                if (tickPos < barGraphValues.Count)
                {
                    // convert from timevalue to pixels
                    barHeight = (float)Math.Max(1, (barGraphValues[tickPos] / maxBarValue) * graphHeight);
                }
                else
                {
                    barHeight = Math.Min(10, barGraphRectangle.Height);
                }

                // define locations of bars
                BarInfo barInfo = new BarInfo();
                barInfo.Rect = new RectangleF();
                barInfo.Rect.Location = new PointF(runningXPos, xPos - barHeight);
                barInfo.Rect.Height = barHeight;
                if (DoZoom())
                {
                    if (tickPos < startIndexForChange)
                    {
                        barInfo.Rect.Width = singleBarWidth;
                    }
                    else if (tickPos >= startIndexForChange && tickPos <= endIndexForChange)
                    {
                        barInfo.Rect.Width = zoomBarWidths[tickPos - startIndexForChange];
                    }
                    else if (tickPos > endIndexForChange)
                    {
                        barInfo.Rect.Width = singleBarWidth;
                    }
                }
                else
                {
                    barInfo.Rect.Width = singleBarWidth;
                    if (!displaySliderControl)
                    {
                        // In the mode without a slider, the thumb hit area follows the plain bar
                        // width whenever zoom is off.
                        thumbRectangle.Width = (int)singleBarWidth;
                    }
                }

                // TickPos is the bar's horizontal center, and the thumb is centered on it.
                barInfo.TickPos = runningXPos + barInfo.Rect.Width / 2;
                runningXPos += barInfo.Rect.Width + remainder;
                barGraphInfoList.Add(barInfo);
            }

            if (DoZoom())
            {
                startZoomRegion = barGraphInfoList[startIndexForChange].Rect.Left;
                endZoomRegion = barGraphInfoList[endIndexForChange].Rect.Right;
            }

            // This works during selectedRegion plotting 
            if (showSelectedRegion)
            {
                // Region positions are clamped only when they are set, so they are clipped here to
                // the current bar list when data shrinks.
                startSelectedRegion = barGraphInfoList[Math.Min(selectedRegionStartPosition, barGraphInfoList.Count - 1)].Rect.Left;
                endSelectedRegion = barGraphInfoList[Math.Min(selectedRegionEndPosition, barGraphInfoList.Count - 1)].Rect.Right;
            }
        }

        /// <summary>
        /// Given a color, converts it to a color with a grayed effect to use when the control is disabled
        /// </summary>
        /// <param name="enabledColor"></param>
        private Color AdjustColorBasedOnEnabledState(Color enabledColor)
        {
            if (Enabled)
            {
                return enabledColor;
            }
            else
            {
                // Each channel is moved halfway toward white. Orange (255, 165, 0) becomes (255,
                // 210, 127).
                return Color.FromArgb(255,
                        enabledColor.R + (255 - enabledColor.R) / 2,
                        enabledColor.G + (255 - enabledColor.G) / 2,
                        enabledColor.B + (255 - enabledColor.B) / 2);
            }
        }

        private void ThreadSafeRefresh()
        {
            if (!this.IsDisposed)
            {
                if (InvokeRequired)
                {
                    ParameterLessDelegate del = new ParameterLessDelegate(ThreadSafeRefresh);
                    // Invoke is synchronous. Refresh then paints immediately, rather than only
                    // invalidating.
                    Invoke(del);
                    return;
                }

                Refresh();
            }
        }
        #endregion

        #region Component Designer Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        #region Internal Data

        private IContainer components;
        private TrackBarThumbState thumbState = TrackBarThumbState.Normal;
        private int numberTicks;
        private Rectangle trackRectangle;
        private Rectangle barGraphRectangle;
        private Rectangle thumbRectangle;
        private int currentTickPosition;
        private int selectedRegionStartPosition;
        private int selectedRegionEndPosition;
        private bool showSelectedRegion;
        private float barWidth;
        private bool thumbClicked;
        private List<double> barGraphValues = new List<double>();
        private List<bool> barGraphValueHasMoreInfo = new List<bool>();
        private List<bool> barGraphCurrentIsBase = new List<bool>();
        private List<int> barGraphMarkers;
        private Color selectedBarColor = Color.Orange;
        private Color selectedRegionColor = SystemColors.Highlight;
        private Color zoomColor = Color.White;
        private int minimumValue = 0;
        private int maximumValue = 0;
        private int largeChange = 1;
        private float startZoomRegion = 0f;
        private float endZoomRegion = 0f;
        private int numberOfZoomedBars = 0;
        private float[] zoomBarWidths = new float[] { 10f };
        private float[] zoomBarWidthsSum = new float[] { 10f };
        private List<BarInfo> barGraphInfoList = new List<BarInfo>();
        private int selectedBarZoomWidth = 10;
        private float startSelectedRegion = 0f;
        private float endSelectedRegion = 0f;
        private bool barGraphRectBigEnoughForZoom = true;
        private bool displaySliderControl = true;

        #endregion
    }
}
