// Stand-in for the markers of the outside ScintillaNet editor control (see Scintilla.cs): 32
// numbered marker kinds (symbol and colours), added to lines and drawn in the marker margins; a
// Background marker colours its line instead.
using System.Drawing;

namespace ScintillaNet
{
    public enum MarkerSymbol
    {
        Arrow = 0,
        Circle = 1,
        Background = 2
    }

    public class MarkerCollection
    {
        internal const int Count = 32;
        private readonly Scintilla owner;
        private readonly Marker[] markers = new Marker[Count];

        internal MarkerCollection(Scintilla owner)
        {
            this.owner = owner;
            for (int i = 0; i < Count; i++)
            {
                this.markers[i] = new Marker(owner);
            }
        }

        public Marker this[int index]
        {
            get { return this.markers[index]; }
        }

        /// <summary>
        /// Removes every marker from every line.
        /// </summary>
        public void DeleteAll()
        {
            this.owner.DeleteAllMarkers();
        }
    }

    public class Marker
    {
        private readonly Scintilla owner;
        private MarkerSymbol symbol = MarkerSymbol.Circle;
        private Color foreColor = Color.Black;
        private Color backColor = Color.White;

        internal Marker(Scintilla owner)
        {
            this.owner = owner;
        }

        public MarkerSymbol Symbol
        {
            get
            {
                return this.symbol;
            }
            set
            {
                this.symbol = value;
                this.owner.MarkersChanged();
            }
        }

        public Color ForeColor
        {
            get
            {
                return this.foreColor;
            }
            set
            {
                this.foreColor = value;
                this.owner.MarkersChanged();
            }
        }

        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                this.backColor = value;
                this.owner.MarkersChanged();
            }
        }
    }

    /// <summary>
    /// A marker added to a line.
    /// </summary>
    public class MarkerInstance
    {
        internal MarkerInstance(Marker marker, Line line)
        {
            this.Marker = marker;
            this.Line = line;
        }

        internal Marker Marker { get; private set; }
        internal Line Line { get; private set; }
    }
}
