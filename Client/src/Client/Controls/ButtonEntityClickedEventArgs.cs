using System.Windows.Forms;

namespace Client.Controls
{
    /// <summary>
    /// Event arguments class for the button entity clicked event object
    /// </summary>
    public class ButtonEntityClickedEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonEntityClickedEventArgs"/> class.
        /// </summary>
        /// <param name="buttonEntity">Button entity that fired the event</param>
        /// <param name="e">Mouse event args of the button</param>
        public ButtonEntityClickedEventArgs(ButtonEntity buttonEntity, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            // The base call copies the button, click count, position and wheel delta from e, so
            // the coordinates are those of the original mouse event.
            this.ButtonEntity = buttonEntity;
        }

        /// <summary>
        /// Gets the button entity
        /// </summary>
        public ButtonEntity ButtonEntity { get; private set; }
    }
}
