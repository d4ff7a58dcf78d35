/*
 * Keeps the set of open feature viewer windows, and the main toolbar, bookmarks strip and menu
 * items, in step with the connection and pause state. Viewers open through the private
 * OpenFeatureViewer. It prepares, initializes and updates a viewer, then registers it and hooks
 * its FormClosed before docking it or showing it modally. FeatureViewer_FormClosed later removes
 * it from the list. Connection and time-control events go first to every registered viewer, then
 * switch the toolbar and bookmarks on or off through GPS2Enabled. The typed Open methods reuse an
 * open viewer of the exact type rather than creating a second one.
 */
namespace Client
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;

    public class ClientWindowManager
    {
        /// <summary>
        /// The ToolStrip list must exist before the main toolbar's strip is added to it. The
        /// toolbar receives this manager, so it is built only after the dock panel and parent
        /// window are stored.
        /// </summary>
        public ClientWindowManager(DockPanel rootDockPanel, Form parentWindow)
        {
            this.parentDockPanel = rootDockPanel;
            this.parentWindow = parentWindow;
            this.ToolStrip = new List<ToolStrip>();
            this.mainToolbar = new Client.MainToolStripAndMenuItems(this);
            this.ToolStrip.Add(this.mainToolbar.GetToolStrip());
            this.MenuItems = this.mainToolbar.GetMenuItems();
            this.mTraceWindowManager = new TraceViewManager(this);
        }

        public List<ToolStrip> ToolStrip { get; private set; }

        public ToolStripMenuItem[] MenuItems { get; private set; }

        public DockPanel FrameDockPanel
        {
            get { return this.parentDockPanel; }
        }

        /// <summary>
        /// Every viewer hears of the connection change first. On connect, controls are enabled only
        /// for a process whose API is Vulkan or DX12, or when time control is already paused; any
        /// other connect leaves the enabled state as it was. A disconnect always disables them.
        /// </summary>
        public void GPS2OnConnect(bool connected)
        {
            foreach (var viewer in this.featureViewers)
            {
                viewer.GPS2OnConnect(connected);
            }

            if (connected)
            {
                if (ConnectionManager.Instance.ProcessInfo.API.Equals("Vulkan") || ConnectionManager.Instance.ProcessInfo.API.Equals("DX12"))
                {
                    this.GPS2Enabled(connected);
                }
                else if (TimeControlManager.Instance.Paused)
                {
                    this.GPS2Enabled(connected);
                }
            }
            else
            {
                this.GPS2Enabled(false);
            }
        }

        public void GPS2Enabled(bool enabled)
        {
            // With no process info the API stays empty and is still passed to the toolbar's
            // Enable.
            string api = string.Empty;
            if (ConnectionManager.Instance.ProcessInfo != null)
            {
                api = ConnectionManager.Instance.ProcessInfo.API;
            }
            this.mainToolbar.Enable(enabled, api);
            Client.BookmarksToolStrip.Instance.Enable(enabled);

            foreach (var viewer in this.featureViewers)
            {
                viewer.GPS2Enabled(enabled);
            }
        }

        /// <summary>
        /// Viewers are told of every new state except Detached. Paused enables everything and
        /// Playing disables everything, while Detached disables only the toolbar and bookmarks
        /// strip and leaves the viewers as they are.
        /// </summary>
        public void GPS2OnPause(PauseEventArgs e)
        {
            if (e.NewState != TimeControlStateValue.Detached)
            {
                // A copy: a viewer may open another as it updates (a live Mantle or DX12 trace
                // opens the object inspector).
                foreach (var viewer in this.featureViewers.ToArray())
                {
                    viewer.GPS2OnPause(e);
                }
            }

            if (e.NewState == TimeControlStateValue.Paused)
            {
                this.GPS2Enabled(true);
            }
            else if (e.NewState == TimeControlStateValue.Playing)
            {
                this.GPS2Enabled(false);
            }
            else if (e.NewState == TimeControlStateValue.Detached)
            {
                string api = string.Empty;
                if (ConnectionManager.Instance.ProcessInfo != null)
                {
                    api = ConnectionManager.Instance.ProcessInfo.API;
                }
                this.mainToolbar.Enable(false, api);
                Client.BookmarksToolStrip.Instance.Enable(false);
            }
        }

        /// <summary>
        /// Closes each viewer registered at the start once; a Close that raises FormClosed lets
        /// its handler remove the viewer from the list, and a viewer whose close does not happen
        /// stays registered.
        /// </summary>
        public void CloseAllFeatureViewers()
        {
            foreach (var viewer in this.featureViewers.ToArray())
            {
                viewer.Close();
            }
        }

        /// <summary>
        /// When the window fails to open, the error is reported, false is returned and the status
        /// text stays at "Profiling...".
        /// </summary>
        public bool OpenProfileWindow()
        {
            MainForm.Instance.StatusBarText = "Profiling...";
            string errmsg;

            ProfileWindow v = new ProfileWindow();

            if (this.OpenFeatureViewer(v, out errmsg))
            {
                MainForm.Instance.StatusBarText = "Profile Completed";
                return true;
            }

            MainForm.Instance.ReportError(errmsg, string.Empty);
            return false;
        }

        /// <summary>
        /// Matches the exact runtime type, so an instance of a subclass of t is not found; the
        /// first registered match wins.
        /// </summary>
        public bool FindFeatureViewer(Type t, out FeatureViewer found)
        {
            found = null;

            foreach (var fv in this.featureViewers)
            {
                if (fv.GetType().Equals(t))
                {
                    found = fv;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An open viewer of the type is returned, refreshed through UpdateView only when
        /// updateRequired is set; otherwise a new one is created and opened. Either way a failure
        /// is reported and the viewer is still returned.
        /// </summary>
        public FeatureViewer GetFeatureViewer(Type type, bool updateRequired)
        {
            FeatureViewer viewer;
            string errmsg;

            if (this.FindFeatureViewer(type, out viewer))
            {
                if (updateRequired)
                {
                    if (!viewer.UpdateView(out errmsg))
                    {
                        MainForm.Instance.ReportError(errmsg, string.Empty);
                    }
                }

                return viewer;
            }
            else
            {
                var newview = Activator.CreateInstance(type) as FeatureViewer;
                if (!this.OpenFeatureViewer(newview, out errmsg))
                {
                    MainForm.Instance.ReportError(errmsg, string.Empty);
                }

                return newview;
            }
        }

        /// <summary>
        /// Unlike GetFeatureViewer, this activates the viewer and calls GPS2Enabled(true) on it
        /// whether it is new or already open. If opening a new viewer fails, the error is reported
        /// and the viewer is returned without being activated.
        /// </summary>
        public FeatureViewer OpenFeatureViewer(Type viewerType)
        {
            FeatureViewer viewer;
            if (!this.FindFeatureViewer(viewerType, out viewer))
            {
                viewer = Activator.CreateInstance(viewerType) as FeatureViewer;
                string errmsg;
                if (!this.OpenFeatureViewer(viewer, out errmsg))
                {
                    MainForm.Instance.ReportError(errmsg, string.Empty);
                    return viewer;
                }

                viewer.Activate();

                // refresh the state for changes that may have occured while this wasn't open.
                viewer.GPS2Enabled(true);
            }
            else
            {
                // Document is already opened
                viewer.Activate();

                // refresh the state for changes that may have occured while this wasn't open.
                viewer.GPS2Enabled(true);
            }

            return viewer;
        }

        public void OpenTraceView(eTraceType inTraceType, bool inbLoadResponseFromFileOnServer)
        {
            mTraceWindowManager.OpenTraceView(inTraceType, false, inbLoadResponseFromFileOnServer);
        }

        public void OpenFrameCaptureWindow()
        {
            this.OpenFeatureViewer(typeof(FrameCapture));
        }

        public void OpenDebuggerWindow()
        {
            this.OpenFeatureViewer(typeof(FrameDebuggerForm));
        }

        public void OpenShaderAnalyzerWindow()
        {
            this.OpenFeatureViewer(typeof(ShaderAnalyzerForm));
        }

        public void OpenCommsPerformanceWindow()
        {
            this.OpenFeatureViewer(typeof(CommsPerformanceViewer));
        }

        public void OpenThreadVisualizationWindow()
        {
            this.OpenFeatureViewer(typeof(ThreadVisualizationWindow));
        }

        public void Profile()
        {
            this.OpenFeatureViewer(typeof(ProfileMonitorPublic));
        }

        /// <summary>
        /// Handler hooked on every registered viewer. Removal also tells the trace view manager
        /// about the closed viewer, and a close from a viewer not in the list is reported as an
        /// error.
        /// </summary>
        public void FeatureViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            FeatureViewer viewer = sender as FeatureViewer;

            if (this.featureViewers.Remove(viewer))
            {
                mTraceWindowManager.OnTraceViewClosed(viewer);
            }
            else
            {
                MainForm.Instance.ReportError("FeatureViewer_FormClosed called on an unregistered featureViewer.", string.Empty);
            }
        }

        /// <summary>
        /// Returns false with the error from InitializeView or UpdateView, and in those cases the
        /// viewer is neither registered nor shown.
        /// </summary>
        private bool OpenFeatureViewer(FeatureViewer fv, out string errorMessage)
        {
            string errmsg = null;
            fv.PrepareWindow(this.parentWindow, null);

            if (!fv.InitializeView(out errorMessage))
            {
                return false;
            }

            if (!fv.UpdateView(out errorMessage))
            {
                return false;
            }

            errmsg = errorMessage;

            // Registration comes before showing because ShowDialog blocks until the modal dialog
            // closes, and FormClosed fires during that call; without registration the handler
            // would report an unregistered viewer.
            fv.FormClosed += this.FeatureViewer_FormClosed;
            this.featureViewers.Add(fv);

            try
            {
                // A viewer with any display mode other than these two is registered but not shown
                // here.
                switch (fv.GetDisplayMode())
                {
                    case ClientWindow.CWDisplayMode.DOCKABLE_DOCUMENT:
                        fv.Show(this.parentDockPanel, DockState.Document);
                        break;

                    case ClientWindow.CWDisplayMode.MODAL_DIALOG:
                        fv.ShowDialog(MainForm.Instance);
                        break;
                }
            }
            catch (Exception e)
            {
                errmsg = e.ToString();
                return false;
            }

            // A message left by a successful UpdateView is reported, yet the open still counts as
            // successful.
            if (!string.IsNullOrEmpty(errmsg))
            {
                MainForm.Instance.ReportError(errmsg, string.Empty);
            }

            return true;
        }

        /// <summary>
        /// Docked document viewers are shown in this panel.
        /// </summary>
        private DockPanel parentDockPanel;	// for docking
        /// <summary>
        /// Passed to each viewer's PrepareWindow before it is initialized.
        /// </summary>
        private Form parentWindow;			// for alerting other things
        // hold the open featureviewers
        private List<FeatureViewer> featureViewers = new List<FeatureViewer>();
        private MainToolStripAndMenuItems mainToolbar;
        /// <summary>
        /// Opens trace views and is told by FeatureViewer_FormClosed whenever a registered viewer
        /// closes.
        /// </summary>
        private TraceViewManager mTraceWindowManager;
    }
}
