/*
 * Draws a horizontal jog wheel with a draggable handle and reports signed values through
 * ValueChanged. The wheel and its notches are rendered into BackgroundImage and rebuilt only when
 * a style property sets needToRedrawBackground or the control is resized; each paint then just
 * draws the handle on top. Pressing on the centre handle starts a drag: MouseMove turns the
 * pointer X into a float from about -Maximum to +Maximum, stores it in prevValue and starts the
 * timer, whose ticks keep firing that value until MouseUp recentres the handle and stops the
 * timer. Pressing anywhere else fires a single -1 or +1 depending on the side.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client.Controls
{
    public class JogControl : UserControl
    {
        /// <summary>
        /// Ellipse fills one oval per notch; Arrow draws chevrons that point outward and grow in
        /// number toward each end of the wheel.
        /// </summary>
        public enum NotchStyleType { Ellipse, Arrow };

        public delegate void JogControlValueChangedEventHandler(object sender, JogControlValueEventArgs e);
        /// <summary>
        /// Raised with ±1 for a press beside the handle, or with the current drag value on each
        /// timer tick.
        /// </summary>
        public event JogControlValueChangedEventHandler ValueChanged;

        private IContainer components = null;

        /// <summary>
        /// Notches per side; the wheel shows twice this many, and the drag value spans about
        /// -Maximum to +Maximum.
        /// </summary>
        private uint maximum = 3;

        public uint Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                // Outside the designer the new count only appears on the next paint, which
                // rebuilds the background because of this flag.
                needToRedrawBackground = true;

                if (base.DesignMode)
                    Refresh();
            }
        }

        private int handleWidth = 6;
        /// <summary>
        /// Pixel distance of the handle from the control's centre; zero whenever no drag is in
        /// progress.
        /// </summary>
        private int handleOffset = 0;
        private bool handleIsTrackingMouse = false;
        /// <summary>
        /// This is the Windows Forms timer, so Tick runs on the UI thread; it repeats the drag
        /// value every Interval (300 ms by default) while the handle is held.
        /// </summary>
        private Timer timer = new Timer();
        /// <summary>
        /// Last value computed during a drag, read by each timer tick.
        /// </summary>
        private float prevValue = 0;

        public JogControl()
        {
            InitializeComponent();
            timer.Interval = 300;
            timer.Tick += Timer_Tick;
        }

        public int ValueChangedInterval
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        private Color wheelColor = Color.DarkGray;

        public Color WheelColor
        {
            get { return wheelColor; }
            set
            {
                wheelColor = value;
                wheelBrush = new SolidBrush(wheelColor);
                needToRedrawBackground = true;

                if (base.DesignMode)
                    Refresh();
            }
        }

        private NotchStyleType notchStyle = NotchStyleType.Arrow;

        public NotchStyleType NotchStyle
        {
            get { return notchStyle; }
            set
            {
                if (notchStyle != value)
                {
                    notchStyle = value;
                    needToRedrawBackground = true;

                    if (base.DesignMode)
                        Refresh();
                }
            }
        }

        private Color notchColor = Color.LightGray;

        public Color NotchColor
        {
            get { return notchColor; }
            set
            {
                notchColor = value;
                notchBrush = new SolidBrush(notchColor);
                notchPen = new Pen(notchColor);
                needToRedrawBackground = true;

                if (base.DesignMode)
                    Refresh();
            }
        }

        private Color handleColor = Color.Black;

        public Color HandleColor
        {
            get { return handleColor; }
            set
            {
                // No background flag is set here because the handle is drawn fresh on every paint.
                handleColor = value;
                handleBrush = new SolidBrush(handleColor);

                if (base.DesignMode)
                    Refresh();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            FireValueChangedEvent(prevValue);
        }

        private void JogControl_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            if (needToRedrawBackground)
                RedrawBackground();

            // The handle is a full-height bar centred on Width / 2 plus handleOffset; e.g. Width
            // 150, offset 20 and handle width 6 give X = 75 + 20 - 3 = 92.
            Rectangle handle = new Rectangle(Width / 2 + handleOffset - handleWidth / 2, 0, handleWidth, Height);
            g.FillRectangle(handleBrush, handle);
        }

        private void JogControl_MouseDown(object sender, MouseEventArgs e)
        {
            int halfWidth = handleWidth / 2;
            int halfControlWidth = Width / 2;

            // The hit test is around the centre only, which matches the handle because MouseUp
            // always returns it there; a 6 px handle on a 150 px control accepts X from 72 to 78.
            if (e.Location.X >= halfControlWidth - halfWidth && e.Location.X <= halfControlWidth + halfWidth)
            {
                handleOffset = e.Location.X - halfControlWidth;
                handleIsTrackingMouse = true;
            }
            else
            {
                float value = 0;
                if (e.Location.X < halfControlWidth)
                    value = -1;
                else
                    value = 1;

                // A press beside the handle gives one step in that direction and does not start
                // the timer.
                FireValueChangedEvent(value);
            }
        }

        private void FireValueChangedEvent(float value)
        {
            if (ValueChanged != null)
            {
                JogControlValueEventArgs ea = new JogControlValueEventArgs(value);
                ValueChanged(this, ea);
            }
        }

        private void JogControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (handleIsTrackingMouse)
            {
                // Keeps the handle fully inside the control; positions past either end are ignored
                // and prevValue keeps its last value.
                if (e.Location.X > handleWidth / 2 && e.Location.X < Width - handleWidth / 2)
                {
                    handleOffset = e.Location.X - Width / 2;
                    Refresh();

                    int numSpacesWide = Width / ((int)Maximum * 2);                         // 15/5 = 3
                    float unadjustedCurrentValue = e.Location.X / (float)numSpacesWide;    // 9/3 = 3
                    float currentValue = unadjustedCurrentValue - Maximum;                  // 3 - 5 = -2

                    // A changed value is not fired here; it goes out on the next timer tick, and
                    // the timer keeps repeating it while nothing changes.
                    if (currentValue != prevValue)
                    {
                        prevValue = currentValue;

                        if (!timer.Enabled)
                            timer.Start();
                    }
                }
            }
        }

        private void JogControl_MouseUp(object sender, MouseEventArgs e)
        {
            handleOffset = 0;
            prevValue = 0;
            handleIsTrackingMouse = false;
            Refresh();
            // Stopping the timer ends the repeats, and no event is fired for the return to zero.
            timer.Stop();
        }

        private void JogControl_Resize(object sender, EventArgs e)
        {
            // The background bitmap is sized to Width × Height, so it is rebuilt at once on every
            // resize.
            RedrawBackground();
        }

        private void DrawArrow(Graphics g, int originX, int width, bool pointsToLeft)
        {
            Point arrowTop, arrowMid, arrowBottom;
            int midHeight = Height / 2;

            // Arrow height is capped by the notch width and leaves 6 px in total above and below;
            // e.g. Height 30 and width 25 give 18, so the arms end 9 px from the tip at Y 6 and
            // 24.
            int arrowHeight = Math.Min(Height - 12, width);
            int halfArrowHeight = arrowHeight / 2;

            // For a left-pointing arrow the arms go right of the tip, otherwise left, so the tip
            // always sits at originX.
            int arrowX = originX + (pointsToLeft ? halfArrowHeight : -halfArrowHeight);

            arrowTop = new Point(arrowX, (Height - arrowHeight) / 2);
            arrowMid = new Point(originX, midHeight);
            arrowBottom = new Point(arrowX, arrowTop.Y + arrowHeight);

            g.DrawLine(notchPen, arrowTop, arrowMid);
            g.DrawLine(notchPen, arrowMid, arrowBottom);
        }

        private bool needToRedrawBackground = false;
        private Brush wheelBrush = new SolidBrush(Color.DarkGray);
        private Brush notchBrush = new SolidBrush(Color.LightGray);
        private Pen notchPen = new Pen(Color.LightGray);
        private Brush handleBrush = new SolidBrush(Color.Black);

        private void RedrawBackground()
        {
            // A Bitmap cannot have a zero size, so nothing is drawn; a set flag stays set and the
            // next paint tries again.
            if (Width <= 0 || Height <= 0)
                return;

            BackgroundImage = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(BackgroundImage);

            // The wheel band leaves 3 px of the control's own background visible above and below.
            Rectangle jogWheel = new Rectangle(0, 3, Width, Height - 6);
            g.FillRectangle(wheelBrush, jogWheel);

            int numToDraw = (int)Maximum * 2;
            // Notch width stays fractional so the notches span the full width; e.g. 100 px with
            // Maximum 3 gives 16.67 px, truncated to 16 for arrow sizes.
            float singleNotchWidth = jogWheel.Width / (float)numToDraw;
            int wholeInt = (int)singleNotchWidth;

            for (int i = 0; i < numToDraw; i++)
            {
                if (NotchStyle == NotchStyleType.Ellipse)
                    g.FillEllipse(notchBrush, new Rectangle((int)(singleNotchWidth * i + 1), 3, (int)singleNotchWidth - 2, Height - 8));
                else if (NotchStyle == NotchStyleType.Arrow)
                {
                    // We presume we are drawing on the left side, then enter the reverse mode when we pass through the middle
                    bool leftSide = true;

                    // Number of loops when drawing arrows, and the startX
                    int numArrows;
                    // Left notches hold Maximum, Maximum - 1 … 1 arrows moving toward the centre,
                    // and right notches mirror that; with Maximum 3 the six notches hold 3, 2, 1,
                    // 1, 2, 3 arrows.
                    int startX;

                    // If we are no longer drawing on the left side, we want to set some values
                    if (i >= Maximum)
                    {
                        // We are not drawing on the left side
                        leftSide = false;

                        // How many iterations until we hit the optimum numArrows
                        int difference = numToDraw - 1 - i;

                        // Now that we know the difference, we can calculate the number of arrows to draw, that still represent their respective maximums
                        numArrows = (int)Maximum - difference;

                        // 3 pixels from the right
                        startX = Width - (difference * (int)singleNotchWidth) - 3;
                    }
                    else
                    {
                        // No special start values for starting on the left side
                        numArrows = (int)Maximum - i;
                        // Left runs start 2 px inside their notch and step right; right runs start
                        // 3 px left of their notch's edge, counted from the control's right edge,
                        // and step left.
                        startX = (int)singleNotchWidth * i + 2;
                    }

                    // Each arrow is two chevrons 1 px apart for a thicker stroke, then a 1 px gap,
                    // so arrows repeat every 3 px.
                    for (int j = 0; j < numArrows; j++)
                    {
                        DrawArrow(g, startX, wholeInt, leftSide);
                        startX += leftSide ? 1 : -1;

                        DrawArrow(g, startX, wholeInt, leftSide);
                        startX += leftSide ? 1 : -1;
                        startX += leftSide ? 1 : -1;
                    }
                }
            }

            g.Dispose();

            // Cleared only after a full redraw, so later paints reuse the bitmap.
            needToRedrawBackground = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the paint, mouse and resize handlers; the timer is set up separately in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // JogControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "JogControl";
            this.Paint += new PaintEventHandler(this.JogControl_Paint);
            this.MouseMove += new MouseEventHandler(this.JogControl_MouseMove);
            this.MouseDown += new MouseEventHandler(this.JogControl_MouseDown);
            this.Resize += new EventHandler(this.JogControl_Resize);
            this.MouseUp += new MouseEventHandler(this.JogControl_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
