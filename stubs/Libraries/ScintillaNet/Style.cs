// Stand-in for the styles of the outside ScintillaNet editor control (see Scintilla.cs): 256
// numbered looks (font and colours) that the lexer gives to runs of text; style 32 is the default.
using System.Drawing;

namespace ScintillaNet
{
    public class StyleCollection
    {
        internal const int Count = 256;
        private const int DefaultStyle = 32;
        private readonly Style[] styles = new Style[Count];

        internal StyleCollection(Scintilla owner)
        {
            for (int i = 0; i < Count; i++)
            {
                this.styles[i] = new Style(owner, i == DefaultStyle);
            }
        }

        public Style this[int index]
        {
            get { return this.styles[index]; }
        }

        public Style Default
        {
            get { return this.styles[DefaultStyle]; }
        }

        /// <summary>
        /// Gives every style the default style's font and colours.
        /// </summary>
        public void ClearAll()
        {
            foreach (Style style in this.styles)
            {
                style.Font = this.Default.Font;
                style.ForeColor = this.Default.ForeColor;
                style.BackColor = this.Default.BackColor;
            }
        }
    }

    public class Style
    {
        private readonly Scintilla owner;
        private readonly bool isDefault;
        private Font font;
        private Color foreColor = Color.Black;
        private Color backColor = Color.White;

        internal Style(Scintilla owner, bool isDefault)
        {
            this.owner = owner;
            this.isDefault = isDefault;
        }

        /// <summary>
        /// The font, or null for the control's own font.
        /// </summary>
        public Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                this.font = value;
                if (this.isDefault && value != null)
                {
                    this.owner.TextBox.Font = value;
                }
                this.owner.RequestRestyle();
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
                if (this.isDefault)
                {
                    this.owner.TextBox.ForeColor = value;
                }
                this.owner.RequestRestyle();
            }
        }

        /// <summary>
        /// The back colour; the default style's is also the colour of the area without text.
        /// </summary>
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                this.backColor = value;
                if (this.isDefault)
                {
                    this.owner.TextBox.BackColor = value;
                }
                this.owner.RequestRestyle();
            }
        }

        internal bool LooksLike(Style other)
        {
            return this.font == other.font && this.foreColor == other.foreColor && this.backColor == other.backColor;
        }
    }
}
