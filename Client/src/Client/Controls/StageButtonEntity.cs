using System.Drawing;

namespace Client.Controls
{
    /// <summary>
    /// Button meant to be placed on a button stage
    /// </summary>
    public class StageButtonEntity : ButtonEntity
    {
        /// <summary>
        /// Value indicating whether the button is connected to another button on the stage
        /// </summary>
        private bool connected;

        /// <summary>
        /// Initializes a new instance of the <see cref="StageButtonEntity"/> class.
        /// </summary>
        /// <param name="parent">Parent of the entity</param>
        /// <param name="text">Text of the button</param>
        /// <param name="buttonSize">Size of the button</param>
        /// <param name="connected">Value indicating whether the button is connected to another button on the stage.</param>
        public StageButtonEntity(GraphicalStageControl parent, string text, Size buttonSize, bool connected)
            : base(parent, text, buttonSize, true)
        {
            // The base call always passes true, so stage buttons are always selectable.
            this.EntityType = StageEntityType.StageButton;
            // This runs after the base constructor has finished. Because the field starts false,
            // EntityChanged is raised only when connected is true, and before any handler can be
            // attached.
            this.Connected = connected;
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the button is connected to another button on the stage
        /// </summary>
        public bool Connected
        {
            get
            {
                return connected;
            }

            set
            {
                if (value != this.connected)
                {
                    this.connected = value;

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }
        #endregion
    }
}
