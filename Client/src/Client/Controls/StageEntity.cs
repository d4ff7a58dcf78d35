using System;
using System.Drawing;

namespace Client.Controls
{
    /// <summary>
    /// Base class for graphical items that can be placed on the GraphicalStageControl
    /// </summary>
    public abstract class StageEntity
    {
        /// <summary>
        /// Background color of the entity
        /// </summary>
        private Color backgroundColor;

        /// <summary>
        /// Initializes the StageEntity class
        /// </summary>
        /// <param name="parent">Parent of the entity</param>
        public StageEntity(GraphicalStageControl parent)
        {
            // Parent has a private setter, so an entity stays bound to the control it was created
            // for.
            this.Parent = parent;
        }

        /// <summary>
        /// Event fired when one of the entitie's property values changes
        /// </summary>
        public event EventHandler EntityChanged;

        #region Public Properties

        /// <summary>
        /// Gets the parent of the entity
        /// </summary>
        public GraphicalStageControl Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the type of this entity
        /// </summary>
        public StageEntityType EntityType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets the background color of this entity
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                // Only an actual change raises EntityChanged, so assigning the same color again
                // causes no redraw.
                if (value != this.backgroundColor)
                {
                    this.backgroundColor = value;

                    // tigger redraw on parent
                    this.TriggerEntityChanged();
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Triggers the EntityChanged event if it's not null
        /// </summary>
        protected void TriggerEntityChanged()
        {
            // With no subscribers the event is skipped, as during construction, when setters run
            // before anyone can attach a handler.
            if (this.EntityChanged != null)
            {
                this.EntityChanged(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
