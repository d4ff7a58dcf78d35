using System;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Collections.Generic;
using WeifenLuo.WinFormsUI.Docking;

namespace Client
{
    public class ClientWindow : DockContent
    {
        public enum CWDisplayMode
        {
            DOCKABLE_DOCUMENT,
            MODAL_DIALOG
        };

        List<string> m_supportedSaveFileFormats = new List<string>();
        public List<string> SupportedSaveFileFormats
        {
            get { return m_supportedSaveFileFormats; }
            set {m_supportedSaveFileFormats = value; }
        }

        List<string> m_supportedExportFileFormats = new List<string>();
        public List<string> SupportedExportFileFormats
        {
            get { return m_supportedExportFileFormats; }
            set { m_supportedExportFileFormats = value; }
        }

        protected DataManager m_DataManager;
        protected bool m_bDisableOnPlay = true;

        // identify help file
        protected CHMHelp m_clientWindowHelp;
        // define if this window was created for load
        protected bool m_bCreatedForLoad;

        public ClientWindow()
        {
            // Close is added in the constructor, so it is always the first group of the tab menu
            // and derived windows' items follow after a separator.
            System.Windows.Forms.MenuItem[] menuItemsArray = new System.Windows.Forms.MenuItem[] {
                new System.Windows.Forms.MenuItem("Close",  new System.EventHandler(ClientWindow_ContextMenuClose))
			};
            AddContextMenuItems(menuItemsArray);

            // Initialize data manager
            m_DataManager = new DataManager(this);
        }

        public bool DisableOnPlay
        {
            get { return m_bDisableOnPlay; }
        }

        // derived classes should assign these, so they can be enabled/disabled
        // from clientwindow when connected/disconnected
        protected System.Windows.Forms.ToolStrip clientWindowToolStrip;
        public ToolStrip ToolStrip
        {
            get { return clientWindowToolStrip; }
            set { clientWindowToolStrip = value; }
        }
        protected System.Windows.Forms.ToolStripMenuItem[] clientWindowMenuItems;
        public ToolStripMenuItem[] MenuItems
        {
            get { return clientWindowMenuItems; }
            set { clientWindowMenuItems = value; }
        }

        public bool MenuItemsEnabled
        {
            set
            {
                // Menu items and tool strip are optional; derived windows that never assign them
                // are skipped without error.
                if (clientWindowMenuItems != null)
                {
                    foreach (ToolStripMenuItem item in clientWindowMenuItems)
                        item.Enabled = value;
                }
            }
        }

        public bool ToolStripEnabled
        {
            set
            {
                if (clientWindowToolStrip != null)
                    clientWindowToolStrip.Enabled = value;
            }
        }

        public bool CreatedForLoad
        {
            get { return m_bCreatedForLoad; }
        }

        public virtual CWDisplayMode GetDisplayMode()
        {
            return CWDisplayMode.DOCKABLE_DOCUMENT;
        }

        public void PrepareWindow()
        {
            MainForm.Instance.RegisterWindowForFileSaving(this);
        }

        // UpdateView is a generic function that might be called AFTER the window
        // is created and configured to update the view to something else.
        // ClientWindow should override this method to provide this functionality.
        public virtual bool UpdateView(out string errorMessage)
        {
            // The base always fails with this message; callers should check the return value
            // instead of assuming the view changed.
            errorMessage = "UpdateView is not overridden.";
            return false;
        }

        // Gets notified when GPS is enabled/disabled so windows can enabled/disable controls to
        // make sure that the data requested is ready to display
        public virtual void GPS2Enabled(bool enabled)
        {
            // if the window was created for load, don't mess with enabled state
            if (!CreatedForLoad)
            {
                // Windows created for load keep their enabled state whatever the connection or
                // pause state, since their data does not come from the server.
                Enabled = enabled;
            }
        }

        public virtual void GPS2OnConnect(bool connected)
        {
        }

        public virtual void GPS2OnPause(PauseEventArgs e)
        {
            // Paused always enables the window; any other state enables it only when DisableOnPlay
            // is false.
            if (e.NewState == TimeControlStateValue.Paused)
                GPS2Enabled(true);
            else if (DisableOnPlay)
                GPS2Enabled(false);
            else
                GPS2Enabled(true);
        }

