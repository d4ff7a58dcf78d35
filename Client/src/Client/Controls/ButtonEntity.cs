using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Client.Controls
{
    /// <summary>
    /// Base class for buttons that can be added to the graphical stage control
    /// </summary>
    public abstract class ButtonEntity : StageEntity
    {
        /// <summary>
        /// Button Text
        /// </summary>
        private string text;

        /// <summary>
        /// Button size
        /// </summary>
        private Size size;

        /// <summary>
        /// Value indicating whether the button is enabled
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Button's foreground color
        /// </summary>
        private Color foregroundColor;

        /// <summary>
        /// Value indicating whether the button should auto size
        /// </summary>
        private bool autoSize;

        /// <summary>
        /// Minimum width of the button
        /// </summary>
        private int minWidth;

        /// <summary>
        /// Maximum width of the button
        /// </summary>
        private int maxWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonEntity"/> class
        /// </summary>
        /// <param name="parent">Parent of the entity</param>
        /// <param name="text">Text of the button</param>
        /// <param name="buttonSize">Size of the button</param>
        /// <param name="selectable">Value indicating whether the button is selectable</param>
        public ButtonEntity(GraphicalStageControl parent, string text, Size buttonSize, bool selectable)
            : base(parent)
        {
            this.Text = text;
            // The width limits are set before Size so that the Size setter clamps against
            // 0..int.MaxValue. Without this, maxWidth would still be 0 and a 120x24 button would
            // be stored as 0x24.
            this.MinWidth = 0;
            this.MaxWidth = int.MaxValue;
            this.Size = buttonSize;
            this.IsSelectable = selectable;
            this.Path = null;
            this.BackgroundColor = Color.SkyBlue;
            this.ForegroundColor = SystemColors.WindowText;
            this.Enabled = true;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the button text
        /// </summary>
        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                if (value != this.text)
                {
                    text = value;
                    // AutoSize only recomputes the width; the height keeps its last value.
                    if (this.AutoSize)
                    {
                        this.CalculateSize();
                    }

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button should auto size
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return this.autoSize;
            }

            set
            {
                if (this.autoSize != value)
                {
                    this.autoSize = value;
                    if (this.autoSize)
                    {
                        this.CalculateSize();
                    }

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum width of the button if using auto size
        /// </summary>
        public int MinWidth
        {
            get
            {
                return minWidth;
            }
            set
            {
                if (this.minWidth != value)
                {
                    // The new value is checked against the current MaxWidth. When raising both
                    // limits, set MaxWidth first; when lowering both, set MinWidth first.
                    if (value > this.MaxWidth)
                    {
                        throw new System.ArgumentOutOfRangeException("MinWidth", "MinWidth can not be greater than MaxWidth");
                    }
                    this.minWidth = value;
                    if (this.Size.Width < this.minWidth)
                    {
                        // This only widens a button that is too narrow. It writes the field
                        // directly, so the height is kept and the Size setter is not re-entered.
                        this.size.Width = this.minWidth;

                        // tigger redraw on parent
                        this.TriggerEntityChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the button if using auto size
        /// </summary>
        public int MaxWidth
        {
            get
            {
                return this.maxWidth;
            }
            set
            {
                if (this.maxWidth != value)
                {
                    // The new value is checked against the current MinWidth, so limits must be
                    // moved in an order that never crosses them.
                    if (value < this.MinWidth)
                    {
                        throw new System.ArgumentOutOfRangeException("MaxWidth", "MaxWidth can not be less than MinWidth");
                    }
                    this.maxWidth = value;
                    if (this.Size.Width > this.maxWidth)
                    {
                        this.size.Width = this.maxWidth;

                        // tigger redraw on parent
                        this.TriggerEntityChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the button
        /// </summary>
        public Size Size
        {
            get
            {
                return size;
            }
            set
            {
                // The comparison is made before clamping, so a value that clamps back to the
                // current size still raises EntityChanged.
                if (value != this.size)
                {
                    // enforce min/max width
                    if (value.Width < this.MinWidth)
                    {
                        // Size is a struct, so this changes only the incoming copy. For example,
                        // with limits 50..200, (300, 24) is stored as (200, 24) and (10, 24) as
                        // (50, 24).
                        value.Width = this.MinWidth;
                    }
                    if (value.Width > this.MaxWidth)
                    {
                        value.Width = this.MaxWidth;
                    }

                    this.size = value;

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the button is enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                if (value != this.enabled)
                {
                    this.enabled = value;

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this button is selectable
        /// </summary>
        public bool IsSelectable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the path for the button.  Null if not yet drawn
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Set dynamically when button is drawn.")]
        public GraphicsPath Path
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the foreground color of the button
        /// </summary>
        public Color ForegroundColor
        {
            get
            {
                return this.foregroundColor;
            }

            set
            {
                if (value != this.foregroundColor)
                {
                    this.foregroundColor = value;

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calculates the width of the button based on padding and text length
        /// </summary>
        private void CalculateSize()
        {
            // The width is measured by the parent control from the text, then clamped. For
            // example, a measured 30 with MinWidth 50 gives 50.
            int buttonwidth = this.Parent.GetAutoSizeButtonWidth(this.Text);

            if (buttonwidth < this.MinWidth)
            {
                buttonwidth = this.MinWidth;
            }

            if (buttonwidth > this.MaxWidth)
            {
                buttonwidth = this.MaxWidth;
            }

            // The field is written directly, so no event fires here; the calling setters raise
            // EntityChanged afterwards.
            size.Width = buttonwidth;
        }

        #endregion
    }
}
