// Stand-in for the margins of the outside ScintillaNet editor control (see Scintilla.cs): the strips
// left of the text, numbered from 0, that show line numbers or marker symbols and can report clicks.
namespace ScintillaNet
{
    /// <summary>
    /// Holds five margins, each with a type, width, click flag and marker flag; changing width,
    /// type or marker flag makes the owning editor lay out again. FromX walks the margins left to
    /// right, subtracting each width, so with the starting widths 0 and 16, x 5 finds margin 1 and
    /// x 20 finds none.
    /// </summary>
    public enum MarginType
    {
        Symbol = 0,
        Number = 1
    }

    public class MarginCollection
    {
        internal const int Count = 5;
        private readonly Margin[] margins = new Margin[Count];

        internal MarginCollection(Scintilla owner)
        {
            // As in the editor: margin 0 shows line numbers, margin 1 the markers.
            for (int i = 0; i < Count; i++)
            {
                this.margins[i] = new Margin(owner, i, i == 0 ? MarginType.Number : MarginType.Symbol, i == 1 ? 16 : 0, i == 1);
            }
        }

        public Margin this[int index]
        {
            get { return this.margins[index]; }
        }

        public Margin Margin0
        {
            get { return this.margins[0]; }
        }

        public Margin Margin1
        {
            get { return this.margins[1]; }
        }

        internal int TotalWidth
        {
            get
            {
                int width = 0;
                foreach (Margin margin in this.margins)
                {
                    width += margin.Width;
                }
                return width;
            }
        }

        /// <summary>
        /// The margin under an x coordinate of the margin area, or null.
        /// </summary>
        internal Margin FromX(int x)
        {
            foreach (Margin margin in this.margins)
            {
                if (x >= 0 && x < margin.Width)
                {
                    return margin;
                }
                x -= margin.Width;
            }
            return null;
        }
    }

    public class Margin
    {
        private readonly Scintilla owner;
        private int width;
        private MarginType type;
        private bool isMarkerMargin;

        internal Margin(Scintilla owner, int number, MarginType type, int width, bool isMarkerMargin)
        {
            this.owner = owner;
            this.Number = number;
            this.type = type;
            this.width = width;
            this.isMarkerMargin = isMarkerMargin;
        }

        public int Number { get; private set; }

        public bool IsClickable { get; set; }

        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
                this.owner.LayoutEditor();
            }
        }

        public MarginType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
                this.owner.LayoutEditor();
            }
        }

        public bool IsMarkerMargin
        {
            get
            {
                return this.isMarkerMargin;
            }
            set
            {
                this.isMarkerMargin = value;
                this.owner.LayoutEditor();
            }
        }
    }
}
