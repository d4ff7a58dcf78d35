/*
 * Hosts each added control as a tab on one docking panel, so the caller can add, look up and
 * select API trace tabs by index. A private list keeps one record per tab (docking content, hosted
 * control, text) in insertion order, and a tab's index is its position in that list. curIndex
 * holds the selected tab: Add and the SelectedTab setter set it, the panel's active-content event
 * updates it, and Clear resets it to -1. Index lookups answer out-of-range indexes with an empty
 * string or null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Client
{
    public class APITraceWeifenLuoTabsImpl : LANLETRA.GDTControls.TraceView.IAPITraceTabInterface
    {
        public APITraceWeifenLuoTabsImpl()
        {
            apiTraceTabInfo = new List<APITraceTabInfo>();
            dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            dockPanel.Theme = new StubLibraries.DockingTheme.StandInTheme();
            // Keeps curIndex in step when the user switches tabs on the panel.
            dockPanel.ActiveContentChanged += new EventHandler(DockPanel_ActiveContentChanged);
            dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            curIndex = -1;
        }

        public Control Control
        {
            get { return dockPanel; }
        }

        public int Count
        {
            get { return apiTraceTabInfo.Count; }
        }

        public int SelectedTab
        {
            get { return curIndex; }
            set
            {
                // An out-of-range value is ignored and curIndex keeps its old value.
                if (0 <= value && value < apiTraceTabInfo.Count)
                {
                    curIndex = value;
                    apiTraceTabInfo[value].Content.DockHandler.Show();
                }
            }
        }

        public void Clear()
        {
            // Dispose the contents: under Mono a form ignores Close while it is disabled, as a
            // viewer is when it updates on pause, and the old tab stayed.
            foreach (APITraceTabInfo item in apiTraceTabInfo)
            {
                item.Content.Dispose();
            }
            // After clearing, indexes start again from 0 on the next Add.
            apiTraceTabInfo.Clear();
            curIndex = -1;
        }

        public void Add(string tabText, Control tabContents)
        {
            // A null control adds no tab and leaves the selection unchanged.
            if (tabContents != null)
            {
                WeifenLuo.WinFormsUI.Docking.DockContent content = new WeifenLuo.WinFormsUI.Docking.DockContent();
                // Without a close button, single tabs cannot be removed from the panel, which
                // keeps the list indexes matching the panel.
                content.CloseButton = false;
                content.TabText = tabText;
                // The control is parented before Show so it is already inside the content when the
                // tab appears.
                tabContents.Parent = content;
                content.Show(dockPanel);
                apiTraceTabInfo.Add(new APITraceTabInfo(content, tabContents, tabText));
                // The newest tab becomes current, e.g. the third Add sets curIndex to 2.
                curIndex = apiTraceTabInfo.Count - 1;
            }
        }

        public string GetTabText(int tabIndex)
        {
            if (tabIndex < 0 || tabIndex >= apiTraceTabInfo.Count)
            {
                return string.Empty;
            }
            return apiTraceTabInfo[tabIndex].TabText;
        }

        public int IndexOf(Control control)
        {
            for (int i = 0; i < apiTraceTabInfo.Count; ++i)
            {
                // Compares references and returns the first match.
                if (apiTraceTabInfo[i].ContainedControl == control)
                {
                    return i;
                }
            }
            return -1;
        }

        public Control GetTabControl(int tabIndex)
        {
            if (tabIndex < 0 || tabIndex >= apiTraceTabInfo.Count)
            {
                return null;
            }
            return apiTraceTabInfo[tabIndex].ContainedControl;
        }

        public Control SelectTab(string tabText)
        {
            for (int i = 0; i < apiTraceTabInfo.Count; i++)
            {
                APITraceTabInfo tabInfo = apiTraceTabInfo[i];
                // With duplicate texts the first match wins, e.g. two "GL" tabs select index 0.
                if (tabInfo.TabText == tabText)
                {
                    SelectedTab = i;
                    return tabInfo.ContainedControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Active Content changed
        /// Update the cur Index
        /// </summary>
        private void DockPanel_ActiveContentChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < apiTraceTabInfo.Count; i++)
            {
                // If the active content is none of these tabs, curIndex keeps its previous value.
                if (apiTraceTabInfo[i].Content == dockPanel.ActiveContent)
                {
                    curIndex = i;
                    break;
                }
            }
        }


        private class APITraceTabInfo
        {
            public APITraceTabInfo(WeifenLuo.WinFormsUI.Docking.DockContent content, Control containedControl, string tabText)
            {
                Content = content;
                ContainedControl = containedControl;
                TabText = tabText;
            }

            public WeifenLuo.WinFormsUI.Docking.DockContent Content { get; private set; }
            public Control ContainedControl { get; private set; }
            public string TabText { get; private set; }
        }

        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel;
        private List<APITraceTabInfo> apiTraceTabInfo;
        /// <summary>
        /// -1 means no tab is selected.
        /// </summary>
        private int curIndex;
    }
}
