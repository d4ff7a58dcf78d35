// Stand-in for the lines, caret and line wrap of the outside ScintillaNet editor control (see
// Scintilla.cs): lines are numbered from 0, can be gone to and can carry markers.
namespace ScintillaNet
{
    public enum WrapMode
    {
        None = 0,
        Word = 1
    }

    public class LineCollection
    {
        private readonly Scintilla owner;

        internal LineCollection(Scintilla owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The number of lines; an empty text has one.
        /// </summary>
        public int Count
        {
            get { return this.owner.LineCount; }
        }

        public Line this[int index]
        {
            get { return new Line(this.owner, index); }
        }
    }

    public class Line
    {
        private readonly Scintilla owner;

        internal Line(Scintilla owner, int number)
        {
            this.owner = owner;
            this.Number = number;
        }

        public int Number { get; private set; }

        /// <summary>
        /// Puts the caret at the start of the line and scrolls it into view (nothing for a line
        /// past the end).
        /// </summary>
        public void Goto()
        {
            if (this.Exists)
            {
                this.owner.GotoLine(this.Number);
            }
        }

        /// <summary>
        /// Adds a marker (0 to 31) to the line; null if the line or the marker does not exist.
        /// </summary>
        public MarkerInstance AddMarker(int markerNumber)
        {
            if (!this.Exists || markerNumber < 0 || markerNumber >= MarkerCollection.Count)
            {
                return null;
            }
            this.owner.AddLineMarker(this.Number, markerNumber);
            return new MarkerInstance(this.owner.Markers[markerNumber], this);
        }

        private bool Exists
        {
            get { return this.Number >= 0 && this.Number < this.owner.LineCount; }
        }
    }

    public class CaretInfo
    {
        private readonly Scintilla owner;

        internal CaretInfo(Scintilla owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The line that holds the caret.
        /// </summary>
        public int LineNumber
        {
            get { return this.owner.LineFromPosition(this.owner.TextBox.SelectionStart); }
        }
    }

    public class LineWrap
    {
        private readonly Scintilla owner;
        private WrapMode mode = WrapMode.None;

        internal LineWrap(Scintilla owner)
        {
            this.owner = owner;
        }

        public WrapMode Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
                this.owner.WrapLines();
            }
        }
    }
}
