using System.Drawing;

namespace Client.Controls
{
    /// <summary>
    /// Button to be placed on the graphical button stage that is not
    /// linked to a stage group
    /// </summary>
    public class IndependentButtonEntity : ButtonEntity
    {
        /// <summary>
        /// Initializes a new instance of the IndependentButtonEntity class
        /// </summary>
        /// <param name="parent">Parent of the button</param>
        /// <param name="text">Button text</param>
        /// <param name="buttonSize">Size of the button</param>
        /// <param name="selectable">Value indicating if the button is selectable</param>
        public IndependentButtonEntity
            (GraphicalStageControl parent, string text, Size buttonSize, bool selectable)
            : base(parent, text, buttonSize, selectable)
        {
            // Unlike StageButtonEntity, selectability is left to the caller here. The type tag
            // separates this entity from StageButton entities.
            this.EntityType = StageEntityType.IndependentButton;
        }
    }
}
