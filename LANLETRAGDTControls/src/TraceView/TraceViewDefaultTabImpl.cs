using System.Windows.Forms;

namespace LANLETRA.GDTControls.TraceView
{
    /// <summary>
    /// The trace view's own tabs: a plain TabControl with one page per trace, the page text being
    /// the tab text and the page's single child the tab's contents.
    /// </summary>
    public class TraceViewDefaultTabImpl : IAPITraceTabInterface
    {
        private TabControl tabControl;

        public TraceViewDefaultTabImpl()
        {
            tabControl = new TabControl();
        }

        public Control Control
        {
            get { return tabControl; }
        }

        public int Count
        {
            get { return tabControl.TabPages.Count; }
        }

        /// <summary>
        /// -1 while there are no tabs; an index outside the tabs is ignored.
        /// </summary>
        public int SelectedTab
        {
            get { return tabControl.SelectedIndex; }
            set
            {
                if (0 <= value && value < tabControl.TabPages.Count)
                {
                    tabControl.SelectedIndex = value;
                }
            }
        }

        public void Clear()
        {
            tabControl.TabPages.Clear();
        }

        public void Add(string tabText, Control tabContents)
        {
            if (tabContents != null)
            {
                TabPage page = new TabPage(tabText);
                tabContents.Dock = DockStyle.Fill;
                page.Controls.Add(tabContents);
                tabControl.TabPages.Add(page);
            }
        }

        public string GetTabText(int tabIndex)
        {
            if (tabIndex < 0 || tabIndex >= tabControl.TabPages.Count)
            {
                return string.Empty;
            }
            return tabControl.TabPages[tabIndex].Text;
        }

        public Control GetTabControl(int tabIndex)
        {
            if (tabIndex < 0 || tabIndex >= tabControl.TabPages.Count || tabControl.TabPages[tabIndex].Controls.Count == 0)
            {
                return null;
            }
            return tabControl.TabPages[tabIndex].Controls[0];
        }

        public int IndexOf(Control control)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                if (GetTabControl(i) == control)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Selects the first tab with this text and returns its contents, or null if none has it.
        /// </summary>
        public Control SelectTab(string tabText)
        {
            for (int i = 0; i < tabControl.TabPages.Count; i++)
            {
                if (tabControl.TabPages[i].Text == tabText)
                {
                    SelectedTab = i;
                    return GetTabControl(i);
                }
            }
            return null;
        }
    }
}
