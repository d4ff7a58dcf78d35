// Stand-in for the outside ScintillaNet editor control (its 2.x-style API), which no registry serves.
// Written from the client's calls (CodeViewer, ShaderDebuggerDialog, ShaderAnalyzerForm): the text is
// shown and edited in a RichTextBox, the margins beside it draw line numbers and marker symbols and
// report clicks, the lexer styles colour the text, and the dwell, margin-click, key and mouse events fire.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace ScintillaNet
{
    /// <summary>
    /// The editor control. Lines are the text's '\n'-separated lines (line endings are kept as
    /// '\n'); markers are kept per line as a bit mask of marker numbers.
    /// </summary>
    public class Scintilla : Control, ISupportInitialize
    {
        private readonly RichTextBox textBox;
        private readonly MarginArea marginArea;
        private readonly Timer dwellTimer;
        private readonly Dictionary<int, int> lineMarkers = new Dictionary<int, int>();
        private List<int> lineStarts = new List<int> { 0 };
        private bool initializing;
        private bool restyle;
        private bool restyleQueued;
        private bool styling;
        private bool mouseInside;
        private bool dwelling;
        private Point dwellPoint;

        public Scintilla()
        {
            this.Margins = new MarginCollection(this);
            this.Markers = new MarkerCollection(this);
            this.Styles = new StyleCollection(this);
            this.Lexing = new Lexing(this);
            this.LineWrap = new LineWrap(this);
            this.Lines = new LineCollection(this);
            this.NativeInterface = new NativeInterface(this);
            this.Printing = new Printing();
            this.Caret = new CaretInfo(this);
            this.ConfigurationManager = new Configuration.ConfigurationManager(this);

            this.textBox = new RichTextBox();
            this.textBox.BorderStyle = BorderStyle.None;
            this.textBox.WordWrap = false;
            this.textBox.ScrollBars = RichTextBoxScrollBars.Both;
            this.textBox.HideSelection = false;
            this.textBox.DetectUrls = false;
            this.textBox.AcceptsTab = true;
            this.textBox.BackColor = this.Styles.Default.BackColor;
            this.textBox.ForeColor = this.Styles.Default.ForeColor;
            this.textBox.TextChanged += this.TextBox_TextChanged;
            this.textBox.VScroll += this.TextBox_Scrolled;
            this.textBox.HScroll += this.TextBox_Scrolled;
            this.textBox.Resize += this.TextBox_Scrolled;
            this.textBox.KeyDown += this.TextBox_KeyDown;
            this.textBox.MouseDown += this.TextBox_MouseDown;
            this.textBox.MouseMove += this.TextBox_MouseMove;
            this.textBox.MouseEnter += this.Child_MouseEnter;
            this.textBox.MouseLeave += this.Child_MouseLeave;

            this.marginArea = new MarginArea(this);
            this.marginArea.MouseMove += this.MarginArea_MouseMove;
            this.marginArea.MouseEnter += this.Child_MouseEnter;
            this.marginArea.MouseLeave += this.Child_MouseLeave;
            this.marginArea.MouseClick += this.MarginArea_MouseClick;

            this.dwellTimer = new Timer();
            this.dwellTimer.Tick += this.DwellTimer_Tick;

            this.Controls.Add(this.textBox);
            this.Controls.Add(this.marginArea);
            this.LayoutEditor();
        }

        public event EventHandler<ScintillaMouseEventArgs> DwellStart;
        public event EventHandler<ScintillaMouseEventArgs> DwellEnd;
        public event EventHandler<MarginClickEventArgs> MarginClick;

        public MarginCollection Margins { get; private set; }
        public MarkerCollection Markers { get; private set; }
        public StyleCollection Styles { get; private set; }
        public Lexing Lexing { get; private set; }
        public LineWrap LineWrap { get; private set; }
        public LineCollection Lines { get; private set; }
        public NativeInterface NativeInterface { get; private set; }
        public Printing Printing { get; private set; }
        public CaretInfo Caret { get; private set; }
        public Configuration.ConfigurationManager ConfigurationManager { get; private set; }

        public bool IsReadOnly
        {
            get { return this.textBox.ReadOnly; }
            set
            {
                this.textBox.ReadOnly = value;
                this.WrapLines();
            }
        }

        /// <summary>
        /// The text. Like the editor it stands in for, a read-only control refuses a new text.
        /// </summary>
        public override string Text
        {
            get
            {
                return this.textBox.Text;
            }
            set
            {
                if (this.IsReadOnly)
                {
                    return;
                }
                // Scintilla keeps "\r\n" and a lone '\r' in its text as given. This stub turns
                // both into '\n', so Text read back can differ from the text that was set.
                this.Restyle((value ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n'));
                this.TextReplaced();
            }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                this.textBox.BackColor = value;
            }
        }

        internal RichTextBox TextBox
        {
            get { return this.textBox; }
        }

        internal int DwellTime { get; set; }

        /// <summary>
        /// The word (letters, digits, '_') that contains or ends at a text position.
        /// </summary>
        public string GetWordFromPosition(int position)
        {
            string text = this.textBox.Text;
            if (position < 0 || position > text.Length)
            {
                return string.Empty;
            }
            int start = WordStart(text, position);
            int end = position;
            while (end < text.Length && IsWordChar(text[end]))
            {
                end++;
            }
            return text.Substring(start, end - start);
        }

        /// <summary>
        /// Mono's RichTextBox breaks its layout of wrapped lines as they are typed into (it then
        /// throws in Line.InsertString and Document.AlignCaret), so the LineWrap mode wraps the text
        /// only while it is read-only.
        /// </summary>
        internal void WrapLines()
        {
            this.textBox.WordWrap = this.IsReadOnly && this.LineWrap.Mode == WrapMode.Word;
        }

        public override void Refresh()
        {
            this.RestylePending();
            base.Refresh();
        }

        public void BeginInit()
        {
            this.initializing = true;
        }

        public void EndInit()
        {
            this.initializing = false;
            this.RestylePending();
        }

        #region Lines and markers

        internal int LineCount
        {
            get { return this.lineStarts.Count; }
        }

        internal int LineStart(int line)
        {
            return this.lineStarts[line];
        }

        internal int LineFromPosition(int position)
        {
            int index = this.lineStarts.BinarySearch(position);
            return index >= 0 ? index : ~index - 1;
        }

        internal int GetLineMarkers(int line)
        {
            int mask;
            return this.lineMarkers.TryGetValue(line, out mask) ? mask : 0;
        }

        internal void AddLineMarker(int line, int markerNumber)
        {
            this.lineMarkers[line] = this.GetLineMarkers(line) | (1 << markerNumber);
            this.MarkersChanged();
        }

        internal void DeleteAllMarkers()
        {
            this.lineMarkers.Clear();
            this.MarkersChanged();
        }

        internal void MarkersChanged()
        {
            this.marginArea.Invalidate();
            // Background markers colour their lines' text.
            this.RequestRestyle();
        }

        internal void GotoLine(int line)
        {
            this.textBox.Select(this.lineStarts[line], 0);
            this.textBox.ScrollToCaret();
            this.marginArea.Invalidate();
        }

        #endregion

        #region Layout and styling

        internal void LayoutEditor()
        {
            int marginWidth = this.Margins.TotalWidth;
            this.marginArea.SetBounds(0, 0, marginWidth, this.ClientSize.Height);
            this.textBox.SetBounds(marginWidth, 0, Math.Max(0, this.ClientSize.Width - marginWidth), this.ClientSize.Height);
            this.marginArea.Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.LayoutEditor();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.RestylePending();
        }

        /// <summary>
        /// Style, lexer and marker changes and typed text restyle the whole text once, after the
        /// current message (or at Refresh, EndInit or handle creation).
        /// </summary>
        internal void RequestRestyle()
        {
            this.restyle = true;
            if (this.initializing || this.restyleQueued || !this.IsHandleCreated)
            {
                return;
            }
            this.restyleQueued = true;
            this.BeginInvoke((MethodInvoker)delegate
            {
                this.restyleQueued = false;
                if (!this.IsDisposed)
                {
                    this.RestylePending();
                }
            });
        }

        private void RestylePending()
        {
            if (!this.initializing && this.restyle)
            {
                this.Restyle(this.textBox.Text);
            }
        }

        /// <summary>
        /// Puts the text in the text box in one go, as RTF, each character with its style's font
        /// and colours and the lines holding a Background marker with the marker's back colour.
        /// For the same text, the selection and the first visible line are kept.
        /// </summary>
        private void Restyle(string text)
        {
            this.restyle = false;
            byte[] styles = this.Lexing.Lex(text);
            List<string> fonts = new List<string> { this.textBox.Font.Name };
            List<Color> colors = new List<Color>();
            StringBuilder body = new StringBuilder(text.Length * 2);
            string format = null;
            int line = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (i == 0 || styles[i] != styles[i - 1] || text[i - 1] == '\n')
                {
                    Style style = this.Styles[styles[i]];
                    Font font = style.Font ?? this.textBox.Font;
                    string next = string.Format(CultureInfo.InvariantCulture, "\\f{0}\\fs{1}{2}{3}\\cf{4}\\highlight{5} ",
                        IndexOf(fonts, font.Name), (int)Math.Round(font.SizeInPoints * 2), font.Bold ? "\\b" : "\\b0", font.Italic ? "\\i" : "\\i0",
                        IndexOf(colors, style.ForeColor) + 1, IndexOf(colors, this.CharBackColor(style, line)) + 1);
                    if (next != format)
                    {
                        body.Append(next);
                        format = next;
                    }
                }
                char c = text[i];
                if (c == '\n')
                {
                    body.Append("\\par\n");
                    line++;
                }
                else if (c == '\t')
                {
                    body.Append("\\tab ");
                }
                else if (c == '\\' || c == '{' || c == '}')
                {
                    body.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    body.Append("\\u").Append(((int)(short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                }
                else
                {
                    body.Append(c);
                }
            }

            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl");
            for (int i = 0; i < fonts.Count; i++)
            {
                rtf.Append("{\\f").Append(i).Append(' ').Append(fonts[i]).Append(";}");
            }
            rtf.Append("}{\\colortbl ;");
            foreach (Color color in colors)
            {
                rtf.Append("\\red").Append(color.R).Append("\\green").Append(color.G).Append("\\blue").Append(color.B).Append(';');
            }
            rtf.Append("}").Append(body).Append('}');

            bool sameText = text == this.textBox.Text;
            int selectionStart = this.textBox.SelectionStart;
            int selectionLength = this.textBox.SelectionLength;
            int firstVisible = this.textBox.GetCharIndexFromPosition(new Point(1, 1));
            this.styling = true;
            this.textBox.Rtf = rtf.ToString();
            if (sameText)
            {
                // Going to the end first makes the move back scroll the first visible line to the top.
                this.textBox.Select(this.textBox.TextLength, 0);
                this.textBox.ScrollToCaret();
                this.textBox.Select(firstVisible, 0);
                this.textBox.ScrollToCaret();
                this.textBox.Select(selectionStart, selectionLength);
            }
            else
            {
                this.textBox.Select(0, 0);
            }
            this.styling = false;
            this.marginArea.Invalidate();
        }

        private Color CharBackColor(Style style, int line)
        {
            Color lineBackColor = this.LineBackColor(this.GetLineMarkers(line));
            return lineBackColor != Color.Empty ? lineBackColor : style.BackColor;
        }

        /// <summary>
        /// The back colour of a Background marker in a line's marker mask, or Color.Empty.
        /// </summary>
        internal Color LineBackColor(int mask)
        {
            for (int number = 0; number < MarkerCollection.Count; number++)
            {
                Marker marker = this.Markers[number];
                if ((mask & (1 << number)) != 0 && marker.Symbol == MarkerSymbol.Background)
                {
                    return marker.BackColor;
                }
            }
            return Color.Empty;
        }

        private static int IndexOf<T>(List<T> list, T item)
        {
            int index = list.IndexOf(item);
            if (index < 0)
            {
                list.Add(item);
                index = list.Count - 1;
            }
            return index;
        }

        private static int WordStart(string text, int position)
        {
            while (position > 0 && IsWordChar(text[position - 1]))
            {
                position--;
            }
            return position;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        #endregion

        #region Child control events

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (this.styling)
            {
                return;
            }
            this.TextReplaced();
            this.RequestRestyle();
        }

        /// <summary>
        /// Finds the lines of a new text; markers of lines past its end go.
        /// </summary>
        private void TextReplaced()
        {
            string text = this.textBox.Text;
            List<int> starts = new List<int> { 0 };
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    starts.Add(i + 1);
                }
            }
            this.lineStarts = starts;

            // Scintilla moves markers with their lines as text is inserted or deleted. Here a
            // marker stays on its line number, and only markers past the new last line are
            // dropped.
            List<int> goneLines = new List<int>();
            foreach (int line in this.lineMarkers.Keys)
            {
                if (line >= starts.Count)
                {
                    goneLines.Add(line);
                }
            }
            foreach (int line in goneLines)
            {
                this.lineMarkers.Remove(line);
            }
            this.marginArea.Invalidate();
            this.OnTextChanged(EventArgs.Empty);
        }

        private void TextBox_Scrolled(object sender, EventArgs e)
        {
            this.marginArea.Invalidate();
        }

        /// <summary>
        /// A double-click selects the word under the mouse. Mono's own word selection runs past the
        /// end of a line into its line break, and text typed over that selection broke its lines.
        /// </summary>
        private void TextBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                int position = this.textBox.GetCharIndexFromPosition(e.Location);
                this.textBox.Select(WordStart(this.textBox.Text, position), this.GetWordFromPosition(position).Length);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        private void TextBox_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = new Point(e.X + this.textBox.Left, e.Y + this.textBox.Top);
            if (point != this.dwellPoint)
            {
                this.EndDwell();
                this.dwellPoint = point;
                if (this.DwellTime > 0)
                {
                    this.dwellTimer.Interval = this.DwellTime;
                    this.dwellTimer.Start();
                }
            }
            this.OnMouseMove(new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
        }

        private void MarginArea_MouseMove(object sender, MouseEventArgs e)
        {
            this.EndDwell();
            this.OnMouseMove(e);
        }

        private void MarginArea_MouseClick(object sender, MouseEventArgs e)
        {
            Margin margin = this.Margins.FromX(e.X);
            if (margin == null || !margin.IsClickable)
            {
                return;
            }
            int position = this.textBox.GetCharIndexFromPosition(new Point(0, e.Y));
            Line line = this.Lines[this.LineFromPosition(position)];
            EventHandler<MarginClickEventArgs> handler = this.MarginClick;
            if (handler != null)
            {
                handler(this, new MarginClickEventArgs(margin, line));
            }
        }

        private void Child_MouseEnter(object sender, EventArgs e)
        {
            if (!this.mouseInside)
            {
                this.mouseInside = true;
                this.OnMouseEnter(e);
            }
        }

        private void Child_MouseLeave(object sender, EventArgs e)
        {
            this.EndDwell();
            if (this.mouseInside && !this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)))
            {
                this.mouseInside = false;
                this.OnMouseLeave(e);
            }
        }

        private void DwellTimer_Tick(object sender, EventArgs e)
        {
            this.dwellTimer.Stop();
            this.dwelling = true;
            Point textPoint = new Point(this.dwellPoint.X - this.textBox.Left, this.dwellPoint.Y - this.textBox.Top);
            int position = this.textBox.GetCharIndexFromPosition(textPoint);
            EventHandler<ScintillaMouseEventArgs> handler = this.DwellStart;
            if (handler != null)
            {
                handler(this, new ScintillaMouseEventArgs(this.dwellPoint.X, this.dwellPoint.Y, position));
            }
        }

        private void EndDwell()
        {
            this.dwellTimer.Stop();
            if (!this.dwelling)
            {
                return;
            }
            this.dwelling = false;
            EventHandler<ScintillaMouseEventArgs> handler = this.DwellEnd;
            if (handler != null)
            {
                handler(this, new ScintillaMouseEventArgs(this.dwellPoint.X, this.dwellPoint.Y, -1));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dwellTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Draws the margins left of the text: line numbers in Number margins, the symbols of the
        /// line's markers in marker margins.
        /// </summary>
        private class MarginArea : Control
        {
            private readonly Scintilla owner;

            public MarginArea(Scintilla owner)
            {
                this.owner = owner;
                this.BackColor = SystemColors.Control;
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                RichTextBox textBox = this.owner.textBox;
                int lineHeight = Math.Max(1, textBox.Font.Height);
                int firstLine = this.owner.LineFromPosition(textBox.GetCharIndexFromPosition(new Point(0, 0)));
                for (int line = firstLine; line < this.owner.LineCount; line++)
                {
                    int y = this.LineTop(line, lineHeight);
                    if (y > this.Height)
                    {
                        break;
                    }
                    int markers = this.owner.GetLineMarkers(line);
                    Color lineBackColor = this.owner.LineBackColor(markers);
                    int x = 0;
                    for (int i = 0; i < MarginCollection.Count; i++)
                    {
                        Margin margin = this.owner.Margins[i];
                        Rectangle cell = new Rectangle(x, y, margin.Width, lineHeight);
                        x += margin.Width;
                        if (margin.Width == 0)
                        {
                            continue;
                        }
                        // Scintilla's Background marker colours only the text of its line. This
                        // stub also fills that line's margin cells with the marker's back colour.
                        if (lineBackColor != Color.Empty)
                        {
                            using (Brush brush = new SolidBrush(lineBackColor))
                            {
                                e.Graphics.FillRectangle(brush, cell);
                            }
                        }
                        if (margin.Type == MarginType.Number)
                        {
                            // Scintilla draws line numbers in the font and colours of its line
                            // number style. This stub always uses the text box font in dim gray.
                            TextRenderer.DrawText(e.Graphics, (line + 1).ToString(), textBox.Font, cell, Color.DimGray, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                        }
                        if (margin.IsMarkerMargin)
                        {
                            this.DrawMarkers(e.Graphics, cell, markers);
                        }
                    }
                }
            }

            /// <summary>
            /// The line's top in the text box. The position after the last character (an empty
            /// last line) is placed one line below the line before it.
            /// </summary>
            private int LineTop(int line, int lineHeight)
            {
                RichTextBox textBox = this.owner.textBox;
                int start = this.owner.LineStart(line);
                if (line > 0 && start >= textBox.TextLength)
                {
                    return textBox.GetPositionFromCharIndex(this.owner.LineStart(line - 1)).Y + lineHeight;
                }
                return textBox.GetPositionFromCharIndex(start).Y;
            }

            private void DrawMarkers(Graphics graphics, Rectangle cell, int mask)
            {
                int size = Math.Min(cell.Width, cell.Height) - 4;
                if (mask == 0 || size <= 0)
                {
                    return;
                }
                Rectangle box = new Rectangle(cell.X + (cell.Width - size) / 2, cell.Y + (cell.Height - size) / 2, size, size);
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                for (int number = 0; number < MarkerCollection.Count; number++)
                {
                    if ((mask & (1 << number)) == 0)
                    {
                        continue;
                    }
                    Marker marker = this.owner.Markers[number];
                    using (Brush fill = new SolidBrush(marker.BackColor))
                    using (Pen outline = new Pen(marker.ForeColor))
                    {
                        // Only Circle and Arrow are drawn here, and a marker with any other symbol
                        // shows nothing in the margin. Scintilla draws each of its symbols.
                        if (marker.Symbol == MarkerSymbol.Circle)
                        {
                            graphics.FillEllipse(fill, box);
                            graphics.DrawEllipse(outline, box);
                        }
                        else if (marker.Symbol == MarkerSymbol.Arrow)
                        {
                            Point[] arrow = { new Point(box.Left, box.Top), new Point(box.Right, box.Top + size / 2), new Point(box.Left, box.Bottom) };
                            graphics.FillPolygon(fill, arrow);
                            graphics.DrawPolygon(outline, arrow);
                        }
                    }
                }
            }
        }
    }

    public class ScintillaMouseEventArgs : EventArgs
    {
        public ScintillaMouseEventArgs(int x, int y, int position)
        {
            this.X = x;
            this.Y = y;
            this.Position = position;
        }

        /// <summary>
        /// The text position under the mouse, -1 for none.
        /// </summary>
        public int Position { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
    }

    public class MarginClickEventArgs : EventArgs
    {
        public MarginClickEventArgs(Margin margin, Line line)
        {
            this.Margin = margin;
            this.Line = line;
        }

        public Margin Margin { get; private set; }
        public Line Line { get; private set; }
    }
}
