using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// The help topic of a window. No help file is installed with this client, so ShowHelp tells
    /// the user which topic it would open.
    /// </summary>
    public class CHMHelp
    {
        private Control owner;
        private string helpPage;

        /// <param name="owner">The window the help is for; may be null.</param>
        /// <param name="helpPage">The topic, e.g. "connectionroot.html".</param>
        public CHMHelp(Control owner, string helpPage)
        {
            this.owner = owner;
            this.helpPage = helpPage;
        }

        public void SetHelpPage(string helpPage)
        {
            this.helpPage = helpPage;
        }

        public void ShowHelp()
        {
            MessageBox.Show(owner, "No help file is installed with this client.\nThe help topic for this is '" + helpPage + "'.",
                            "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