        public virtual void DisableDuringUpdate()
        {
            // This only turns auto-disable on; nothing here turns it off again.
            m_DataManager.AutoDisable = true;
        }

        //Constructs a timestamped filename to prime a SaveFileDialog wiht.
        // Format <App filename>_<MMddyy_HHmmss>
        public string ConstructTimestampedFilenameFromApp()
        {
            string filenameBase = "Disconnected";
            if (ConnectionManager.Instance.Connected)
            {
                filenameBase = Path.GetFileNameWithoutExtension(ConnectionManager.Instance.CurrentApplication);
            }
            
            // Example: application "C:\Apps\Demo.exe" saved at 3:04:05 PM on 7 March 2015 gives
            // "Demo_030715_150405". With no connection the base is "Disconnected".
            return String.Format("{0}_{1:MMddyy_HHmmss}", filenameBase, DateTime.Now);
        }

        //Gets a descriptive default file name, can be overridden, but is not automatic at this time.
        public virtual string GetSaveFilename()
        {
            // Colons and spaces from the window title are replaced so the name can be used as a
            // file name, for example "Frame 3: Draw" becomes "Frame_3._Draw".
            return this.Text.Replace(':', '.').Replace(' ', '_');
        }

        // Save data to be saved (if overridden)
        public virtual bool SaveData(string filename, out string errorMessage)
        {
            errorMessage = "SaveData is not overridden.";
            return false;
        }

        // Load data and update the client window to show it (if overridden)
        public virtual bool LoadData(string filename, out string errorMessage)
        {
            errorMessage = "LoadData is not overridden";
            return false;
        }

        public virtual bool CreateNewInstanceOnLoad()
        {
            return true;
        }

        public void AddContextMenuItems(System.Windows.Forms.MenuItem[] itemsArray)
        {
            // An empty array returns early, so no empty context menu and no stray separator is
            // created.
            if (itemsArray.Length == 0)
                return;

            if (TabPageContextMenu == null)
                TabPageContextMenu = new ContextMenu();
            // A separator goes in only when items already exist, so the first group never starts
            // with one and each later group is split from the one before.
            if (TabPageContextMenu.MenuItems.Count > 0)
                TabPageContextMenu.MenuItems.Add("-");
            TabPageContextMenu.MenuItems.AddRange(itemsArray);
        }

        // Derived windows that use DataManager should override these functions
        public virtual void DataManagerCallback(DataManager callingPD)
        {
            MessageBox.Show("DataManagerCallback is not overridden");
        }

        // Derived windows that use DataManager should override these functions
        public virtual void DataManagerCallback(ServerCommand srvCmd)
        {
            MessageBox.Show("DataManagerCallback is not overridden");
        }

        public Boolean SendServerCommand(ServerCommand cmd, bool bIsFromDataManager = false)
        {
            return ServerComms.Instance.ProcessCommand(cmd, bIsFromDataManager);
        }

        public void SetCommandState(bool bFlag)
        {
            m_DataManager.SetCommandState(bFlag);
        }

        public bool IsBusy()
        {
            // Check for busy state from the DataManager
            return (m_DataManager.IsBusy());
        }

        public virtual void GetFileMenuEnables(out bool bEnableSave, out bool bEnableExport)
        {
            // Save and export are offered only when a derived window has registered at least one
            // format; empty lists disable the menu items.
            if (0 < m_supportedSaveFileFormats.Count)
                bEnableSave = true;
            else
                bEnableSave = false;

            if (0 < m_supportedExportFileFormats.Count)
                bEnableExport = true;
            else
                bEnableExport = false;
        }

        protected override string GetPersistString()
        {
            // The type name comes first so the docking layout can recreate the right window class
            // on restore; the tab text follows after the comma.
            return GetType().ToString() + "," + TabText;
        }

        #region ContextMEnu Handlers
        protected void ClientWindow_ContextMenuClose(object sender, System.EventArgs args)
        {
            // Hide runs first in every case, so a window with HideOnClose set stays alive and
            // hidden, and only other windows are really closed.
            Hide();
            if (!this.HideOnClose)
                this.Close();
        }
        #endregion

    }
}
