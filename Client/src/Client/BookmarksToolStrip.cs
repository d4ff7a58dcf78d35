using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// The main window's bookmarks tool strip; it is usable only while the application is paused.
    /// </summary>
    public class BookmarksToolStrip : ToolStrip
    {
        private static BookmarksToolStrip instance;

        public static BookmarksToolStrip Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new BookmarksToolStrip();
                }
                return instance;
            }
        }

        public void Enable(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
