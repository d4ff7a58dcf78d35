// Stand-in for the native interface and the printing settings of the outside ScintillaNet editor
// control (see Scintilla.cs). The native calls act on the control's own state.
using System.Drawing.Printing;

namespace ScintillaNet
{
    public class NativeInterface
    {
        private readonly Scintilla owner;

        internal NativeInterface(Scintilla owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// How long the mouse must rest over the text before DwellStart fires; 0 or less for never.
        /// </summary>
        public void SetMouseDwellTime(int periodMilliseconds)
        {
            this.owner.DwellTime = periodMilliseconds;
        }
    }

    public class Printing
    {
        private PageSettings pageSettings;

        internal Printing()
        {
        }

        /// <summary>
        /// The page settings used to print the text.
        /// </summary>
        public PageSettings PageSettings
        {
            get
            {
                if (this.pageSettings == null)
                {
                    this.pageSettings = new PageSettings();
                }
                return this.pageSettings;
            }
        }
    }
}
