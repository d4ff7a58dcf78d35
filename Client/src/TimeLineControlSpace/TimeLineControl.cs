/*
 * Shows call traces as a timeline that can be zoomed and panned inside a WinForms picture box.
 * Call entries go in through InitData, which builds one tree per key by nesting entries between
 * BeginEvent and EndEvent() markers, then flattens each tree into one list per depth. ListBoxBars
 * passes wheel, drag and pointer movement to a TimeLineDatabase, which holds the visible time
 * window t1..t2. TimeLineDatabase repaints everything in DrawThread: a tick ruler, one row per
 * level for each key, the vertical time marker and the scroll bar range. Data must be loaded
 * before painting, since drawing reads the flattened levels and the running maximum start time.
 */
namespace TimeLineControlSpace
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Summary description for ListBoxBars.
    /// </summary>
    public class ListBoxBars : System.Windows.Forms.PictureBox
    {
        /// <summary>
        /// The scroll bar is added as a child so it shows at the right edge. The database keeps
        /// both this control and the bar, so painting can read the control's bounds and font and
        /// set the bar's range.
        /// </summary>
        public ListBoxBars()
        {
            InitializeComponent();

            this.Controls.Add(vScrollBar1);
            m_tldb = new TimeLineDatabase(this, vScrollBar1);
            // Every mouse move invalidates the whole control, so double buffering keeps repaints
            // from flickering.
            this.DoubleBuffered = true;
        }

         /// <summary>
         /// Returns the database typed as its base class, so callers can load data and set the
         /// marker but cannot reach the view window or the drawing.
         /// </summary>
         public TimeLineDatabaseDoc GetDatabaseDoc()
        {
            return m_tldb;
        }

        /// <summary>
        /// delta is a wheel delta (120 per notch) and pos is an x pixel in this control. The window
        /// changes inside the database, and the repaint then shows it.
        /// </summary>
        public void Zoom(long delta, float pos)
        {
            m_tldb.Zoom(delta, pos);
            this.Invalidate();
        }

        /// <summary>
        /// pos is a time value, not a pixel; DrawThread maps it to an x position on every paint.
        /// </summary>
        public void SetTime(float pos)
        {
            m_tldb.SetVerticalMarker(pos);
            this.Invalidate();
        }


        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // Exceptions from drawing are swallowed, so a failure partway through still lets the
            // cursor line below be drawn and the paint return normally.
            try
            {
                // DrawThread changes the clip region and does not restore it, so the cursor line
                // is drawn under whatever clip it left, normally the timeline area.
                m_tldb.DrawThread(pe.Graphics, pe.ClipRectangle);
            }
            catch
            {
            }
            // draw the vertical cursor
            pe.Graphics.DrawLine(Pens.Black, m_MoveX, 0, m_MoveX, 1000);
        }

        /// <summary>
        /// Wheel events only arrive while this control has focus, which is why MouseEnter takes
        /// focus.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Zoom(e.Delta, e.X);
        }

        /// <summary>
        /// Remembers which sibling had focus, then takes focus so that wheel zooming works while
        /// the pointer is over the timeline; MouseLeave gives focus back. Only the parent's direct
        /// children are checked, so if a deeper nested control had focus, nothing is restored.
        /// </summary>
        private void ListBoxBars_MouseEnter(object sender, EventArgs e)
        {
            controlFocused = null;
            foreach (Control c in this.Parent.Controls)
            {
                if (c.Focused)
                {
                    controlFocused = c;
                    break;
                }
            }
            this.Focus();
        }

        private void ListBoxBars_MouseLeave(object sender, EventArgs e)
        {
            if (controlFocused != null)
            {
                controlFocused.Focus();
            }
        }

        /// <summary>
        /// Starts a drag. The event is kept as the anchor, and PanDown saves the window, so each
        /// move pans from where the drag began rather than adding up.
        /// </summary>
        private void ListBoxBars_MouseDown(object sender, MouseEventArgs e)
        {
            m_meaDown = e;
            m_ClickX = e.X;
            m_tldb.PanDown();
        }

        /// <summary>
        /// Holds the data and the visible time window; all drawing goes through it.
        /// </summary>
        TimeLineDatabase m_tldb;

        Pen m_pen = new Pen(Brushes.Red);

        /// <summary>
        /// The sibling to refocus on MouseLeave; null when none had focus.
        /// </summary>
        Control controlFocused;

        /// <summary>
        /// Non-null only between MouseDown and MouseUp; MouseMove uses it both as the dragging flag
        /// and as the anchor x.
        /// </summary>
        private MouseEventArgs m_meaDown;
        private int m_ClickX;
        /// <summary>
        /// Last pointer x, where OnPaint draws the cursor line.
        /// </summary>
        private int m_MoveX;

        private void ListBoxBars_MouseUp(object sender, MouseEventArgs e)
        {
            m_meaDown = null;
        }

        /// <summary>
        /// While dragging, the anchor x minus the current x is passed on, so moving the mouse left
        /// gives a positive delta and shows later times. The cursor line follows the pointer either
        /// way, so a repaint is needed even when not dragging.
        /// </summary>
        private void ListBoxBars_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_meaDown != null)
            {
                m_tldb.PanMove(m_meaDown.X - e.X);
                this.Invalidate();
            }
            m_MoveX = e.X;
            this.Invalidate();
        }

        private void toolTip1_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
        {

        }

        /// <summary>
        /// DrawThread recomputes its whole layout from the control bounds on each paint, so a
        /// resize only needs a repaint.
        /// </summary>
        private void ListBoxBars_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Every row's y has the scroll bar's Value subtracted while painting, so scrolling only
        /// needs a repaint.
        /// </summary>
        private void vScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            this.Invalidate();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        #endregion

       private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.Location = new System.Drawing.Point(0, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(16, 80);
            this.vScrollBar1.TabIndex = 0;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // ListBoxBars
            // 
            this.BackColor = System.Drawing.Color.White;
            this.MouseLeave += new System.EventHandler(this.ListBoxBars_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListBoxBars_MouseMove);
            this.Resize += new System.EventHandler(this.ListBoxBars_Resize);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListBoxBars_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ListBoxBars_MouseUp);
            this.MouseEnter += new System.EventHandler(this.ListBoxBars_MouseEnter);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
 
        }
    }
    /// <summary>
    /// One timed call record. Only StartTime is used for layout and for the total time; EndTime is
    /// only printed.
    /// </summary>
    public class CallEntry
    {
        /// <summary>
        /// Used when an entry is inserted into the tree, so the tree holds its own node object
        /// rather than the caller's entry.
        /// </summary>
        public CallEntry(CallEntry c)
        {
            this.StartTime = c.StartTime;
            this.EndTime = c.EndTime;
            this.Call = c.Call;
        }

        public CallEntry(long startTime, long endTime, string s)
        {
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Call = s;
        }
        public long StartTime { get; set; }
        public long EndTime { get; set; }
        public string Call { get; set; }
        public string ToXml()
        {
            return string.Format("<CallEntry><StartTime>{0}</StartTime><EndTime>{1}</EndTime><call>{2}</call></CallEntry>",
                this.StartTime,
                this.EndTime,
                this.Call);
        }
    }
    /// <summary>
    /// A call entry with parent and child links. A node copied from a CallEntry starts with
    /// children null, which is why readers check for null as well as empty; the time-based
    /// constructor starts with an empty list.
    /// </summary>
    public class Tree : CallEntry
    {
        public Tree(CallEntry c) : base(c){}
        public Tree Parent { get; set; }
        public List<Tree> children { get; set; }
        public Tree(long startTime, long endTime, string s) : base(startTime, endTime, s)
        {
            Parent = null;
            children = new List<Tree>();
        }

        /// <summary>
        /// Copies the entry into a new child, creating the list on demand because copied nodes
        /// begin without one. It returns the child so the caller can descend into it.
        /// </summary>
        public Tree AddChild(CallEntry c)
        {
            Tree n = new Tree(c);
            n.Parent = this;
            if (children == null)
            {
                children = new List<Tree>();
            }
            children.Add(n);
            return n;
        }
        
        /// <summary>
        /// Needs an existing children list, which nodes made by the time-based constructor have.
        /// </summary>
        public Tree AddChild(long startTime, long endTime, string s)
        {
            Tree n = new Tree(startTime, endTime, s);
            n.Parent = this;
            children.Add(n);
            return n;
        }

        /// <summary>
        /// For example, start 7 and end 42 print as "0007 0042 name" followed by CRLF; values wider
        /// than four digits print in full.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:0000} {1:0000} {2}\r\n",
                this.StartTime,
                this.EndTime,
                this.Call);
        }

    }
    public class TimeLineDatabaseDoc
    {
        /// <summary>
        /// For each key, one list per depth, holding that depth's nodes in depth-first order, which
        /// is time order when the input is.
        /// </summary>
        protected Dictionary<string, List<List<Tree>>> unrolledTree = new Dictionary<string, List<List<Tree>>>();
        /// <summary>
        /// The root node for each key.
        /// </summary>
        protected Dictionary<string, Tree> dataBase = new Dictionary<string, Tree>();
        /// <summary>
        /// The largest StartTime seen across all keys. It is never lowered, so loading another key
        /// can only widen it.
        /// </summary>
        protected long totaltime;

        /// <summary>
        /// Insertion cursor: new entries become its children, and sections move it down and back
        /// up.
        /// </summary>
        private Tree topBase;
        
        // shortcut to get to the dictionary
        private string dataText;

        /// <summary>
        /// A time value, not a pixel.
        /// </summary>
        protected float verticalMarkerPosition;
        public void SetVerticalMarker(float pos)
        {
            verticalMarkerPosition = pos;
        }
        /// <summary>
        /// Must run first. It creates the root for key and points the cursor at it; reusing a key
        /// replaces that key's earlier tree.
        /// </summary>
        public void Begin(string key)
        {
            dataText = key;
            Tree root = new Tree(0, 0, "Root"); ;
            dataBase[dataText] = root;
            topBase = root;
        }

        /// <summary>
        /// Flattens the current key's tree; until this runs, the key has no rows to draw.
        /// </summary>
        public void End()
        {
            unrolledTree[dataText] = new List<List<Tree>>();
            UnrollTree(unrolledTree[dataText], dataBase[dataText], 0);
        }

        public void AddLine(CallEntry call)
        {
            UpdateTotalTime(call);
            topBase.AddChild(call);
        }

        /// <summary>
        /// The section node becomes the cursor, so the entries that follow nest under it until an
        /// end entry.
        /// </summary>
        public void BeginSection(CallEntry call)
        {
            UpdateTotalTime(call);
            topBase = topBase.AddChild(call);
        }

        public void EndSection(CallEntry call)
        {
            UpdateTotalTime(call);
            // The end call is placed at the parent's level, as a sibling of the section it closes.
            // An unmatched end stays at the root level.
            if (topBase.Parent != null)
            {
                topBase = topBase.Parent;
            }
            topBase.AddChild(call);
        }
        /// <summary>
        /// Entries are sorted by substring in this order, so a call containing both BeginEvent and
        /// EndEvent() opens a section. Example: A, BeginEvent X, B, EndEvent(), C gives root
        /// children A, X, EndEvent, C, with B under X. The levels are then [A, X, EndEvent, C] and
        /// [B]. With matched input, a node with children is followed on its level by its end entry.
        /// </summary>
        public bool InitData(string key, List<CallEntry> lines)
        {
            Begin(key);
            foreach (CallEntry c in lines)
            {
                if (c.Call.IndexOf("BeginEvent") >= 0)
                {
                    BeginSection(c);
                }
                else if (c.Call.IndexOf("EndEvent()") >= 0)
                {
                    EndSection(c);
                }
                else
                {
                    AddLine(c);
                }
            }
            End();
            return true;
        }

        /// <summary>
        /// Returns an indented dump of t's descendants, not of t itself, four spaces per depth.
        /// Each child is followed by its own subtree before the next sibling.
        /// </summary>
        public string PrintDatabase(Tree t, int tab)
        {
            string s = string.Empty;
            string pre = string.Empty;
            for (int i = 0; i < tab; i++)
            {
                pre += "    ";
            }
            if (t.children == null)
            {
                return s;
            }
            foreach (Tree i in t.children)
            {
                s += string.Format("{0}{1:0000} {2:0000} {3}\r\n", pre, i.StartTime, i.EndTime, i.Call);
                s += PrintDatabase(i, tab + 1);
            }
            return s;
        }

        /// <summary>
        /// Only start times count. For example, starts of 5, 90 and 40 leave totaltime at 90.
        /// </summary>
        private void UpdateTotalTime(CallEntry call)
        {
            if (totaltime < call.StartTime)
            {
                totaltime = call.StartTime;
            }
        }

        /// <summary>
        /// Appends node's children to the list for this depth, recursing into each child before
        /// moving to its next sibling. Depth grows by one per call, so at most one new list is
        /// added each time. A root with no children still gets an empty level 0.
        /// </summary>
        private void UnrollTree(List<List<Tree>> level, Tree node, int depth)
        {
            if (depth >= level.Count)
            {
                level.Add(new List<Tree>());
            }

            // go through each tree, line it up
            for (int i = 0; i < node.children.Count; i++)
            {
                // we are a level node
                Tree b = node.children[i];
                level[depth].Add(b);

                if (b.children != null && b.children.Count > 0)
                {
                    UnrollTree(level, b, depth + 1);
                }
            }
        }
    }

    /// <summary>
    /// Adds the view on top of the stored data: the visible window t1..t2 in time units, panning,
    /// zooming and painting.
    /// </summary>
    public class TimeLineDatabase : TimeLineDatabaseDoc
    {
        /// <summary>
        /// While t2 is 0 the window counts as unset, and DrawThread fills it with totaltime.
        /// </summary>
        private long t1;
        private long t2;
        private Control control;
        private VScrollBar verticalScrollBar;
        /// <summary>
        /// The bar area, recomputed on every paint; Zoom and PanMove use the width from the last
        /// paint.
        /// </summary>
        private Rectangle timelineBounds;
        /// <summary>
        /// The window at the start of a drag.
        /// </summary>
        private long downT1;
        private long downT2;
        /// <summary>
        /// Pixel width of the left column that holds key names.
        /// </summary>
        private int firstColumn = 50;

        public TimeLineDatabase(Control c, VScrollBar sb)
        {
            control = c;
            verticalScrollBar = sb;
        }

        public void PanDown()
        {
            downT1 = t1;
            downT2 = t2;
        }
        /// <summary>
        /// Converts the pixel drag into time using the current span over the bar width, then shifts
        /// the saved window, so the span stays the same and nothing is clamped. Example: span 1000,
        /// width 501 and a 50 px drag give 50*1000/500 = 100, so both ends move 100 later.
        /// </summary>
        public void PanMove(int delta)
        {
            long deltaT = Map(0, (t2 - t1), 0, timelineBounds.Width - 1, delta);
            t1 = downT1 + deltaT;
            t2 = downT2 + deltaT;
        }
        /// <summary>
        /// Each wheel notch changes the span by a fifth. delta/120 is integer division, so deltas
        /// smaller than 120 do nothing. The change is split between the ends by the pointer's
        /// fraction across the bars, which keeps the time under the pointer in place. Example:
        /// window 0..1000, bars at x 50 with width 500, pointer at 300 gives fraction 0.5, and one
        /// notch in gives 100..900. Results are clamped to 0 and totaltime, and a span under 55 is
        /// rejected.
        /// </summary>
        public void Zoom(long delta, float pos)
        {
            delta = (t2 - t1) / 5 * (delta/120);
            pos =(float)(MapF(0, 1, timelineBounds.X, timelineBounds.X + timelineBounds.Width, (double)pos));

            long newT1 = t1 + (long)(delta * pos);
            if (newT1 < 0)
            {
                newT1 = 0;
            }
            
            long newT2 = t2 - (long)(delta * (1.0-pos));
            if (newT2 > totaltime)
            {
                newT2 = totaltime;
            }
            if ((newT2 - newT1) / 5 > 10)
            {
                t1 = newT1;
                t2 = newT2;
            }
        }

        public void DrawThread(System.Drawing.Graphics g, Rectangle rr)
        {
            // When t2 is still 0, the window becomes t1..totaltime, which shows the whole
            // recording on the first paint.
            if (t2 == 0)
            {
                t2 = totaltime;
            }
            // Bars start after the 50 px name column and end 80 px short of the control width. For
            // example, width 600 gives bars from x 50 with width 520.
            timelineBounds = control.Bounds;
            timelineBounds.X = 0;
            timelineBounds.Y = 5;
            timelineBounds.X += firstColumn;
            timelineBounds.Width -= firstColumn + 30;     // leave some room for the scrollar

            Rectangle rLeftSide = new Rectangle();
            rLeftSide = timelineBounds;
            rLeftSide.X = 0;
            rLeftSide.Width = firstColumn;

            Rectangle aLevelBound = new Rectangle();

            // The clip is widened only while it is set, so ruler ticks and labels may run 30 px
            // further right; the width is then restored for mapping.
            timelineBounds.Width += 30;     // leave some room for the scrollar

            g.SetClip(timelineBounds);

            timelineBounds.Width -= 30;     // leave some room for the scrollar

            DrawTimeLine(g, timelineBounds);

            // offset for the timeline graphic

            timelineBounds.Y += 15;
            // The ruler band takes 15 px and a further 10 px gap follows, so rows and names begin
            // at y 30.
            timelineBounds.Height -= 15;

            rLeftSide.Y += 15;
            rLeftSide.Height -= 15;

            timelineBounds.Width += 1;

        
            // now show the lines for each level
            timelineBounds.Y += 10;
            timelineBounds.Height -= 10;
            rLeftSide.Y += 10;
            rLeftSide.Height -= 10;
           
            // Running y of the next row in content coordinates; subtracting the scroll bar's Value
            // turns it into a screen y.
            int height = timelineBounds.Y;
            if (unrolledTree != null)
            {
                foreach (KeyValuePair<string, List<List<Tree>>> kvp in unrolledTree)
                {
                    // callname
                    g.SetClip(rLeftSide);
                    // Names are clipped to the left column, so long names are cut off where the
                    // bars begin.
                    g.DrawString(string.Format("{0}", kvp.Key), control.Font, Brushes.Black, rLeftSide.X, height - verticalScrollBar.Value);
                    // levels of calls
                    g.SetClip(timelineBounds);
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        // Each row is 15 px tall and rows are 22 px apart (15*3/2 in integer
                        // arithmetic); each key adds 30 px more after its rows.
                        aLevelBound = timelineBounds;
                        aLevelBound.Y = height - verticalScrollBar.Value;
                        aLevelBound.Height = 15;
                        DrawLevel(g, aLevelBound, kvp.Value[i]);
                        List<Tree> a = kvp.Value[i];
                        // The outline runs from the first to the last entry's start time on this
                        // level. Time t becomes X + (t - t1) * width / (t2 - t1).
                        float x1 = (float)MapF(timelineBounds.X, aLevelBound.X + aLevelBound.Width, t1, t2, a[0].StartTime);
                        float x2 = (float)MapF(timelineBounds.X, aLevelBound.X + aLevelBound.Width, t1, t2, a[a.Count - 1].StartTime);

                        g.DrawRectangle(Pens.Black, x1, aLevelBound.Y, x2 - x1, aLevelBound.Height);
                        height += aLevelBound.Height * 3 / 2;
                    }
                    height += aLevelBound.Height * 2;
                }
            }
            // Removes the 30 px gap added after the last key, so height ends just below the
            // content.
            height -= aLevelBound.Height * 2;

            // The marker is mapped through the last row's bounds, which share the bars' x and
            // width.
            float xr = (float)MapF(timelineBounds.X, aLevelBound.X + aLevelBound.Width, t1, t2, verticalMarkerPosition);
            g.DrawLine(Pens.Black, xr, 0, xr, 1000);

            if (verticalScrollBar != null)
            {
                // When the content is taller than the control, the bar ranges over 0..height with
                // one control height per page; otherwise it is disabled.
                if (height > control.Height)
                {
                    verticalScrollBar.Minimum = 0;
                    verticalScrollBar.Maximum = height;
                    verticalScrollBar.LargeChange = control.Height;
                    verticalScrollBar.Enabled = true;
                }
                else
                {
                    verticalScrollBar.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Draws the i-th level, counting rows across all keys in the dictionary's enumeration
        /// order. With keys of 2 and 3 levels, i = 3 is the second level of the second key.
        /// </summary>
        private void DrawLevel(Graphics g, RectangleF r, int i)
        {
            int total = 0;
            foreach (KeyValuePair<string, List<List<Tree>>> kvp in unrolledTree)
            {
                for (int j = 0; j < kvp.Value.Count; j++)
                {
                    if (i == total)
                    {
                        DrawLevel(g, r, kvp.Value[j]);
                    }
                    total += 1;
                }
            }
        }

        /// <summary>
        /// Maps v linearly from x..y onto a..b in integer arithmetic, truncating; an empty source
        /// range returns 0 instead of dividing by zero.
        /// </summary>
        long Map(long a, long b, long x, long y, long v)
        {
            if (y == x) return 0;
            return ((v - x) * (b - a)) / (y - x) + a;
        }

        /// <summary>
        /// The same map in doubles, used to turn times into pixels and pixels into fractions.
        /// </summary>
        double MapF(double a, double b, double x, double y, double v)
        {
            if (y == x) return 0;
            return ((v - x) * (b - a)) / (y - x) + a;
        }

        /// <summary>
        /// Draws ruler ticks for min..max. It stops when the interval lies fully off either side or
        /// maps to under 250 px. It uses 5 steps when the interval spans under 500 px, otherwise
        /// div steps, labels each tick and recurses into each step with 10. Example: bars at x 50
        /// with width 500 showing 0..1000 give ticks every 100, and the 0..100 steps span 50 px and
        /// stop there.
        /// </summary>
        void Recurse(Graphics g, Rectangle r, long min, long max, long div)
        {
            // An exception ends only this interval; the caller's loop goes on with its next step.
            try{
            float x1 = 0;
            float x2 = 0;
            x1 = (float)MapF(r.X, r.X + r.Width, t1, t2, min);
            x2 = (float)MapF(r.X, r.X + r.Width, t1, t2, max);

            if (x2 < (r.X))
            {
                return;
            }
            if (x1 > r.X + r.Width)
            {
                return;
            }

            float width = x2 - x1;

            if (width < 250)
            {
                return;
            }

            if (width < 500)
            {
                div = 5;
            }

            // divindex reaches 0 once the interval is shorter than div time units, which ends the
            // recursion at the finest resolution.
            long divindex = (max - min) / div;

            if (divindex == 0)
            {
                return;
            }

            for (long i = min; i < max; i += divindex)
            {
                float x = (float)MapF(r.X, r.X + r.Width, t1, t2, i);
                // draw the text offscreen to the right and it becomes clipped.
                if (x > 0 && x < r.X + r.Width)
                {
                    g.DrawLine(Pens.Black, x, r.Y, x, r.Y + 15);
                    g.DrawString(PrintSciFormat(i),
                            control.Font, Brushes.Black, x, r.Y);
                }
                Recurse(g, r, i, i + divindex, 10);
            }
        }catch { }
        }

        /// <summary>
        /// Ticks hang from r.Y down to the baseline 15 px below it. The two calls cover -1e10..0
        /// and 0..1e10, so a window panned before 0 still gets ticks, while the pruning skips
        /// intervals outside the window.
        /// </summary>
        void DrawTimeLine(Graphics g, Rectangle r)
        {
            
            g.DrawLine(Pens.Black, r.X, r.Y + 15, r.X + r.Width, r.Y + 15);
            Recurse(g, r, -10000000000, 0, 10);
            Recurse(g, r, 0, 10000000000, 10);
        }

        /// <summary>
        /// Values of a million or more get two decimals and M, thousands get K, but the plain
        /// digits are used when they are shorter. For whole numbers the K form is always one
        /// character longer, so 1500 prints as 1500 while 2000000 prints as 2.00M. Values under
        /// 1000, and negative values, print plain.
        /// </summary>
        private string PrintSciFormat(double value)
        {
            string suffix = string.Empty;
            double div = 1;
            if (value >= 1000000)
            {
                suffix = "M";
                div = 1000000;
            }
            else if (value >= 1000)
            {
                suffix = "K";
                div = 1000;
            }
            else
            {
                div = 1;
                suffix = string.Empty;
            }
            string newstring = string.Format("{0:0.00}{1}", value / div, suffix);

            // if its going to be longer that just the value, then use the value
            if (value.ToString().Length < newstring.Length)
            {
                return value.ToString();
            }
            return newstring;
        }

        /// <summary>
        /// Counts rows the same way as the index form of DrawLevel and draws that row's key name at
        /// the top-left corner of the current clip.
        /// </summary>
        private void DrawLevelName(Graphics g, int i)
        {
            int total = 0;
            foreach (KeyValuePair<string, List<List<Tree>>> kvp in unrolledTree)
            {
                for (int j = 0; j < kvp.Value.Count; j++)
                {
                    if (i == total)
                    {
                        g.DrawString(
                            kvp.Key.ToString(),
                            control.Font,
                            Brushes.Black,
                            g.ClipBounds.X, g.ClipBounds.Y);
                    }
                    total += 1;
                }
            }
        }

        /// <summary>
        /// Paints one level's row by walking its entries in order. An entry with children becomes a
        /// block from its start to the next entry's start, which is taken as its end entry, so the
        /// walk then moves on by two. Leaf entries within 1 px of each other merge into one blue
        /// hatched block. Sections narrower than 1 px are merged with their neighbours into
        /// hatched, orange or pink fills. Names appear only in blocks wider than 10 px.
        /// </summary>
        private void DrawLevel(Graphics g, RectangleF r, List<Tree> level)
        {
            RectangleF rect = new RectangleF();
            rect.X = r.X;
            rect.Y = r.Y;
            rect.Height = r.Height;
            rect.Width = r.Width;

            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            HatchBrush hatchBrush1 = new HatchBrush(HatchStyle.NarrowVertical, Color.Red, Color.Orange);
            HatchBrush hatchBrush2 = new HatchBrush(HatchStyle.NarrowVertical, Color.Blue, Color.CadetBlue);

            int i = 0;
            while (i < level.Count)
            {
                // if we have a leaf node (or no children)
                // if this block has children at the next level
                float x1 = (float)MapF(r.X, r.X + r.Width, t1, t2, level[i].StartTime);

                float start = x1;
                // A leaf run keeps going while the next entry is under 1 px further and has no
                // children; start keeps the first x and x1 the last merged x. Example: leaves at
                // 100, 100.4, 100.8 and 105 give a block from 100 to 100.8, and 105 starts the
                // next run.
                if (level[i].children == null || level[i].children.Count == 0)
                {
                    while (true)
                    {
                        i++;
                        // Past the end of the level the run is drawn as one that ends before a gap.
                        float x2 = (i < level.Count) ? (float)MapF(r.X, r.X + r.Width, t1, t2, level[i].StartTime) : float.MaxValue;
                        // see if they are "collidng"
                        if (((x2 - x1) > 1) ||
                            ((level[i].children != null && level[i].children.Count > 0)))
                        {
                            float deltaVal = x1 - start;
                            // A single leaf, or a run at one x, has no width, so it is drawn as a
                            // vertical line instead of an empty fill.
                            if (deltaVal == 0)
                            {
                                g.DrawLine(Pens.Blue, start, rect.Y, x1, rect.Y + rect.Height);
                            }
                            else
                            {
                                g.FillRectangle(
                                    hatchBrush2,
                                    start, rect.Y, deltaVal, rect.Height);
                            }
                            break;
                        }
                        else
                        {
                            x1 = x2;
                        }
                    }
                    continue;
                }
                else
                {
                    float x2;
                    bool nextBlock = false;
                    while (true)
                    {
                        // level[i + 1] is taken as this section's end entry.
                        x2 = (float)MapF(r.X, r.X + r.Width, t1, t2, level[i + 1].StartTime);
                        // At least 1 px wide: drawn below as a red block.
                        if (x2 - x1 >= 1)
                        {
                            break;
                        }

                        // The narrow section is the last pair on the level: it is filled orange
                        // and drawing of this row ends.
                        if ((i + 2) >= level.Count)
                        {
                            RectangleF r1 = new RectangleF((int)start, (int)rect.Y, (int)(x2 - start), (int)rect.Height);
                            g.FillRectangle(Brushes.Orange, r1);
                            return;
                        }

                        // The narrow section is followed by a leaf: it gets a red and orange
                        // hatched block, and the outer loop resumes at that leaf.
                        if (level[i + 2].children == null || level[i + 2].children.Count == 0)
                        {
                            Rectangle r1 = new Rectangle((int)start, (int)rect.Y, (int)(x2 - start), (int)rect.Height);
                            g.FillRectangle(hatchBrush1, r1);
                            i += 2;
                            nextBlock = true;
                            break;
                        }
                        float x3 = (float)MapF(r.X, r.X + r.Width, t1, t2, level[i + 2].StartTime);
                        // The next section also starts within 1 px. If it is narrow too, the walk
                        // moves to it and start stays put, so both merge. Otherwise the merged
                        // part is hatched, the next section gets its own labelled red block, and
                        // both pairs are skipped.
                        if (x3 - x2 < 1)
                        {
                            // merge pa/ri and children with no children
                            float x4 = (float)MapF(r.X, r.X + r.Width, t1, t2, level[i + 3].StartTime);
                            if (x4 - x3 < 1)
                            {
                                i += 2;
                                x1 = x3;
                                continue;
                            }
                            RectangleF rectf1 = new RectangleF((int)start, (int)rect.Y, (int)(x2 - start), (int)rect.Height);
                            g.FillRectangle(hatchBrush1, rectf1);
                            Rectangle rect2 = new Rectangle((int)x3, (int)rect.Y, (int)(x4 - x3), (int)rect.Height);
                            g.FillRectangle(Brushes.Red, rect2);

                            if (x4 - x3 > 10)// don't print name fi box is toooooo smasllllll
                            {
                                g.DrawString(level[i + 2].Call, control.Font, Brushes.Black, rect2, stringFormat);
                                g.DrawRectangle(Pens.Black, rect2);
                            }

                            // move two steps over child and data we just drew
                            i += 4;
                            nextBlock = true;
                            break;
                        }
                        
                        // two parents
                        RectangleF rr1 = new RectangleF((int)start, (int)rect.Y, (int)(x2 - start), (int)rect.Height);
                        g.FillRectangle(Brushes.Pink, rr1);
                        i += 2;
                        start = x3;
                        x1 = x3;
                    }

                    if (nextBlock)
                    {
                        continue;
                    }
                    
                    // The normal case, or the end of a merged chain: a red block from start to the
                    // end entry, then the walk skips the section and its end entry.
                    Rectangle rrr1 = new Rectangle((int)start, (int)rect.Y, (int)(x2 - start), (int)rect.Height);
                    g.FillRectangle(Brushes.Red, rrr1);

                    if (x2 - start > 10)// don't print name fi box is toooooo smasllllll
                    {
                        g.DrawString(level[i].Call, control.Font, Brushes.Black, rrr1, stringFormat);
                        g.DrawRectangle(Pens.Black, rrr1);
                    }

                    i += 2;
                }
            }
        }
    }
}
