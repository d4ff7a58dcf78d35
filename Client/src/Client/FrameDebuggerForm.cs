/*
 * Hosts the frame-debugging view of a paused frame: a draw-call slider with a GPU-time bar graph,
 * a strip of pipeline-stage and layout buttons, a perf-marker tree built from the API trace, and a
 * dock panel of feature viewers created by reflection. UpdateView fetches the pipeline features
 * from the server, rebuilds the stage strip and the feature tree, rebuilds the perf-marker rows
 * and then reloads the slider. Each slider change sends an asynchronous breakpoint and restarts a
 * 500 ms timer; the timer's tick sends the synchronous breakpoint and refreshes every open viewer,
 * the stage buttons and the tree selection. Open viewers live in debugViewers, keyed by
 * server-feature Uid, and every stage or user layout is saved to and loaded from a per-API layout
 * file. Profiling of single draw calls and of perf-marker ranges runs through two small dialogs,
 * and their results feed back into the slider graph and the tree's GPU-time column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Linq;
using LANLETRA.GDTControls.TreeDataGridView;
using LANLETRA.GDTControls.BarGraphDataGridView;
using WeifenLuo.WinFormsUI.Docking;
using Client.Controls;
using Client.Properties;


namespace Client
{
    /// <summary>
    /// Dockable feature viewer that owns the child viewers it opens. It forwards enable, connect
    /// and pause notifications to them and drives their refresh whenever the selected draw call
    /// changes.
    /// </summary>
    public class FrameDebuggerForm : FeatureViewer
    {
        //--- DLLImports --------------------------------------------------------
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        static extern IntPtr GetFocus();

        //--- Constants ---------------------------------------------------------
        private const int MinPerfMarkerViewWidth = 265;
        /// <summary>
        /// Narrowest the stage strip may be while layouts are locked. The constructor sets this
        /// minimum, and EndEditLayout restores it after editing.
        /// </summary>
        private const int MinStageViewWidth = 125;
        /// <summary>
        /// Wider minimum used while a layout is being edited and the feature tree replaces the
        /// stage strip. It is also the first value EditMenuItem_Click swaps in through
        /// savedSplitterDistance.
        /// </summary>
        private const int MinTreeViewWidth = 240;
        /// <summary>
        /// Viewer class names, without the "Client." prefix that OpenViewer adds.
        /// RecursePipelineToUI also collects features routed to either of these two viewers into
        /// the Resources feature.
        /// </summary>
        private const string APVViewerName = "AdvancedPictureViewer";
        private const string SlotViewerName = "ShadersSlotViewer";
        /// <summary>
        /// Shown in the Draw Call # and GPU Time columns for a tree entry whose draw-call range is
        /// -1, that is, a marker that enclosed no draw calls.
        /// </summary>
        private const string PerfMarkerViewUnavailableDataValue = "--";
        /// <summary>
        /// The {0} placeholder receives the 1-based draw call number, as in "Profile Draw Call
        /// 12...".
        /// </summary>
        private const string ProfileDrawCallMenuText = "Profile Draw Call {0}...";
        private const string ProfilePerfMarkerMenuText = "Profile PerfMarker";

        /// <summary>
        /// Per-user folder for layout files. GetLayoutFilenameForStage appends
        /// "&lt;API&gt;_&lt;name&gt;_layout.lay", so the PS layout under DX11 is "&lt;this
        /// folder&gt;DX11_PS_layout.lay". SaveStageLayout and ExtractLayoutFromResource create the
        /// folder on demand.
        /// </summary>
        private static string layoutDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + MainForm.GetLANLETRAPerfStudioFolderName() + "\\Layouts\\";

        //--- Fields and Public Properties --------------------------------------------------------
        private System.Timers.Timer timer;
        /// <summary>
        /// Set on each right click in the stage strip: true when the click hit a pipeline-stage
        /// button, false for a user layout button. StageContextMenuStrip_Opening reads it to show
        /// Revert for stages and Clone/Rename for user layouts.
        /// </summary>
        private bool stageItemContextMenuShown = false;
        /// <summary>
        /// Per API, the names of the user layout buttons shown below the stage buttons. The
        /// constructor reads it from global settings. UpdatePipelineUI adds four default names for
        /// an API seen for the first time, and RenameSelectedLayout writes it back.
        /// </summary>
        private Dictionary<string, List<string>> userLayoutNames = null;
        /// <summary>
        /// Per API, the layout name to open when the view starts or the API changes.
        /// LoadDefaultLayout fills in "FS" or "PS" for an API that has no entry.
        /// </summary>
        private Dictionary<string, string> defaultLayoutNames = null;
        /// <summary>
        /// The displayed feature named "HUD Controls". It is kept out of the tree and shown as its
        /// own button. It is null when the pipeline has no such feature, and then hudControlsButton
        /// is null too.
        /// </summary>
        private ServerFeature hudControlsServerFeature = null;
        private ButtonEntity hudControlsButton = null;
        /// <summary>
        /// Synthetic features rebuilt by ConvertPipelineToUI and inserted at the head of the
        /// FrameDebugger feature's children. RecursePipelineToUI adds picture and slot features to
        /// the Resources feature and XML-based state features to the Properties feature.
        /// </summary>
        private ResourcesServerFeature resourcesFeature = null;
        private PropertiesServerFeature propertiesFeature = null;
        /// <summary>
        /// Top-level features returned by the server. They are searched by path, by Id and name,
        /// and by URL when loading layouts, and they are used to re-key open viewers.
        /// </summary>
        private List<ServerFeature> frameDebuggerFeatures = new List<ServerFeature>();
        /// <summary>
        /// Parent features of any child named "Shader". The same parent can be added more than
        /// once; IsShaderStage only tests membership by Id.
        /// </summary>
        private List<ServerFeature> shaderStageFeatures = new List<ServerFeature>();
        /// <summary>
        /// Maps a lowercase feature name to the viewer class to create. Lookups lower the feature
        /// name first, so every key must be lowercase. SortedList.Add throws on a duplicate key.
        /// </summary>
        private SortedList<string, string> registeredViewers = new SortedList<string, string>();
        /// <summary>
        /// Set by InitializeView and by an API change. The next timer tick loads the default layout
        /// once and clears the flag, so the layout follows the first breakpoint rather than
        /// construction.
        /// </summary>
        private bool loadDefaultLayout = true;
        /// <summary>
        /// True until UpdatePipelineUI succeeds. It is cleared only on success, so a failed fetch
        /// is retried on the next UpdateView.
        /// </summary>
        private bool updatePipelineUI = true;
        /// <summary>
        /// Open viewers keyed by their server feature's Uid. RegisterDebugViewer adds entries, the
        /// FormClosed handler removes them, and RecurseSynchronizeOpenWindows re-keys entries when
        /// the server hands out new Uids.
        /// </summary>
        private SortedList<uint, FeatureViewer> debugViewers = new SortedList<uint, FeatureViewer>();
        /// <summary>
        /// Name of the stage or user layout currently in the dock panel. A stage-button click saves
        /// under this name before loading the new layout. It is emptied whenever the pipeline is
        /// rebuilt.
        /// </summary>
        private string lastLoadedStageLayout = string.Empty;
        private string lastLoadedAPI = string.Empty;
        /// <summary>
        /// Holds the other stage-splitter position while switching between locked and edit modes.
        /// EditMenuItem_Click and EndEditLayout each swap it with the current distance, so two
        /// swaps return to the start.
        /// </summary>
        private int savedSplitterDistance = MinTreeViewWidth;
        private ProfileDeltaSingleForm profileSingleDeltaForm = null;
        private ProfileNameForm profileSingleNameForm = null;
        /// <summary>
        /// True from the moment a profile run starts in ProfileDeltaNameOk until the name form
        /// raises WorkCompleteEvent. While it is true, the New Profile button does not reopen the
        /// name form.
        /// </summary>
        private bool backgroundWorkIsBusy = false;
        /// <summary>
        /// Set once when the slider cannot take the GPU-time data. It stops that error from being
        /// shown again and keeps both profiling context menus from opening.
        /// </summary>
        private bool errorWithGPUTime = false;
        /// <summary>
        /// Profile list shown in the profile dialog: either one draw call's entry in
        /// DrawCallList.Instance.ProfileDataList or a perf marker's own ProfileList. New profiles
        /// and row clicks act on this list.
        /// </summary>
        DrawCallProfileDataList currentDrawCallProfileList = null;
        /// <summary>
        /// The perf marker being profiled, or null when a single draw call is being profiled. This
        /// decides which branch ProfileDeltaNameOk and the row-click handler take.
        /// </summary>
        PerfMarkerData currentlyProfiledPerfMarker = null;
        /// <summary>
        /// Ids of the features drawn as stage buttons, in pipeline order. Used to fill the Clone
        /// submenu and to refuse a user layout name equal to a stage name.
        /// </summary>
        List<string> pipelineStages = new List<string>();
        /// <summary>
        /// Becomes true once any Begin marker is closed, either by an End call or at the end of its
        /// call group. Without markers, the draw-call rows are forced visible and the
        /// show/expand/collapse menu items are disabled.
        /// </summary>
        private bool hasPerfMarker = false;
        APIHighlight apiHighlight = null;
        /// <summary>
        /// Invisible root of the tree; top-level markers and draw calls take it as their parent.
        /// TotalChildren(true) on the root gives the row count used whenever rows are rebuilt.
        /// </summary>
        PerfMarkerData rootPerfMarkerData = null;
        /// <summary>
        /// Every marker and draw-call entry in display order, with each parent followed by its
        /// subtree. "Data index" in this form means an index into this list. SortPerfMarkerColumn
        /// replaces it with a reordered list.
        /// </summary>
        List<PerfMarkerData> perfMarkerDataList = null;
        /// <summary>
        /// One GPU time per profile list. Draw call n sits at index n-1. UpdateSliderValues
        /// rebuilds it from each list's current profile.
        /// </summary>
        List<double> gpuTimeList = null;
        /// <summary>
        /// Maps a 1-based draw call number to that draw call's data index in perfMarkerDataList,
        /// not to a table row. Rebuilt in UpdatePerfMarkerUI and in SortPerfMarkerDataChildren.
        /// </summary>
        Dictionary<int, int> drawCallIndexToPerfMarkerTreeRow = new Dictionary<int, int>();
        /// <summary>
        /// The GPU Time column. GetPerfMarkerGPUTimes creates it the first time it runs, and it is
        /// dropped when UpdatePerfMarkerUI clears the columns.
        /// </summary>
        BarGraphDataGridViewColumn gpuTimeColumn = null;
        /// <summary>
        /// Set when a tree selection moves the slider. The following timer tick then leaves the
        /// tree selection alone instead of re-selecting the draw-call row. Consumed by
        /// UpdateSelectedItemInPerfMarkerTree.
        /// </summary>
        bool skipNextDrawCallUpdate = false;
        /// <summary>
        /// Table row to data index and back, for the rows actually shown. When either map is empty,
        /// the mapping methods treat row index and data index as equal.
        /// </summary>
        Dictionary<int, int> rowIndexToDataIndexMap = new Dictionary<int, int>();
        Dictionary<int, int> dataIndexToRowIndexMap = new Dictionary<int, int>();
        /// <summary>
        /// Whether draw-call entries appear as rows. Change it through the
        /// ShowDrawCallsInPerfMarkerView property, which also rebuilds the rows and maps.
        /// </summary>
        bool showDrawCallsInPerfMarkerView = true;
        /// <summary>
        /// Column indexes in perfMarkerTree. The value is -1 while the column is absent or, for the
        /// last-sort index, before any sort. The sort code compares clicked indexes against them.
        /// </summary>
        int perfMarkerViewDrawCallsColumnIndex = -1;
        int perfMarkerViewGpuTimeColumnIndex = -1;
        int perfMarkerViewLastSortColumnIndex = -1;
        /// <summary>
        /// Decided in CellMouseDown. It is false when the right click missed every cell, and the
        /// context menu's Opening handler then cancels the menu.
        /// </summary>
        bool showPerfMarkerContextMenu = true;

        //--- Designer Controls ---------------------------------------------------
        private System.ComponentModel.IContainer components = null;
        private SplitContainer mainSplitContainer;
        private Label drawCallLabel;
        private SliderBarGraph drawCallSlider;
        private DockPanel fdDockPanel;
        private TableLayoutPanel drawCallSliderTableLayoutPanel;
        private JogControl sliderJogControl;
        private GraphicalStageControl graphicalStageControl;
        private ContextMenuStrip stageContextMenuStrip;
        private ToolStripMenuItem editMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem revertMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem importMenuItem;
        private ToolStripMenuItem cloneMenuItem;
        private ToolStripMenuItem renameMenuItem;
        private ToolStripMenuItem defaultMenuItem;
        private SplitContainer stageSplitContainer;
        private Panel treePanel;
        private Panel treeLowerPanel;
        private TreeView tree;
        private Panel treeUpperPanel;
        private Button cancelButton;
        private Button saveLayoutButton;
        private TreeDataGridView perfMarkerTree;
        private Panel perfMarkerPanel;
        private Panel perfMarkerLowerPanel;
        private Panel perfMarkerUpperPanel;
        private Button getGPUTimeButton;
        private ContextMenuStrip perfMarkerTreeContextMenuStrip;
        private ToolStripMenuItem profilePerfMarkerMenuItem;
        private ContextMenuStrip drawCallSliderContextMenuStrip;
        private ToolStripMenuItem profileDrawCallMenuItem;
        private ToolStripMenuItem previousProfilesMenuItem;
        private ToolStripMenuItem previousPerfMarkerProfilesMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem expandAllPerfMarkersMenuItem;
        private ToolStripMenuItem collapseAllPerfMarkersMenuItem;
        private ToolStripMenuItem showDrawCallsMenuItem;
        private TableLayoutPanel mainTableLayoutPanel;

        //--- Methods -----------------------------------------------------------
        public FrameDebuggerForm()
        {
            // Must run first, since everything below touches the designer controls.
            InitializeComponent();

            // Let form capture arrow keys
            CaptureArrowKeys = true;

            // Fill up unity's registered debug viewers
            registeredViewers.Add("texture", APVViewerName);
            // Several feature names share one viewer class; the picture viewer serves textures,
            // depth, stencil, images and render targets.
            registeredViewers.Add("depthbuffer", APVViewerName);
            registeredViewers.Add("stencilbuffer", APVViewerName);
            registeredViewers.Add("image", APVViewerName);
            registeredViewers.Add("rendertarget", APVViewerName);
            registeredViewers.Add("picture", APVViewerName);
            registeredViewers.Add("renderstates", "XMLViewer");
            registeredViewers.Add("alltextures", SlotViewerName);
            registeredViewers.Add("samplers", "XMLViewer");
            registeredViewers.Add("constants", "XMLViewer");
            registeredViewers.Add("description", "XMLViewer");
            registeredViewers.Add("texturesettings", "TextureControlsUI");
            registeredViewers.Add("timecontrol", "TimeControlsUI");
            registeredViewers.Add("hudlayouts", "HUDControls");
            registeredViewers.Add("shader", "ShaderDebuggerDialog");
            registeredViewers.Add("codeviewer", "CodeViewer");
            registeredViewers.Add("activetextures", SlotViewerName);
            registeredViewers.Add("indexbufferinfo", "XMLViewer");
            registeredViewers.Add("vertexbufferinfo", "XMLViewer");
            registeredViewers.Add("inputlayout", "XMLViewer");
            registeredViewers.Add("topology", "XMLViewer");
            registeredViewers.Add("indexandvertexbufferinfo", "IndexAndVertexBufferWindow");
            registeredViewers.Add("resources", "ResourceViewer");
            registeredViewers.Add("properties", "PropertiesViewer");
            registeredViewers.Add("allomuavs", "XMLViewer");
            registeredViewers.Add("activeomuavlist", SlotViewerName);
            registeredViewers.Add("allcsuavs", "XMLViewer");
            registeredViewers.Add("activecsuavlist", SlotViewerName);
            registeredViewers.Add("shaderlinkage", "XMLViewer");
            registeredViewers.Add("profile", "XMLViewer");

            // One-shot debounce timer. FrameSelector_ValueChanged restarts it on every slider
            // change and Timer_Tick stops it, so the costly refresh runs 500 ms after the last
            // change.
            timer = new System.Timers.Timer();

            timer.Interval = 500;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Tick);
            // Raises Elapsed on the form's thread, so Timer_Tick may touch controls directly.
            timer.SynchronizingObject = this;

            // Bring stage control to front initially
            graphicalStageControl.BringToFront();

            // Get persisted users layouts and default layouts.
            object userLayoutsAsObject = new Object();
            string reason = string.Empty;
            // The settings hold an object. The as cast leaves the field null when the stored value
            // has another type.
            if (GlobalSettings.Instance.GetAnyData("UserLayoutNames", ref userLayoutsAsObject, ref reason) == true)
            {
                userLayoutNames = userLayoutsAsObject as Dictionary<string, List<string>>;
            }

            object defaultLayoutNamesAsObject = new Object();
            if (GlobalSettings.Instance.GetAnyData("DefaultLayoutNames", ref defaultLayoutNamesAsObject, ref reason) == true)
            {
                defaultLayoutNames = defaultLayoutNamesAsObject as Dictionary<string, string>;
            }

            // Reduce the size of headers and cell fonts to fit more columns in PerfMarker info panel.
            Font newFont = new Font(perfMarkerTree.DefaultCellStyle.Font.FontFamily, perfMarkerTree.DefaultCellStyle.Font.Size - 1);
            // One point smaller than the designer font, for both cells and headers, so that more
            // columns fit in the narrow tree.
            perfMarkerTree.DefaultCellStyle.Font = newFont;
            newFont = new Font(perfMarkerTree.ColumnHeadersDefaultCellStyle.Font.FontFamily, perfMarkerTree.ColumnHeadersDefaultCellStyle.Font.Size - 1);
            perfMarkerTree.ColumnHeadersDefaultCellStyle.Font = newFont;
            
            // Limit the size to which the two SplitContainer deviders can be moved. Otherwise
            // the splitters display incorrectly when resizing the client window.
            stageSplitContainer.Panel1MinSize = MinStageViewWidth;
            mainSplitContainer.Panel1MinSize = MinPerfMarkerViewWidth;

            // Pushes the saved HUD options to the server once at construction. GPS2OnPause pushes
            // them again after each capture.
            SyncServerHUDSettings();

            // Saves the selected stage's layout before the form goes away.
            this.FormClosing += FrameDebuggerForm_FormClosing;
        } // end FrameDebuggerForm

        /// <summary>
        /// Read by ProcessCmdKey. When false, arrow keys reach the focused control instead of
        /// moving the slider.
        /// </summary>
        public bool CaptureArrowKeys { get; set; }

        public bool SliderEnable
        {
            get
            {
                return drawCallSlider.Enabled;
            }
            set
            {
                drawCallSlider.Enabled = value;
            }
        } // end SliderEnable

        // Gets or sets whether or not to show draw call nodes in the PerfMarker tree view.
        private bool ShowDrawCallsInPerfMarkerView
        {
            get
            {
                return showDrawCallsInPerfMarkerView;
            }
            set
            {
                // Changing the value rebuilds every row, so setting the current value does
                // nothing.
                if (showDrawCallsInPerfMarkerView != value)
                {
                    PerfMarkerData selectedPerfMarkerData = null;
                    if (perfMarkerTree.SelectedRows.Count > 0)
                    {
                        // Save selected row.
                        int rowIndex = perfMarkerTree.SelectedRows[0].Index;
                        // Column 0 holds the entry object itself, supplied by
                        // PerfMarkerTree_CellValueNeeded.
                        selectedPerfMarkerData = (PerfMarkerData)perfMarkerTree[0, rowIndex].Value;
                        if (!value)
                        {
                            // Draw calls are being hidden. If a draw call is selected, chain to its parent.
                            while (selectedPerfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.DrawCall && 
                                   selectedPerfMarkerData.Parent.Parent != null)
                            {
                                // A draw call that is about to be hidden is replaced by its
                                // enclosing marker. The loop stops when the grandparent is null,
                                // that is, when the parent is the root. A draw call under marker
                                // A, whose parent is the root, becomes A. A draw call directly
                                // under the root stays a draw call and is dropped below.
                                selectedPerfMarkerData = selectedPerfMarkerData.Parent as PerfMarkerData;
                            }

                            // If the selected PerfMarkerData is a draw call and it has no valid ancestors
                            // (ie. Parent's Parent is null, is a graphics command) then
                            // just reset the draw call selection.
                            if (selectedPerfMarkerData != null)
                            {
                                if (selectedPerfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.DrawCall)
                                {
                                    selectedPerfMarkerData = null;
                                }
                            }
                        }
                    }

                    // Need to hide/show draw call rows.
                    SetDrawCallVisibilityInPerfMarkerView(value);
                    // The tree runs in virtual mode, so clearing it and setting RowCount recreates
                    // the rows, and their values are fetched again through CellValueNeeded.
                    perfMarkerTree.Rows.Clear();
                    perfMarkerTree.RowCount = rootPerfMarkerData.TotalChildren(true);
                    // Stored before the maps are rebuilt, because MapDrawCallIndexToRowIndex reads
                    // this field.
                    showDrawCallsInPerfMarkerView = value;

                    // Update the row/data index maps, if necessary
                    RecalculateIndexMaps();

                    // Update the entire view.
                    perfMarkerTree.Refresh();

                    // Restore the last selection, if any.
                    if (selectedPerfMarkerData != null)
                    {
                        // Searches the new rows by reference for the saved entry. If the entry is
                        // now hidden or its parent is collapsed, nothing is selected.
                        for (int i = 0; i < perfMarkerTree.RowCount; i++)
                        {
                            DataGridViewCell cell = perfMarkerTree[0, i] as TreeDataGridViewCell;
                            if (cell != null)
                            {
                                PerfMarkerData perfMarkerData = cell.Value as PerfMarkerData;

                                // Reference comparison OK.  In case of struct type this would compare memberwise.
                                if (perfMarkerData == selectedPerfMarkerData)
                                {
                                    // There are cases where the value changed event is not fired (if this row is not the first in the list).  
                                    // Need to explicitly invoke the shader update.
                                    ClearSelectionInPerfMarkerTree();
                                    perfMarkerTree.Rows[i].Selected = true;
                                    perfMarkerTree.CurrentCell = perfMarkerTree[0, i];

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        } // end ShowDrawCallsInPerfMarkerView

        //---------------------------------------------------------------------
        public override bool InitializeView(out string errorMessage)
        {
            // Subscribes to the main form's draw-call selection, fills the slider, and leaves the
            // default layout for the first timer tick to load. FDFormClosed removes the
            // subscription.
            errorMessage = string.Empty;

            base.m_clientWindowHelp = new CHMHelp((ClientWindow)this, "FrameDebuggerRoot.html");

            MainForm.Instance.SelectedDrawCallChanged += OnSelectedDrawCallChanged;


            // A failure here, either no stats or an empty frame, fails the whole initialization
            // with the message from UpdateSliderValues.
            if (!UpdateSliderValues(ServerComms.Instance, out errorMessage, false))
            {
                return false;
            }

            // Drops any refresh still pending; the next slider change starts the timer again.
            timer.Stop();

            loadDefaultLayout = true;

            return true;
        }

        //---------------------------------------------------------------------
        public int DrawCallCount()
        {
            return DrawCallList.Instance.DrawCalls.Count;
        }
        //---------------------------------------------------------------------
        public bool SetFinalBP()
        {
            string result;
            // Synchronous breakpoint at the slider's draw call. Timer_Tick stops its refresh when
            // this fails. The label is refreshed only after the server accepted the breakpoint.
            if (ServerComms.Instance.SendBreakpoint(out result, drawCallSlider.Value, ServerCommand.CommType.SYNCH) == false)
            {
                ThreadSafeReportError(result, String.Empty);
                return false;
            }

            UpdateDrawCallText();

            return true;
        } // end SetFinalBP

        public void SetBreakpoint(int val)
        {
            // Goes through MainForm.Instance.SelectedDrawCall rather than the slider. The slider
            // follows through OnSelectedDrawCallChanged, which InitializeView subscribes.
            MainForm.Instance.SelectedDrawCall = val;
        }

        //---------------------------------------------------------------------
        public void IncrementBP()
        {
            // No clamping here: the value is one past the slider's current draw call.
            MainForm.Instance.SelectedDrawCall = drawCallSlider.Value + 1;
        }

        //---------------------------------------------------------------------
        public void SetAllWindowsBusyState(bool setBusy)
        {
            // Sets or clears each open viewer's busy state. Timer_Tick clears them all before
            // sending the breakpoint that supersedes older requests.
            foreach (FeatureViewer window in debugViewers.Values)
            {
                window.SetCommandState(setBusy);
            }
        } // end SetAllWindowsBusyState

        //---------------------------------------------------------------------
        public int GetBusyWindowCount()
        {
            int windowCount = 0;
            foreach (FeatureViewer window in debugViewers.Values)
            {
                if (window.IsBusy())
                {
                    ++windowCount;
                }
            }

            return windowCount;
        } // end GetBusyWindowCount

        //---------------------------------------------------------------------
        public void EnableAllWindows(bool enable)
        {
            // Enables or disables the form itself first, then every open viewer.
            base.GPS2Enabled(enable);
            foreach (FeatureViewer window in debugViewers.Values)
            {
                window.GPS2Enabled(enable);
            }
        } // end EnableAllWindows

        public void Timer_Tick(object sender, System.EventArgs eventArgs)
        {
            // Runs on the UI thread through SynchronizingObject. The order matters: stop the
            // one-shot timer, drop old breakpoints, send the final one synchronously, and only
            // then ask the viewers, stage buttons and tree to read the new state. The default
            // layout is loaded on the first tick after InitializeView or an API change.
            if (sender == timer && timer.Enabled)
            {
                // Clear out any stale requests since this request will make them all outdated (reduces the load on the server)
                SetAllWindowsBusyState(false);

                try
                {
                    // Stopping the timer makes each tick one-shot. An exception from Stop is
                    // ignored so the refresh still runs.
                    timer.Stop();
                }
                catch
                {
                }

                // Remove the BPs for every window
                ServerComms.Instance.RemoveBPs();

                // Send the BP, but update all the frames...
                if (SetFinalBP() == false)
                {
                    return;
                }

                // We have it update all the subWindows for bandwidths sake
                // Only the server side data should be used for updating draw call info etc.
                UpdateOpenViewers(false);

                // Publishes the breakpoint that was actually sent to the rest of the client.
                MainForm.Instance.SelectedDrawCall = drawCallSlider.Value;

                // Update the graphics stage control..
                // Update on bp change
                UpdateGraphicStageControl();

                UpdateSelectedItemInPerfMarkerTree();

                // Optional full refresh: resets the server's frame-change state and reloads the
                // slider data without forcing another ValueChanged.
                if (GlobalSettings.Instance.GetBoolData("UpdateDrawCallListOnUpdate"))
                {
                    string reason = string.Empty;
                    ServerComms.Instance.FrameChangeReset();
                    UpdateSliderValues(ServerComms.Instance, out reason, false);
                }

                if (loadDefaultLayout)
                {
                    LoadDefaultLayout();
                    loadDefaultLayout = false;
                }

                // GetFocus returns zero when no window of this thread has the keyboard focus, for
                // example after the profiled application came to the front. Focusing the form
                // again lets it repaint.
                if (GetFocus() == IntPtr.Zero)
                {
                    //game must have taken focus away, get it back to update the screen
                    this.Focus();
                }
            }


        } // end Timer_Tick

        //---------------------------------------------------------------------
        public bool UpdateSliderValues(ServerComms serverComms, out string errorMessage, bool forceBreakPointUpdate)
        {
            // Reads the server's stats and rebuilds the slider's bar graph from DrawCallList.
            // Fails when the stats call fails, or when the frame has no draw calls and no profile
            // data at all.
            errorMessage = string.Empty;

            Stats stats = new Stats();
            // Update the control first
            // Get the control and update the status
            if (!serverComms.Stats(out errorMessage, ref stats))
            {
                return false;
            }

            // With nothing recorded at all, the application is reported as backgrounded.
            if (stats.TotalDrawCount == 0 && DrawCallList.Instance.ProfileDataList.Count == 0 && DrawCallList.Instance.DrawCalls.Count == 0)
            {
                errorMessage = ServerComms.Instance.AppBackgroundedErrorMessage;
                return false;
            }

            // The server's breakpoint is clamped to the number of profile lists, and 0 means the
            // last draw call. With 250 draw calls and 250 profile lists, a breakpoint of 0 becomes
            // 250 and a breakpoint of 300 also becomes 250.
            if (stats.Breakpoint > DrawCallList.Instance.ProfileDataList.Count)
            {
                stats.Breakpoint = (uint)DrawCallList.Instance.ProfileDataList.Count;
            }
            // Default to the last draw call
            if (stats.Breakpoint == 0)
            {
                stats.Breakpoint = (uint)DrawCallList.Instance.DrawCalls.Count;
            }

            // Builds three lists with one entry per profile list: the current GPU time (added only
            // when a current profile exists), whether that current profile is the base one, and
            // whether more than one profile exists. The three feed the bar graph and its markers.
            int count = DrawCallList.Instance.ProfileDataList.Count;
            gpuTimeList = new List<double>(count);
            List<bool> hasCustomBaseList = new List<bool>(count);
            List<bool> hasLinkedDataList = new List<bool>(count);
            for (int i = 0; i < count; ++i)
            {
                DrawCallProfileDataList list = DrawCallList.Instance.ProfileDataList[i];
                if (list.Current != null)
                {
                    gpuTimeList.Add(list.Current.GpuTimeValue);
                }
                hasCustomBaseList.Add(list.CurrentIsBase);
                hasLinkedDataList.Add(list.Count > 1);
            }

            // set bar graph data;
            bool success = drawCallSlider.SetBarGraphDataAndRefresh(hasCustomBaseList, hasLinkedDataList, DrawCallList.Instance.DrawCalls.Count, gpuTimeList);
            // When the slider rejects the data, the error is shown only the first time. One 0.0
            // per draw call is then appended to whatever gpuTimeList already holds.
            if (!success)
            {
                if (!errorWithGPUTime)
                {
                    ThreadSafeReportError("The GPU timing information for the draw calls in this frame cannot be found. The GPU timings displayed will be incorrect, and profiling of draw calls has been disabled.", string.Empty);
                    errorWithGPUTime = true;  // prevent displaying of the error multiple times...
                }

                for (int i = 0, e = DrawCallList.Instance.DrawCalls.Count; i < e; ++i)
                {
                    gpuTimeList.Add(0.0);
                }
            }

            // DisplaySliderControl is on only when no profile data exists at all.
            if (DrawCallList.Instance.ProfileDataList.Count == 0)
            {
                drawCallSlider.DisplaySliderControl = true;
            }
            else
            {
                drawCallSlider.DisplaySliderControl = false;
            }

            // A forced update is kept only when the slider already sits on the breakpoint.
            // Assigning a different value raises ValueChanged on its own; assigning the same value
            // does not, so the handler is then called by hand below.
            if (forceBreakPointUpdate && drawCallSlider.Value != stats.Breakpoint)
            {
                forceBreakPointUpdate = false;
            }

            drawCallSlider.Value = (int)stats.Breakpoint;

            // force an update of the drawCall info if the bp is the same
            if (forceBreakPointUpdate == true)
            {
                FrameSelector_ValueChanged(drawCallSlider, new System.EventArgs());
            }

            return true;
        } // end UpdateSliderValues

        //---------------------------------------------------------------------
        public void ServerFeatureSelected(ServerFeature serverFeature)
        {
            // Tree clicks and the HUD button both come here. An already open viewer is only
            // activated.
            OpenOrUpdateViewer(serverFeature, true);
        } // end ServerFeatureSelected
        
        //---------------------------------------------------------------------
        public override bool UpdateView(out string errorMessage)
        {
            string currentAPI;
            try
            {
              // ProcessInfo may be missing between connections. Any exception here ends the update
              // as failed with an empty message.
              currentAPI = ConnectionManager.Instance.ProcessInfo.API;
            }
            catch (Exception)
            {
              errorMessage = string.Empty;
              return false;
            }

            // A new API invalidates the pipeline, the stage layouts and every open viewer. All
            // views close, and both the pipeline and the default layout are reloaded.
            if (currentAPI != lastLoadedAPI)
            {
                CloseAllViews();
                loadDefaultLayout = true;
                updatePipelineUI = true;
                lastLoadedAPI = currentAPI;
            }

            if (updatePipelineUI)
            {
                // The flag is cleared only after success, so a failed pipeline fetch is retried by
                // the next UpdateView.
                if (UpdatePipelineUI(out errorMessage))
                {
                    updatePipelineUI = false;
                }
                else
                {
                    return false;
                }
            }

            // Must be set before UpdatePerfMarkerUI, which asks it for the API's draw function
            // names.
            APIHighlightFactory apiHighlightFactory = new APIHighlightFactory();
            apiHighlight = apiHighlightFactory.APIHighlight(currentAPI);

            // The tree is rebuilt first. The slider reload then forces a breakpoint update even
            // when the draw call did not change, so the viewers show the new capture.
            bool updated = UpdatePerfMarkerUI(out errorMessage);
            if (updated)
            {
                updated = UpdateSliderValues(ServerComms.Instance, out errorMessage, true);
            }

            return updated;
        } // end UpdateView

        //---------------------------------------------------------------------
        public void ShowDocument(FeatureViewer fv, DockState dockState)
        {
            // Docks a viewer directly in the given dock state of this form's panel.
            fv.Show(this.fdDockPanel, dockState);
        }

        //---------------------------------------------------------------------
        public void ShowDocument(FeatureViewer fv, FeatureViewer owner, DockStyle style)
        {
            // Opens the viewer as a document, then docks it beside the owner's pane on the given
            // side. If the owner is not in this panel, nothing is shown.
            foreach (IDockContent content in fdDockPanel.Contents)
            {
              if (content.DockHandler.Content == owner)
              {
                fv.Show(this.fdDockPanel, DockState.Document);
                fv.DockTo(content.DockHandler.Pane, style, 0);
                return;
              }
            }
        }

        //---------------------------------------------------------------------
        public void RegisterDebugViewer(ServerFeature feature, FeatureViewer debugViewer)
        {
            // The close handler is attached before the add. A duplicate Uid makes SortedList.Add
            // throw, and the message only reaches the status bar.
            debugViewer.FormClosed += DebugViewer_FormClosed;
            try
            {
                debugViewers.Add(feature.Uid, debugViewer);
            }
            catch (Exception ex)
            {
                MainForm.Instance.StatusBarText = ex.Message;
            }
        } // end RegisterDebugViewer

        //---------------------------------------------------------------------
        public int GetActiveDrawCall()
        {
            return drawCallSlider.Value;
        } // end GetActiveDrawCall

        //---------------------------------------------------------------------
        public void SetDrawCallSelectEnable(bool enabled)
        {
            SliderEnable = enabled;
        } // end SetDrawCallSelectEnable

        //---------------------------------------------------------------------
        public void DebugViewer_FormClosed(Object sender, FormClosedEventArgs e)
        {
            // Removes the closed viewer from debugViewers by its feature's Uid. A sender that is
            // not a FeatureViewer is reported.
            FeatureViewer fv = sender as FeatureViewer;
            if (fv == null)
            {
                ThreadSafeReportError("Invalid FeatureViewer being closed in debugger.", String.Empty);
                return;
            }
            UnregisterDebugViewer(fv.ServerFeature);
        } // end DebugViewer_FormClosed

        //---------------------------------------------------------------------
        public void UpdateOpenViewers(bool forceDrawCallCacheReset)
        {
            // Works in two passes. First every viewer drops its pending server requests, with
            // exceptions ignored. Then each viewer is asked to update; a viewer's failure is
            // reported and the rest still update.
            if (forceDrawCallCacheReset)
            {
                ServerComms.Instance.DrawCallCacheReset();
            }

            string reason;
            

            // Disable all serverside updateviews,
            // remove all the current requests
            foreach (FeatureViewer fv in debugViewers.Values)
            {
                try
                {
                    fv.DisableDuringUpdate();
                }
                catch (Exception)
                {
                }
                
            }
            

            // Just update all the debug viewers
            foreach (FeatureViewer fv in debugViewers.Values)
            {
                if (!fv.UpdateView(out reason))
                {
                    ThreadSafeReportError(reason, String.Empty);
                }
            }
        } // end UpdateOpenViewers

        //--------------------------------------------------------------------------
        public void OpenOrUpdateViewer(ServerFeature serverFeature, bool forceUpdate)
        {
            // Activates the open viewer for this feature, or creates one from registeredViewers
            // when none is open.
            if (serverFeature == null)
            {
                ThreadSafeReportError("Cannot open or update viewer for ServerFeature: null", String.Empty);
                return;
            }

            // Try to find it in our open debug viewer plugins first
            FeatureViewer foundViewer;
            if (FindDebugViewer(serverFeature, out foundViewer))
            {
                foundViewer.Activate();
            }
            else
            {
                // Look it up in the registered list of viewers
                string viewerName;
                // Features with no registered viewer are skipped without any message.
                if (!registeredViewers.TryGetValue(serverFeature.Name.ToLower(), out viewerName))
                {
                    // GPS2: We can't assume all servr features have a HTML UI
                    return;
                }

                OpenViewer(viewerName, serverFeature);
            }
        } // end OpenOrUpdateViewer

        //---------------------------------------------------------------------
        public FeatureViewer OpenViewer(string viewerTypeName, ServerFeature serverFeature)
        {
            // open our viewer using reflection
            try
            {
                string reason;
                // Creates "Client.<name>" through its parameterless constructor; a null assembly
                // name makes Activator search the executing assembly. Any exception, including an
                // unknown type, is reported as a generic creation error, and null is returned.
                FeatureViewer fv = System.Activator.CreateInstance(null, "Client." + viewerTypeName).Unwrap() as FeatureViewer;
                if (fv == null)
                {
                    ThreadSafeReportError("Error, FeatureViewer type was not derived from FeatureViewer.", string.Empty);
                    return null;
                }
                // The viewer is returned even when opening failed; the reason has already been
                // shown.
                if (!OpenDebugViewer(fv, serverFeature, out reason))
                {
                    ThreadSafeReportError(reason, string.Empty);
                }
                return fv;
            }
            catch
            {
                ThreadSafeReportError(string.Format("Error, unable to create viewer class {0}.", viewerTypeName), string.Empty);
            }
            return null;
        } // end OpenViewer

        //---------------------------------------------------------------------
        public FeatureViewer OpenShaderDebugger(string viewerTypeName, ServerFeature serverFeature, CodeViewer codeViewer)
        {
            // open our viewer using reflection
            try
            {
                string reason;
                // Same creation path as OpenViewer, but the viewer is opened through
                // OpenShaderDebugViewer with the code viewer whose mode it copies.
                FeatureViewer fv = System.Activator.CreateInstance(null, "Client." + viewerTypeName).Unwrap() as FeatureViewer;
                if (fv == null)
                {
                    ThreadSafeReportError("Error, FeatureViewer type was not derived from FeatureViewer.", string.Empty);
                    return null;
                }
                if (!OpenShaderDebugViewer(fv, serverFeature, out reason, codeViewer))
                {
                    ThreadSafeReportError(reason, string.Empty);
                }
                return fv;
            }
            catch
            {
                ThreadSafeReportError(string.Format("Error, unable to create viewer class {0}.", viewerTypeName), string.Empty);
            }
            return null;
        } // end OpenShaderDebugger

        //---------------------------------------------------------------------
        public FeatureViewer OpenModalAPV(string viewerTypeName, ServerFeature serverFeature, AdvancedPictureViewer apv, string GpuIndex)
        {
            // open our viewer using reflection
            try
            {
                string reason;
                // Same creation path as OpenViewer, but the viewer is opened through
                // OpenModalAPVViewer with the picture viewer to bind and the GPU index.
                FeatureViewer fv = System.Activator.CreateInstance(null, "Client." + viewerTypeName).Unwrap() as FeatureViewer;
                if (fv == null)
                {
                    ThreadSafeReportError("Error, FeatureViewer type was not derived from FeatureViewer.", string.Empty);
                    return null;
                }
                if (!OpenModalAPVViewer(fv, serverFeature, out reason, apv, GpuIndex))
                {
                    ThreadSafeReportError(reason, string.Empty);
                }
                return fv;
            }
            catch
            {
                ThreadSafeReportError(string.Format("Error, unable to create viewer class {0}.", viewerTypeName), string.Empty);
            }
            return null;
        } // end OpenModelAPV
        
        //---------------------------------------------------------------------
        public bool OpenDebugViewer(FeatureViewer fv, ServerFeature sf, out string errorMessage, bool dock = true)
        {
            // Prepares, initializes and updates the viewer, registers it, then shows it as its
            // display mode asks. Returns false when the feature is null, when showing throws, or
            // when the first update fails; in that last case the viewer is neither registered nor
            // shown.
            if (sf == null)
            {
                errorMessage = "ServerFeature cannot be null.";
                return false;
            }

            fv.PrepareWindow(this, sf);
            // UpdateView overwrites InitializeView's message, and only UpdateView's result decides
            // the outcome.
            fv.InitializeView(out errorMessage);
            if (!fv.UpdateView(out errorMessage))
            {
                return false;
            }

            // Registered before showing, so a modal viewer that closes inside ShowDialog is
            // already in the list to be unregistered.
            RegisterDebugViewer(sf, fv);

            try
            {

              ClientWindow.CWDisplayMode mode = fv.GetDisplayMode();
              switch (mode)
              {
                  case ClientWindow.CWDisplayMode.DOCKABLE_DOCUMENT:
                      // A layout being loaded docks the viewer itself (docked twice, Mono made its windows twice).
                      if (!dock)
                      {
                          // When dock is false, the layout being loaded places the viewer itself,
                          // so here it is only registered.
                          break;
                      }
                      // Prefers the first dock window with no visible pane. Otherwise the viewer
                      // is docked into the largest existing pane, split to the right when that
                      // pane is wider than it is tall and to the bottom otherwise; a 600×300 pane
                      // splits right. With no content at all, the viewer stays a plain document.
                      DockState dockState = FindAvailableDockSite(this.fdDockPanel);
                      if (dockState != DockState.Unknown)
                      {
                        fv.Show(this.fdDockPanel, dockState);
                      }
                      else
                      {
                        DockPane bestPane = FindBestDockSite(this.fdDockPanel);
                        fv.Show(this.fdDockPanel, DockState.Document);
                        if (bestPane != null)
                        {
                          fv.DockTo(bestPane, bestPane.Width > bestPane.Height? DockStyle.Right
                                                                              : DockStyle.Bottom, 0);
                        }
                      }
                      fv.Activate();
                      break;
                  case ClientWindow.CWDisplayMode.MODAL_DIALOG:
                      // Modal viewers take 90% of the main form's size and are offset by 5% on
                      // each axis, which centres them. A 1000×800 main form at (100, 50) gives a
                      // 900×720 dialog at (150, 90).
                      fv.Width = (int)(MainForm.Instance.Width * 0.9f);
                      fv.Height = (int)(MainForm.Instance.Height * 0.9f);

                      Point fvLoc = MainForm.Instance.Location;
                      fvLoc.X += (int)(MainForm.Instance.Width * 0.05f);
                      fvLoc.Y += (int)(MainForm.Instance.Height * 0.05f);
                      fv.Location = fvLoc;

                      fv.ShowDialog(MainForm.Instance);
                      break;
                  default:
                      break;
              } // end switch (ClientWindow.GetDisplayMode(fv))
            }
            catch (Exception e)
            {
                ThreadSafeReportError(e.ToString(), string.Empty);
                return false;
            }

            return true;
        } // end OpenDebugViewer

        //---------------------------------------------------------------------
        public bool OpenShaderDebugViewer(FeatureViewer fv, ServerFeature sf, out string errorMessage, CodeViewer codeViewer)
        {
            if (sf == null)
            {
                errorMessage = "ServerFeature cannot be null.";
                return false;
            }

            // Same sequence as OpenDebugViewer, but the viewer is never added to debugViewers, and
            // a dockable one always opens as a document.
            fv.PrepareWindow(this, sf);
            fv.InitializeView(out errorMessage);
            if (!fv.UpdateView(out errorMessage))
            {
                return false;
            }

            try
            {

                ClientWindow.CWDisplayMode mode = fv.GetDisplayMode();
                switch (mode)
                {
                    case ClientWindow.CWDisplayMode.DOCKABLE_DOCUMENT:
                        fv.Show(this.fdDockPanel, DockState.Document);
                        fv.Activate();
                        break;
                    case ClientWindow.CWDisplayMode.MODAL_DIALOG:
                        fv.Width = (int)(MainForm.Instance.Width * 0.9f);
                        fv.Height = (int)(MainForm.Instance.Height * 0.9f);

                        Point fvLoc = MainForm.Instance.Location;
                        fvLoc.X += (int)(MainForm.Instance.Width * 0.05f);
                        fvLoc.Y += (int)(MainForm.Instance.Height * 0.05f);
                        fv.Location = fvLoc;
                        // Only a ShaderDebuggerDialog takes the code viewer's mode, so codeViewer
                        // is read only in that case.
                        ShaderDebuggerDialog shaderDebuggerDialog = fv as ShaderDebuggerDialog;
                        if (shaderDebuggerDialog != null)
                        {
                            shaderDebuggerDialog.Mode = codeViewer.Mode;
                        }
                        fv.ShowDialog(MainForm.Instance);
                        break;
                    default:
                        break;
                } // end switch (ClientWindow.GetDisplayMode(fv))
            }
            catch (Exception e)
            {
                ThreadSafeReportError(e.ToString(), string.Empty);
                return false;
            }

            return true;
        } // end OpenShaderDebugViewer

        //---------------------------------------------------------------------
        public bool OpenModalAPVViewer(FeatureViewer fv, ServerFeature sf, out string errorMessage, AdvancedPictureViewer apv, string GpuIndex)
        {
            if (sf == null)
            {
                errorMessage = "ServerFeature cannot be null.";
                return false;
            }

            // Same sequence as OpenShaderDebugViewer; this viewer is not registered in
            // debugViewers either.
            fv.PrepareWindow(this, sf);
            // The GPU index is set before InitializeView and UpdateView run. The picture to bind
            // is passed only in the modal case.
            if (fv as AdvancedPictureViewer != null)
            {
                ((AdvancedPictureViewer)fv).GpuIndex = GpuIndex;
            }
            fv.InitializeView(out errorMessage);
            if (!fv.UpdateView(out errorMessage))
            {
                return false;
            }
            try
            {
              ClientWindow.CWDisplayMode mode = fv.GetDisplayMode();
              switch (mode)
              {
                  case ClientWindow.CWDisplayMode.DOCKABLE_DOCUMENT:
                      fv.Show(this.fdDockPanel, DockState.Document);
                      fv.Activate();
                      break;
                  case ClientWindow.CWDisplayMode.MODAL_DIALOG:
                      fv.Width = (int)(MainForm.Instance.Width * 0.9f);
                      fv.Height = (int)(MainForm.Instance.Height * 0.9f);

                      Point fvLoc = MainForm.Instance.Location;
                      fvLoc.X += (int)(MainForm.Instance.Width * 0.05f);
                      fvLoc.Y += (int)(MainForm.Instance.Height * 0.05f);
                      fv.Location = fvLoc;

                      if (fv as AdvancedPictureViewer != null)
                      {
                          ((AdvancedPictureViewer)fv).BindAPV(apv);
                      }

                      fv.ShowDialog(MainForm.Instance);
                      break;
                  default:
                      break;
              } // end switch (ClientWindow.GetDisplayMode(fv))
            }
            catch (Exception e)
            {
                ThreadSafeReportError(e.ToString(), string.Empty);
                return false;
            }
            return true;

        } // end OpenModalAPVViewer
        
        //---------------------------------------------------------------------
        public ServerFeature GetServerFeatureFromPath(string path)
        {
            // Remove local '/' if present, as it denotes local 
            // server feature
            // (and we don't have a global server feature or a local one, so just chop it off if its present)
            if (path.StartsWith("/"))
            {
                // A single leading '/' is removed. The first top-level feature whose subtree
                // resolves the path wins.
                path = path.Substring(1);
            }
            // Loop through our server features looking for a path match
            foreach (ServerFeature feature in frameDebuggerFeatures)
            {
                ServerFeature serverFeature = feature.GetChildServerFeatureFromPath(path);
                if (serverFeature != null)
                {
                    return serverFeature;
                }
            }
            return null;
        } // end GetServerFeatureByPath

        //---------------------------------------------------------------------
        public ServerFeature GetServerFeatureByIDandName(string id, string name)
        {
            // Loop through our server features looking for a path match
            foreach (ServerFeature feature in frameDebuggerFeatures)
            {
                // Depth-first search over each top-level feature in turn. The first feature whose
                // Id and Name both match exactly is returned.
                ServerFeature serverFeature = GetServerFeatureByID(feature, id, name);
                if (serverFeature != null)
                {
                    return serverFeature;
                }
            }
            return null;
        } // end GetServerFeatureByIDandName

        //---------------------------------------------------------------------
        public override void GPS2Enabled(bool enabled)
        {
            // Frame debugger is critical
            this.Enabled = enabled;
        } // end GPS2Enabled

        //---------------------------------------------------------------------
        public override void GPS2OnConnect(bool connected)
        {
            // Pass to our open children
            foreach (FeatureViewer fv in debugViewers.Values)
            {
                // Children hear about the connection change first. On disconnect, the
                // frame-debugger layer is popped only when the setting asks for it and the form is
                // still enabled, and then the form is disabled. A connect changes nothing else
                // here.
                fv.GPS2OnConnect(connected);
            }

            // Pop off the server stack
            if (!connected)
            {
                if (GlobalSettings.Instance.GetBoolData("RestoreStateOnDisconnect") && this.Enabled)
                {
                    ServerStack.Instance.PopLayerIfFound(LayerEnum.FrameDebugger);
                }
                GPS2Enabled(connected);
            }
        } // end GPS2OnConnect

        //---------------------------------------------------------------------
        public override void GPS2OnPause(PauseEventArgs e)
        {
            // Transitions out of the Inactive state are ignored entirely, children included.
            if (e.PreviousState == TimeControlStateValue.Inactive)
            {
                return;
            }

            // Pass to our open children
            foreach (FeatureViewer fv in debugViewers.Values)
            {
                fv.GPS2OnPause(e);
            }

            string errorMessage;
            // Paused means a frame has been captured: the form is enabled, the view refreshed and
            // the HUD settings sent again. Any other new state pops the layer and disables the
            // form.
            if (e.NewState == TimeControlStateValue.Paused)
            {
                // We are capturing. Enabled first: under Mono a disabled form ignores Close, and
                // after a new connection the update closes the viewers of the old API.
                GPS2Enabled(true);
                // Any error from UpdateView is dropped here.
                UpdateView(out errorMessage);
                SyncServerHUDSettings();
            }
            else
            {
                // We are playing
                ServerStack.Instance.PopLayerIfFound(LayerEnum.FrameDebugger);
                GPS2Enabled(false);
            }
        } // end GPS2OnPause
        //---------------------------------------------------------------------
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // left-right arrow keys don't generate a 256 message, but does generate a 257 one when key is released...which overrides our event ;_;
            if( msg.Msg == 256 && drawCallSlider.Enabled && CaptureArrowKeys )
            {
                // Ctrl+Right moves to the first later draw call whose PerfMarker hash differs from
                // the current one, or to the last draw call. The slider is 1-based and the list
                // 0-based, so draw call n is dcs[n-1]. The search starts on the current call,
                // which never differs. From 10, with calls 10–12 in one marker and 13 in another,
                // the slider goes to 13.
                if(keyData == (Keys.Right | Keys.Control))
                {
                    //get the prev drawcalls PerfMarker, if any
                    List<DrawCallInfo> dcs = DrawCallList.Instance.DrawCalls;

                    string prevPerfMarker = string.Empty;
                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("PerfMarker"))
                    {
                        prevPerfMarker = dcs[drawCallSlider.Value - 1].Hashes["PerfMarker"];
                    }

                    //start searching where we are and get the first dc with a different PerfMarker
                    for(int i = drawCallSlider.Value - 1; i < dcs.Count; ++i)
                    {
                        string currPerfMarker = string.Empty;
                        if(dcs[i].Hashes.ContainsKey("PerfMarker"))
                        {
                            currPerfMarker = dcs[i].Hashes["PerfMarker"];
                        }

                        //set bp to index + 1 (as drawcalls start at 1 in the app and 0 in the lists)
                        if(currPerfMarker != prevPerfMarker)
                        {
                            drawCallSlider.Value = i + 1;
                            return true;
                        }
                    }

                    drawCallSlider.Value = drawCallSlider.Maximum;
                    return true;
                }

                // Ctrl+Left walks back from the current call and stops at the nearest earlier draw
                // call whose marker differs. That is the last call of the previous marker's run,
                // not its first. From 10, with calls 6–10 in marker B and call 5 in A, the slider
                // goes to 5. The walk ends at list index 1 and then falls back to Minimum.
                if(keyData == (Keys.Left | Keys.Control))
                {
                    //get the drawcalls PerfMarker, if any
                    List<DrawCallInfo> dcs = DrawCallList.Instance.DrawCalls;

                    string prevPerfMarker = string.Empty;
                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("PerfMarker"))
                    {
                        prevPerfMarker = dcs[drawCallSlider.Value - 1].Hashes["PerfMarker"];
                    }

                    //start searching where we are and get the first dc with a different PerfMarker
                    for(int i = drawCallSlider.Value - 1; i > 0; --i)
                    {
                        string currPerfMarker = string.Empty;
                        if(dcs[i].Hashes.ContainsKey("PerfMarker"))
                        {
                            currPerfMarker = dcs[i].Hashes["PerfMarker"];
                        }

                        //set bp to index + 1 (as drawcalls start at 1 in the app and 0 in the lists)
                        if(currPerfMarker != prevPerfMarker)
                        {
                            drawCallSlider.Value = i + 1;
                            return true;
                        }
                    }

                    drawCallSlider.Value = drawCallSlider.Minimum;
                    return true;
                }

                // Shift+Right runs the same search as Ctrl+Right, but the key is the RT, FBO,
                // Depth and Stencil hashes joined in that order, so a change in any one of the
                // four counts as a new target.
                if(keyData == (Keys.Right | Keys.Shift))
                {
                    //get the drawcalls render targets, if any
                    List<DrawCallInfo> dcs = DrawCallList.Instance.DrawCalls;

                    string prevRT = string.Empty;
                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("RT"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["RT"];
                    }

                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("FBO"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["FBO"];
                    }

                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("Depth"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["Depth"];
                    }

                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("Stencil"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["Stencil"];
                    }

                    //start searching where we are and get the first dc with different render targets
                    for(int i = drawCallSlider.Value - 1; i < dcs.Count; ++i)
                    {
                        string rt = string.Empty;
                        if(dcs[i].Hashes.ContainsKey("RT"))
                        {
                            rt += dcs[i].Hashes["RT"];
                        }

                        if(dcs[i].Hashes.ContainsKey("FBO"))
                        {
                            rt += dcs[i].Hashes["FBO"];
                        }

                        if(dcs[i].Hashes.ContainsKey("Depth"))
                        {
                            rt += dcs[i].Hashes["Depth"];
                        }

                        if(dcs[i].Hashes.ContainsKey("Stencil"))
                        {
                            rt += dcs[i].Hashes["Stencil"];
                        }

                        //set bp to index + 1 (as drawcalls start at 1 in the app and 0 in the lists)
                        if(rt != prevRT)
                        {
                            drawCallSlider.Value = i + 1;
                            return true;
                        }
                    }

                    drawCallSlider.Value = drawCallSlider.Maximum;
                    return true;
                }

                // Shift+Left is the backwards counterpart of Shift+Right and uses the same
                // stopping rule as Ctrl+Left.
                if(keyData == (Keys.Left | Keys.Shift))
                {
                    //get the drawcalls render targets, if any
                    List<DrawCallInfo> dcs = DrawCallList.Instance.DrawCalls;

                    string prevRT = string.Empty;
                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("RT"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["RT"];
                    }

                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("FBO"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["FBO"];
                    }

                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("Depth"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["Depth"];
                    }

                    if(dcs[drawCallSlider.Value - 1].Hashes.ContainsKey("Stencil"))
                    {
                        prevRT += dcs[drawCallSlider.Value - 1].Hashes["Stencil"];
                    }

                    //start searching where we are and get the first dc with different render targets
                    for(int i = drawCallSlider.Value - 1; i > 0; --i)
                    {
                        string rt = string.Empty;
                        if(dcs[i].Hashes.ContainsKey("RT"))
                        {
                            rt += dcs[i].Hashes["RT"];
                        }

                        if(dcs[i].Hashes.ContainsKey("FBO"))
                        {
                            rt += dcs[i].Hashes["FBO"];
                        }

                        if(dcs[i].Hashes.ContainsKey("Depth"))
                        {
                            rt += dcs[i].Hashes["Depth"];
                        }

                        if(dcs[i].Hashes.ContainsKey("Stencil"))
                        {
                            rt += dcs[i].Hashes["Stencil"];
                        }

                        //set bp to index + 1 (as drawcalls start at 1 in the app and 0 in the lists)
                        if(rt != prevRT)
                        {
                            drawCallSlider.Value = i + 1;
                            return true;
                        }
                    }

                    drawCallSlider.Value = drawCallSlider.Minimum;
                    return true;
                }

                // Plain arrows step by one and stop at the slider's bounds. The key is consumed
                // even at a bound.
                if(keyData == Keys.Right)
                {
                    if(drawCallSlider.Value < drawCallSlider.Maximum)
                    {
                        drawCallSlider.Value += 1;
                    }

                    return true;
                }
                if(keyData == Keys.Left)
                {
                    if(drawCallSlider.Value > drawCallSlider.Minimum)
                    {
                        drawCallSlider.Value -= 1;
                    }
                    return true;
                }

            }
            // Other keys, and arrows while capture is off or the slider is disabled, get default
            // handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        //---------------------------------------------------------------------
        protected void RecursePipelineToUI(ServerFeature parentSf, ref TreeNode parentTn)
        {
            // Our server uses a set hierarchy from client to server, we don't retain that same hierarchy server side,
            // so we need to iterate back over our client hierarchy to set up parent child relationships.
            foreach (ServerFeature sf in parentSf.ChildFeatures)
            {
                // The parent of any child named "Shader" is recorded as a shader stage, whether or
                // not either feature is displayed.
                if (sf.Name == "Shader")
                {
                    shaderStageFeatures.Add(parentSf);
                }

                // only create if visible....
                if (sf.Display)
                {
                    // only create a tree node if it isnt the HUD Controls option
                    if (sf.DisplayName == "HUD Controls")
                    {
                        // The HUD Controls feature gets no tree node, and its children are not
                        // walked.
                        hudControlsServerFeature = sf;
                    }
                    else
                    {
                        // Each displayed feature becomes a tree node tagged with its feature,
                        // which TreeView1_NodeMouseClick reads back. A feature that is not
                        // displayed gets no node, but its children are walked with the same
                        // parent, so they attach to the nearest displayed ancestor.
                        TreeNode childTn = new TreeNode(sf.DisplayName);
                        childTn.Tag = sf;
                        parentTn.Nodes.Add(childTn);

                        // Features with a stage type become 30×30 stage buttons labelled with
                        // their Id, and only those Ids go into pipelineStages.
                        if (sf.StageType != ServerFeature.PipelineStageType.None)
                        {
                            pipelineStages.Add(sf.Id);
                            graphicalStageControl.AddStageButton(sf.Id, new System.Drawing.Size(30, 30), (sf.StageType == ServerFeature.PipelineStageType.Connected));
                        }
                        else
                        {
                            string viewerName;
                            if (registeredViewers.TryGetValue(sf.Name.ToLower(), out viewerName))
                            {
                                // Picture and slot viewers are gathered under Resources. The flag
                                // marks the picture-viewer ones.
                                if (viewerName == SlotViewerName || viewerName == APVViewerName)
                                {
                                    resourcesFeature.AddFeature(sf, viewerName == APVViewerName);
                                }

                                // Add any viewer with a samplers.xml or shaderlinkage.xml url to the additional features
                                // list, so it gets displayed in the properties viewer
                                if (sf.Url.Contains("samplers.xml")
                                    || sf.Url.Contains("shaderlinkage.xml")
                                    )
                                {
                                    // Sampler, shader-linkage, render-state and index-buffer XML
                                    // features are gathered under Properties, matched by
                                    // substrings of their URL.
                                    propertiesFeature.AddFeature(sf, false);
                                }

                                if (sf.Url.Contains("RenderStates.xml") || sf.Url.Contains("renderstates.xml"))
                                {
                                    propertiesFeature.AddFeature(sf, false);
                                }

                                if (sf.Url.Contains("IndexBuffer.xml"))
                                {
                                    propertiesFeature.AddFeature(sf, false);
                                }
                            }
                        }


                        // Recurse with the new node as the parent.
                        RecursePipelineToUI(sf, ref childTn);
                    }
                }
                else
                {
                    // We need to recurse! down the entire serverfeature tree until we find a displayable item to roll up to this parent
                    RecursePipelineToUI(sf, ref parentTn);
                }

            }
        } // end RecursePipelineToUI

        //---------------------------------------------------------------------
        protected void ConvertPipelineToUI(ref List<ServerFeature> pipelineFeatures)
        {
           

            // Result from pipelineFeatures query. Convert to UI to show pipeline
            // First, tree

            // we rebuild from scratch, so clear any existing nodes
            tree.Nodes.Clear();
            // Everything derived from the pipeline is reset, since it is rebuilt from scratch each
            // time.
            graphicalStageControl.Clear();
            lastLoadedStageLayout = string.Empty;
            pipelineStages.Clear();
            hudControlsServerFeature = null;
            // Fresh Resources and Properties features with placeholder URLs. Their names match the
            // "resources" and "properties" entries in registeredViewers.
            resourcesFeature = new ResourcesServerFeature();
            resourcesFeature.DisplayName = "Resources";
            resourcesFeature.Name = "Resources";
            resourcesFeature.Url = "resources_NO_URL";
            resourcesFeature.Display = true;
            resourcesFeature.Id = "None";
            propertiesFeature = new PropertiesServerFeature();
            propertiesFeature.DisplayName = "Properties";
            propertiesFeature.Name = "Properties";
            propertiesFeature.Url = "properties_NO_URL";
            propertiesFeature.Display = true;
            propertiesFeature.Id = "None";
            
            // Hack? add resources to the frame debugger's child features
            foreach (ServerFeature sf in pipelineFeatures)
            {
                // Inserted into the first displayed FrameDebugger feature's own child list:
                // Properties first, then Resources in front of it, so they lead its subtree in
                // that order. The feature list is fetched anew before each call, so they are never
                // inserted twice.
                if (sf.Display && sf.Name == "FrameDebugger")
                {
                    sf.ChildFeatures.Insert(0, propertiesFeature);
                    sf.ChildFeatures.Insert(0, resourcesFeature);
                    break;
                }
            }

            // Only displayed top-level features become root nodes.
            foreach (ServerFeature sf in pipelineFeatures)
            {
              // only create if visible....
              if (sf.Display)
              {
                    TreeNode parentTn = new TreeNode(sf.DisplayName);
                    parentTn.Tag = sf;
                    RecursePipelineToUI(sf, ref parentTn);
                    tree.Nodes.Add(parentTn);
              }
            }
        } // end ConvertPipelineToUI

        //---------------------------------------------------------------------
        bool IsShaderStage(string stageName)
        {
            // Stage buttons carry the feature Id as their text, so comparing Ids against a
            // button's text tells whether that stage has a shader.
            foreach (ServerFeature sf in shaderStageFeatures)
            {
                if (sf.Id == stageName)
                {
                    return true;
                }
            }

            return false;
        } // end IsShaderStage

        //---------------------------------------------------------------------
        ServerFeature GetServerFeatureByID(ServerFeature sf, string id, string name)
        {
            // Pre-order search: the feature itself is tested first, then each child subtree in
            // order.
            if (sf.Id.Equals(id) && sf.Name.Equals(name))
            {
                return sf;
            }

            foreach (ServerFeature t in sf.ChildFeatures)
            {
                ServerFeature newSf = GetServerFeatureByID(t, id, name);
                if (newSf != null)
                {
                    return newSf;
                }
            }

            return null;
        } // end GetServerFeatureByID

        //---------------------------------------------------------------------
        void UpdateGraphicStageControl()
        {
            // Enables a shader stage's button only when the current draw call has a hash for that
            // stage that is neither empty nor the platform's all-zero pointer. Every shader button
            // is disabled while the slider is outside 1..count. Other buttons are left as they
            // are.
            DrawCallInfo val = null;


            if ((DrawCallList.Instance.DrawCalls.Count >= drawCallSlider.Value) && (drawCallSlider.Value > 0))
            {
                val = DrawCallList.Instance.DrawCalls[(drawCallSlider.Value - 1)];
            }


            //set the correct zeros based upon platform..
            string zeroString = ConnectionManager.Instance.ProcessInfo.Platform == "Win64" ? "0x0000000000000000" : "0x00000000";
            // The zero pointer has 16 hex digits on Win64 and 8 elsewhere.
            foreach (StageEntity entity in graphicalStageControl.EntityList)
            {
                if (entity as StageButtonEntity != null)
                {
                    StageButtonEntity button = entity as StageButtonEntity;
                    if (IsShaderStage(button.Text))
                    {
                        if (val != null)
                        {
                            button.Enabled = (val.GetHashValue(button.Text) != string.Empty && val.GetHashValue(button.Text) != zeroString);
                        }
                        else
                        {
                            button.Enabled = false;
                        }
                    }
                }
            }
        } // end UpdateGraphicStageControl

        /// <summary>
        /// Keeps the slider in step with draw-call selections made elsewhere in the client.
        /// </summary>
        private void OnSelectedDrawCallChanged(int selectedDrawCall)
        {
            drawCallSlider.Value = selectedDrawCall;
        }

        /// <summary>
        /// Sends the new breakpoint asynchronously and restarts the debounce timer. A failed send
        /// clears the busy state and leaves the timer stopped, so no refresh follows.
        /// </summary>
        private void FrameSelector_ValueChanged(object sender, System.EventArgs e)
        {
            // Stops timer so we don't have old requests running while we send a new one
            timer.Stop();

            // Mark all windows busy while the new breakpoint is being sent
            SetAllWindowsBusyState(true);

            string result;

            // Sends event to our server for selecting a different BP
            if (ServerComms.Instance.SendSliderBreakpoint(out result, drawCallSlider.Value, ServerCommand.CommType.ASYNCH) == false)
            {
                ThreadSafeReportError(result, String.Empty);
                SetAllWindowsBusyState(false);
                return;
            }

            // Old timing commands belong to the previous breakpoint.
            CommsPerformanceSystem.Instance.ClearAllTimingCommands();

            // Update the drawcall text
            UpdateDrawCallText();

            // Restarting on every change pushes the refresh to 500 ms after the last change while
            // the user drags.
            timer.Start();

        } // end FrameSelector_ValueChanged

        /// <summary>
        /// drawCallIndex is 1-based, so its profile list is at index drawCallIndex - 1.
        /// </summary>
        private void ProfileDrawCall(int drawCallIndex, bool autoClickNewButton)
        {
            DrawCallProfileDataList previousProfilesForCall = (DrawCallProfileDataList)DrawCallList.Instance.ProfileDataList[drawCallIndex - 1];
            string profileViewText = string.Format("Drawcall {0} Profile", drawCallIndex);
            ProfileDrawCalls(previousProfilesForCall, profileViewText, autoClickNewButton);
        }

        private void ProfileDrawCalls(DrawCallProfileDataList previousProfiles, string profileViewText, bool autoClickNewButton, PerfMarkerData perfMarker = null)
        {
            // The dialog is created once and created again only after it was disposed. Its four
            // columns are added only on creation.
            if (profileSingleDeltaForm == null || profileSingleDeltaForm.IsDisposed)
            {
                // No previous profiles form exists, create one
                profileSingleDeltaForm = new ProfileDeltaSingleForm();
                profileSingleDeltaForm.NewProfileButtonClickEvent += ProfileDeltaNewProfileButton_Clicked;
                profileSingleDeltaForm.CellClickEvent += ProfileDeltaFormSingle_CellClickedEvent;
                profileSingleDeltaForm.DataViewTableSortedEvent += ProfileDeltaDataView_Sorted;
                profileSingleDeltaForm.DataViewTableOnShownEvent += ProfileSingleDeltaForm_DataViewTableOnShownEvent;

                System.Data.DataTable profileTable = profileSingleDeltaForm.ProfileTable;

                profileTable.Columns.Add("Profile Name");
                profileTable.Columns.Add("GPU Time (ms)");
                profileTable.Columns.Add("Num of Runs");
                profileTable.Columns.Add("Std Dev");
            }

            // populate form
            DataTable profileTable2 = profileSingleDeltaForm.ProfileTable;
            // Rows are rebuilt from the given list each time, with times and deviations shown to
            // three decimals.
            profileTable2.Clear();
            for (int j = 0; j < previousProfiles.Count; ++j)
            {
                DrawCallProfileDataList.DrawCallProfileData profInfo = previousProfiles[j];
                profileSingleDeltaForm.AddRow(new object[] { profInfo.ProfileName,
                    String.Format("{0:0.000}",profInfo.GpuTimeValue),
                    profInfo.NumOfRun,
                    string.Format("{0:0.000}",profInfo.StdDev) });
            }
            // set form title;
            profileSingleDeltaForm.Text = profileViewText;
            // move profile form location to inside of the client window and in such a way that
            // the cursor is in the middle of the form.
            Point pt = this.PointToScreen(this.Location);
            // Centres the dialog on the cursor, then clamps it, axis by axis, inside the rectangle
            // that starts at pt and has this form's size. Finally the dialog is raised by 130
            // pixels. For example, a 400-wide dialog with the cursor at x = 100 would start at
            // -100 and is clamped to the rectangle's left edge.
            int cltwHeight = this.Height; // client window height
            int cltwWidth = this.Width; // client window width
            int frmHeight = profileSingleDeltaForm.Height;
            int frmWidth = profileSingleDeltaForm.Width;
            int cltwTop = pt.X;
            int cltwLeft = pt.Y;
            int newFrmX = Cursor.Position.X - frmWidth / 2;
            int newFrmY = Cursor.Position.Y - frmHeight / 2;

            if (newFrmX < cltwTop)
            {
                newFrmX = cltwTop;
            }
            else
            {
                int cltwRight = pt.X + cltwWidth;
                if (newFrmX + frmWidth > cltwRight)
                {
                    newFrmX = cltwRight - frmWidth;
                }
            }

            if (newFrmY < cltwLeft)
            {
                newFrmY = cltwLeft;
            }
            else
            {
                int cltwBottom = pt.Y + cltwHeight;
                if (newFrmY + frmHeight > cltwBottom)
                {
                    newFrmY = cltwBottom - frmHeight;
                }
            }

            newFrmY -= 130;
            profileSingleDeltaForm.DesktopLocation = new Point(newFrmX, newFrmY);

            // Save the call thats being profiled
            currentDrawCallProfileList = previousProfiles;
            // Saved before showing, because the dialog's handlers read these two fields.
            currentlyProfiledPerfMarker = perfMarker;

            // Show new form
            // The forms auto close on losing focus so dont try to show unnecessarily
            if (profileSingleDeltaForm.Visible == false)
            {
                // With auto-click, a new profile starts at once. The "Profile" menu items ask for
                // that; the "Previous Profiles" items do not.
                profileSingleDeltaForm.AutoClickNewProfileButtonOnStartup = autoClickNewButton;
                profileSingleDeltaForm.ShowDialog(this);
            }
        }

        private void DrawCallSliderContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            profileDrawCallMenuItem.Text = String.Format(ProfileDrawCallMenuText, drawCallSlider.Value);
            // Previous Profiles needs more than one profile for the slider's draw call.
            previousProfilesMenuItem.Enabled = DrawCallList.Instance.ProfileDataList[drawCallSlider.Value - 1].Count > 1;
        }

        private void ProfileDrawCallMenuItem_Click(object sender, System.EventArgs e)
        {
            // Profile the draw call that the cursor has right clicked on.
            ProfileDrawCall(drawCallSlider.Value, true);
        }

        private void PreviousProfilesMenuItem_Click(object sender, System.EventArgs e)
        {
            // Show the previous profiles of the draw call that the cursor has right clicked on.
            ProfileDrawCall(drawCallSlider.Value, false);
        }

        private void FrameSelector_MouseRightClicked(object sender, System.EventArgs eventArgs)
        {
            // No context menu after the GPU-time error, because profiling is disabled then.
            if (errorWithGPUTime == false)
            {
                int xpos = Cursor.Position.X;
                int ypos = Cursor.Position.Y;

                drawCallSliderContextMenuStrip.Show(xpos, ypos);
            }
        }

        void UpdateDrawCallText()
        {
            // May be called from a worker thread. In that case it re-runs itself on the UI thread
            // through Invoke and returns.
            if (InvokeRequired)
            {
                ParameterlessDelegate method = new ParameterlessDelegate(UpdateDrawCallText);
                Invoke(method, null);
                return;
            }

            string result;
            DrawCallInfo dcInfo;

            if (DrawCallList.Instance.GetDrawCall(drawCallSlider.Value, out result, out dcInfo))
            {
                string perfMarkerText = string.Empty;
                if (dcInfo.Hashes.ContainsKey("PerfMarker"))
                {
                    perfMarkerText = dcInfo.Hashes["PerfMarker"] + " - ";
                }

                // Argument {5}, the marker name plus a dash, is printed before {3}, the call, as
                // in "Drawcall 12 / 300 (GPUTime: 0.0123 ms): Shadows - Draw (36, 0)". Without a
                // known draw call, only the number and the maximum are shown.
                drawCallLabel.Text = String.Format("Drawcall {0} / {1} (GPUTime: {2} ms): {5}{3} ({4})", drawCallSlider.Value, drawCallSlider.Maximum, drawCallSlider.SelectedBarValue.ToString("N4"), dcInfo.Call, dcInfo.Parameters, perfMarkerText);
            }
            else
            {
                drawCallLabel.Text = String.Format("Drawcall {0} / {1}", drawCallSlider.Value, drawCallSlider.Maximum);
            }
        } // end UpdateDrawCallText

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the pipeline from the server and sets up the graphical pipeline ui
        /// </summary>
        private bool UpdatePipelineUI(out string errorMessage)
        {
            // Query client API for pipeline features
            frameDebuggerFeatures.Clear();
            // Replaces frameDebuggerFeatures with the server's list. On failure it returns with
            // the server's message.
            if (!ServerComms.Instance.GetFrameDebuggerFeatures(out errorMessage, out frameDebuggerFeatures))
            {
                return false;
            }

            // Runs before the tree is rebuilt, so open viewers are re-keyed to the new Uids while
            // both the old viewers and the new features are at hand.
            SynchronizeOpenWindows();

            // Set up UI so we can draw our pipeline and sub GUI windows
            ConvertPipelineToUI(ref frameDebuggerFeatures);

            // Call our graphic stage control to draw our new UI
            System.Drawing.Size stageButtonSize = new System.Drawing.Size(90, 30);
            System.Drawing.Size hudControlButtonSize = new System.Drawing.Size(90, 30);

            // start with some user configurable buttons below a separator
            graphicalStageControl.AddSeparator();

            string currentAPI = ConnectionManager.Instance.ProcessInfo.API;
            // An API seen for the first time gets four user layout buttons, "User Layout 1" to
            // "User Layout 4". These exist only in memory until a rename saves the settings.
            if (!userLayoutNames.ContainsKey(currentAPI))
            {
                List<string> defaultUserLayoutNames = new List<string>();
                defaultUserLayoutNames.Add("User Layout 1");
                defaultUserLayoutNames.Add("User Layout 2");
                defaultUserLayoutNames.Add("User Layout 3");
                defaultUserLayoutNames.Add("User Layout 4");
                userLayoutNames.Add(currentAPI, defaultUserLayoutNames);
            }

            // add the user layout buttons
            foreach (string userLayoutName in userLayoutNames[currentAPI])
            {
                // User layout buttons size themselves to their text, between 90 and 300 pixels
                // wide.
                IndependentButtonEntity button = graphicalStageControl.AddIndependentButton(userLayoutName, stageButtonSize, true);
                button.MinWidth = 90;
                button.MaxWidth = 300;
                button.AutoSize = true;
            }

            // The HUD button, if any, sits below its own separator. hudControlsButton is what the
            // click handler compares against.
            if (hudControlsServerFeature != null)
            {
                // separate the pipeline stages from the hud control button
                graphicalStageControl.AddSeparator();
                hudControlsButton = graphicalStageControl.AddIndependentButton(hudControlsServerFeature.DisplayName, hudControlButtonSize, false);
            }
            else
            {
                hudControlsButton = null;
            }

            // Expand our pipeline to show our shader windows, as we are already showing them, otherwise the user
            // will get confuzzled as to why their shaders aren't showing up
            tree.ExpandAll();

            return true;
        } // end UpdatePipelineUI

        //---------------------------------------------------------------------
        /// <summary>
        /// Fills our sorted list of features to update with the server feature corresponding to each of our 
        /// currently open feature viewers
        /// </summary>
        private void SynchronizeOpenWindows()
        {
            // Walks every feature the server returned.
            foreach (ServerFeature sf in frameDebuggerFeatures)
            {
                RecurseSynchronizeOpenWindows(sf);
            }
        } // end SynchronizeOpenWindows

        //---------------------------------------------------------------------
        private void RecurseSynchronizeOpenWindows(ServerFeature sf)
        {
            // For feature sf, any open viewer whose feature URL equals sf's URL is moved to the
            // key sf.Uid, and its feature's Uid is updated. The temporary list is keyed by sf.Uid,
            // so only the first such viewer per feature is moved; a second Add throws and is
            // ignored.
            SortedList<uint, FeatureViewer> addDebugViewers = new SortedList<uint, FeatureViewer>();

            foreach (FeatureViewer fv in debugViewers.Values)
            {
                if (fv.ServerFeature.Url == sf.Url)
                {
                    try
                    {
                        // these are unchanged, add with the new uid to our sync'd list
                        addDebugViewers.Add(sf.Uid, fv);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // use our sorted list to sync up the feature viewers so they represent the correct
            // server feature when the server pipeline changes
            foreach (uint uid in addDebugViewers.Keys)
            {
                // Re-keyed by removing the entry that holds this viewer and adding it again under
                // the new Uid.
                debugViewers.RemoveAt(debugViewers.IndexOfValue(addDebugViewers[uid]));
                debugViewers.Add(uid, addDebugViewers[uid]);
                debugViewers[uid].ServerFeature.Uid = uid;
            }

            addDebugViewers.Clear();

            foreach (ServerFeature child in sf.ChildFeatures)
            {
                RecurseSynchronizeOpenWindows(child);
            }
        } // end RecurseSynchronizeOpenWindows

        //---------------------------------------------------------------------
        /// <summary>
        /// Called when loading layout to create our dock content views.
        /// </summary>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            // Layout entries are comma-separated: type name, tab text, feature URL, then any extra
            // data for the viewer. Returns the opened viewer, or null after reporting why the
            // entry was skipped.
            string[] persistFields = persistString.Split(new Char[] { ',' });

            Type t;

            try
            {
                // An unknown type either throws or gives null, and both cases are reported the
                // same way.
                t = Type.GetType(persistFields[0]);
            }
            catch
            {
                ThreadSafeReportError(String.Format("Invalid type found in layout: {0}", persistFields[0]), String.Empty);
                return null;
            }

            if (t == null)
            {
                ThreadSafeReportError(String.Format("Invalid type found in layout: {0}", persistFields[0]), String.Empty);
                return null;
            }

            // Only FeatureViewer types are allowed in a frame-debugger layout.
            if (Util.IsDerivedFrom(t, typeof(FeatureViewer)))
            {
                // Find the server feature
                ServerFeature fv = SearchDebuggerFeatures(frameDebuggerFeatures, feature => feature.Url == persistFields[2]);
                // The feature is found by URL anywhere in the pipeline. A window for a feature
                // this API lacks is reported with a help page and skipped.
                if (fv == null)
                {
                    ThreadSafeReportError("The layout being opened contains a '" + persistFields[1] + "' window that does not apply to the current API.\nThe window will not be opened.", "FrameDebuggerUsing.html");
                    return null;
                }
                else
                {
                    // Tab text and extra data are set before opening, so the viewer has them
                    // during its own initialization.
                    FeatureViewer feature = Activator.CreateInstance(t) as FeatureViewer;
                    feature.TabText = persistFields[1];

                    string strError;
                    for (int i = 3; i < persistFields.Length; ++i)
                    {
                        feature.AddExtraPersistData(persistFields[i]);
                    }

                    // dock is false because the dock panel places the content itself from the
                    // layout.
                    if (!OpenDebugViewer(feature, fv, out strError, false))
                    {
                        ThreadSafeReportError("Unable to load window of type '" + persistFields[0] + "': " + strError, String.Empty);
                        return null;
                    }

                    return feature;
                }
            }
            else
            {
                ThreadSafeReportError("Unable to load window of type '" + persistFields[0] + "': trying to open ClientWindow in Frame Analyzer window.", String.Empty);
                return null;
            }
        } // end GetContentFromPersistString

        //---------------------------------------------------------------------
        private ServerFeature SearchDebuggerFeatures(List<ServerFeature> features, Predicate<ServerFeature> match)
        {
            // Pre-order search: a feature is tested before its children, and the first match ends
            // the search.
            foreach (ServerFeature feature in features)
            {
                if (match(feature))
                {
                    return feature;
                }

                ServerFeature childFeature = SearchDebuggerFeatures(feature.ChildFeatures, match);
                if (childFeature != null)
                {
                    return childFeature;
                }
            }

            return null;
        } // end SearchDebuggerFeatures

        //---------------------------------------------------------------------
        private void DrawCallSlider_MouseMove(object sender, MouseEventArgs e)
        {
            // Moving the mouse over the slider restarts a pending refresh, so the refresh waits
            // until the mouse rests.
            if (timer.Enabled)
            {
                timer.Stop();
                timer.Start();
            }
        } // end DrawCallSlider_MouseMove

        //---------------------------------------------------------------------
        private void TreeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only left clicks on the node's label count, not clicks on the expand glyph or
                // the blank part of the row.
                if (e.Node.Bounds.Contains(e.Location))
                {
                    ServerFeature serverFeature = (ServerFeature)e.Node.Tag;
                    ServerFeatureSelected(serverFeature);
                }
            }
        } // end TreeView1_NodeMouseClick

        //---------------------------------------------------------------------
        private bool FindDebugViewer(ServerFeature serverFeature, out FeatureViewer featureViewerFound)
        {
            // Lookup by the feature's Uid only.
            if (debugViewers.TryGetValue(serverFeature.Uid, out featureViewerFound))
            {
                return true;
            }
            return false;
        } // end FindDebugViewer

        //---------------------------------------------------------------------
        private void UnregisterDebugViewer(ServerFeature feature)
        {
            // A viewer with no feature is ignored.
            if (feature != null)
            {
                debugViewers.Remove(feature.Uid);
            }
        } // end UnregisterDebugViewer

        //---------------------------------------------------------------------
        private void FDFormClosed(object sender, FormClosedEventArgs e)
        {
            // Pops the frame-debugger layer only while connected, and drops the draw-call
            // subscription made in InitializeView.
            if (ConnectionManager.Instance.Connected)
            {
                ServerStack.Instance.PopLayerIfFound(LayerEnum.FrameDebugger);
            }

            MainForm.Instance.SelectedDrawCallChanged -= OnSelectedDrawCallChanged;
        } // end FDFormClosed
        //---------------------------------------------------------------------
        private void SliderJogControl_ValueChanged(object sender, JogControlValueEventArgs e)
        {
            // Turns a jog value into a draw-call step that grows with frame size: step = slider
            // maximum / 10 / jog maximum, using integer division. With 600 draw calls and a jog
            // maximum of 3, the step is 20, so a value of 3 moves by 3 + 2 × 20 = 43 and a value
            // of ±1 moves by 1. Under 30 draw calls the step is 0, and the move equals the jog
            // value.
            int ValueChangedStep = 1;

            // any change larger than 1 will mean we have more than 10 gears
            if (sliderJogControl.Maximum > 1)
            {
                ValueChangedStep = drawCallSlider.Maximum / 10 / (int)sliderJogControl.Maximum;
            }

            // should add some acceleration as it moves beyond the taps
            float changeValue = e.Value;
            float valueSign = changeValue < 0 ? -1 : 1;
            float changeValueAbs = Math.Abs(changeValue);

            // the absolute value returned from jog control ranges from 1 to 10
            if (changeValueAbs <= 1)
            {
                changeValue = 1 * valueSign;
            }
            else
            {
                changeValue = (changeValueAbs + (changeValueAbs - 1) * ValueChangedStep) * valueSign;
            }

            // in case the scrolling speed is fast, the changeValue will be very large and we need to limit
            // the actual change to the draw call range
            int selectedDrawCall = MainForm.Instance.SelectedDrawCall + (int)changeValue;
            // The result is clamped to 1..maximum and applied through
            // MainForm.Instance.SelectedDrawCall, as SetBreakpoint does.
            if (selectedDrawCall > drawCallSlider.Maximum)
            {
                MainForm.Instance.SelectedDrawCall = drawCallSlider.Maximum;
            }
            else if (selectedDrawCall < 1)
            {
                MainForm.Instance.SelectedDrawCall = 1;
            }
            else
            {
                MainForm.Instance.SelectedDrawCall = selectedDrawCall;
            }
        } // end SliderJogControl_ValueChanged

        private string GetLayoutFilenameForStage(string stageName)
        {
            // Empty when no process is known. Otherwise the path is layoutDir plus the API, the
            // stage or layout name and a fixed suffix.
            if (ConnectionManager.Instance.ProcessInfo != null)
            {
                return String.Format("{0}{1}_{2}_layout.lay",
                                     layoutDir,
                                     ConnectionManager.Instance.ProcessInfo.API,
                                     stageName);
            }
            return string.Empty;
        }

        private void LoadStageLayout(string stageName, FDDockPanelExtender.FDSchemaType schemaType)
        {
            // Passes the schema through. A failed load leaves the panel empty, because LoadLayout
            // closes all views first.
            LoadLayout(GetLayoutFilenameForStage(stageName), schemaType);
        }

        private void SaveStageLayout(string stageName)
        {
            // Make sure we have the directory for stage layouts
            if (!Directory.Exists(layoutDir))
            {
                Directory.CreateDirectory(layoutDir);
            }

            // Nothing is saved without process info, since there is no API for the file name.
            if (ConnectionManager.Instance.ProcessInfo != null)
            {
                SaveLayout(GetLayoutFilenameForStage(stageName));
            }
        }


        private bool ExtractLayoutFromResource(string path)
        {
            // Extract from Resources (in case we don't have a layout)
            object resource = Properties.Resources.ResourceManager.GetObject(Path.GetFileNameWithoutExtension(path));
            // The resource key is the file name without extension, for example "DX11_PS_layout".
            // The stored bytes are written to the path, replacing any existing file. Returns false
            // when there is no such resource or writing fails.
            if (resource != null)
            {
                byte[] bytes = (byte[])resource;

                try
                {
                    // the client builds from scratch on every startup, 
                    // lets create the directory on the fly if it doesnt exist,
                    // not in the init
                    if (!Directory.Exists(layoutDir))
                    {
                        Directory.CreateDirectory(layoutDir);
                    }

                    // FileMode.Create truncates an existing file, so a revert fully replaces the
                    // user's copy.
                    FileStream fileStream = new FileStream(path, FileMode.Create);
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Close();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // Failed to find or extract layout, failing
                return false;
            }
        }

        private bool CloseAllViews()
        {
            // Closes contents from the end of the list until the panel is empty, with layout
            // suspended while windows close.
            this.fdDockPanel.SuspendLayout();
            try
            {
                while (this.fdDockPanel.Contents.Count > 0)
                {
                    int lastIndex = this.fdDockPanel.Contents.Count - 1;
                    if (this.fdDockPanel.Contents[lastIndex] != null)
                    {
                        this.fdDockPanel.Contents[lastIndex].DockHandler.Close();
                    }
                }
            }
            finally
            {
                this.fdDockPanel.ResumeLayout();
            }
            return true;
        }

        private bool LoadLayout(string path, FDDockPanelExtender.FDSchemaType schemaType)
        {
            // Closes all views first, so a failed load leaves an empty panel. A missing file is
            // first recreated from resources.
            this.fdDockPanel.SuspendLayout();
            try
            {
                //---------
                // Prepare
                //---------
                // Make sure we don't have any open views
                CloseAllViews();

                // Set the schema type (to custom or locked)
                FDDockPanelExtender.SetSchema(this.fdDockPanel, schemaType);

                if (!File.Exists(path))
                {
                    if (!ExtractLayoutFromResource(path))
                    {
                        // Failed to find or extract layout, failing
                        return false;
                    }
                }

                //----
                // Load
                //----
                if (File.Exists(path))
                {
                    try
                    {
                        // Here, we call our method to restore debug viewers, then close whatever views didn't get created
                        this.fdDockPanel.LoadFromXml(path, new DeserializeDockContent(GetContentFromPersistString));
                        // CloseButton is on only for the editable schema. In locked layouts the
                        // tab context menu is also emptied, so windows there offer no tab menu.
                        for (int i = this.fdDockPanel.Contents.Count - 1; i >= 0; --i)
                        {
                            if (this.fdDockPanel.Contents[i] != null)
                            {
                                IDockContent content = this.fdDockPanel.Contents[i];
                                content.DockHandler.CloseButton = (schemaType == FDDockPanelExtender.FDSchemaType.CustomVS2005);
                                if (!content.DockHandler.CloseButton)
                                {
                                    content.DockHandler.TabPageContextMenu.MenuItems.Clear();
                                }
                            }
                        }
                    }
                    catch
                    {
                        return false; // Let caller handle failure
                    }
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                this.fdDockPanel.ResumeLayout();
            }
            return true; // Loaded
        } // end LoadLayout

        //---------------------------------------------------------------------
        private bool SaveLayout(string path)
        {
            // Any existing file is deleted before writing. Returns false on any IO error.
            try
            {
                if (File.Exists(path))
                {
                    // Delete existing layout file
                    File.Delete(path);
                }

                // Save
                this.fdDockPanel.SaveAsXml(path);
            }
            catch
            {
                return false; // Let caller handle failure
            }

            return true;
        } // end SaveLayout

        private void RevertLayout(string stageName)
        {
            // Overwrites the stage's layout file with the copy in resources and reloads it locked.
            // Without such a resource, nothing changes.
            if (!String.IsNullOrEmpty(stageName))
            {
                // Extract the default layout from the resources
                string path = this.GetLayoutFilenameForStage(stageName);

                if (this.ExtractLayoutFromResource(path))
                {
                    // pipeline stages are always locked
                    LoadStageLayout(graphicalStageControl.SelectedButton.Text, FDDockPanelExtender.FDSchemaType.Locked);
                }
            }
        }

        private void EndEditLayout(bool saveLayout)
        {
            // Optionally saves the edited layout under the selected button's name, then reloads it
            // locked, which hides the close buttons again, and brings back the narrow stage strip.
            if (saveLayout)
            {
                SaveStageLayout(graphicalStageControl.SelectedButton.Text);
            }

            // pipeline stages are always locked
            LoadStageLayout(graphicalStageControl.SelectedButton.Text, FDDockPanelExtender.FDSchemaType.Locked);

            // The minimum is restored before the splitter moves back. Then the saved and current
            // distances swap, undoing EditMenuItem_Click's swap.
            stageSplitContainer.Panel1MinSize = MinStageViewWidth;
            int tempSplitterDistance = savedSplitterDistance;
            savedSplitterDistance = stageSplitContainer.SplitterDistance;
            stageSplitContainer.SplitterDistance = tempSplitterDistance;

            graphicalStageControl.BringToFront();
        }

        private void CloneStageItem_Click(object sender, EventArgs e)
        {
          if (sender is ToolStripDropDownItem)
          {
            // The menu item's text names the source layout. Loading it and then saving under the
            // selected button's name copies it.
            LoadStageLayout((sender as ToolStripDropDownItem).Text, FDDockPanelExtender.FDSchemaType.Locked);
            SaveStageLayout(graphicalStageControl.SelectedButton.Text);
          }
        }

        private void GraphicalStageControl_StageButtonClicked(object sender, ButtonEntityClickedEventArgs e)
        {
            // HUD button: a left click opens the HUD feature and a right click does nothing. Any
            // other button switches layouts if it is not the one shown, then a right click opens
            // the stage menu.
            if (e.Button == MouseButtons.Left ||
                e.Button == MouseButtons.Right)
            {
                if ((hudControlsServerFeature != null) && (hudControlsButton == e.ButtonEntity))
                {
                    // if we clicked on the HUD Controls button, dont change layouts.
                    // just count left clicks
                    if (e.Button == MouseButtons.Left)
                    {
                        ServerFeatureSelected(hudControlsServerFeature);
                    }
                }
                else
                {
                    // Save the current layout
                    if (lastLoadedStageLayout != e.ButtonEntity.Text)
                    {
                        // The shown layout is saved under its own name before switching, so its
                        // current arrangement is kept.
                        SaveStageLayout(lastLoadedStageLayout);

                        // Load the layout for this stage
                        LoadStageLayout(e.ButtonEntity.Text, FDDockPanelExtender.FDSchemaType.Locked);

                        // Note client UI state
                        lastLoadedStageLayout = e.ButtonEntity.Text;
                    }

                    if (e.Button == MouseButtons.Right)
                    {
                        // Decides which items the menu shows: stage items or user-layout items.
                        stageItemContextMenuShown = (e.ButtonEntity.EntityType == StageEntityType.StageButton);
                        stageContextMenuStrip.Show(graphicalStageControl.StagePanel, e.Location);
                    }
                }
            }
        }

        public void FrameDebuggerForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            // Saves whatever the selected button shows when the form closes.
            if (graphicalStageControl.SelectedButton != null)
            {
                SaveStageLayout(graphicalStageControl.SelectedButton.Text);
            }
        }

        private void StageContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            string apiName = ConnectionManager.Instance.ProcessInfo.API;

            // The Default item is checked when the selected button is this API's stored default.
            string defaultLayoutName = defaultLayoutNames.ContainsKey(apiName) ? defaultLayoutNames[apiName] : null;
            defaultMenuItem.Checked = (defaultLayoutName != null && (graphicalStageControl.SelectedButton.Text == defaultLayoutName));

            if (stageItemContextMenuShown)
            {
                revertMenuItem.Visible = true;
                cloneMenuItem.Visible = false;
                renameMenuItem.Visible = false;
            }
            else
            {
                revertMenuItem.Visible = false;
                cloneMenuItem.Visible = true;
                renameMenuItem.Visible = true; // shown only on user layouts

                // The Clone submenu is rebuilt each time: all stages, a separator, then the user
                // layouts, with the selected layout itself disabled.
                cloneMenuItem.DropDownItems.Clear();
                int i = 0;

                foreach (String pipelineStage in pipelineStages)
                {
                    cloneMenuItem.DropDownItems.Insert(i++, new ToolStripMenuItem(pipelineStage, null, new EventHandler(CloneStageItem_Click)));
                }

                cloneMenuItem.DropDownItems.Insert(i++, new ToolStripSeparator());

                foreach (string userLayoutName in userLayoutNames[ConnectionManager.Instance.ProcessInfo.API])
                {
                    ToolStripMenuItem userLayouItem = new ToolStripMenuItem(userLayoutName, null, new EventHandler(CloneStageItem_Click));
                    userLayouItem.Enabled = (userLayouItem.Text != graphicalStageControl.SelectedButton.Text);
                    cloneMenuItem.DropDownItems.Insert(i++, userLayouItem);
                }
            }
        }

        private void EditMenuItem_Click(object sender, EventArgs e)
        {
            // Edit mode: reloads with the editable schema so close buttons appear, labels the save
            // button with the layout name, widens the left panel, and shows the feature tree so
            // viewers can be added by clicking features.
            LoadStageLayout(graphicalStageControl.SelectedButton.Text, FDDockPanelExtender.FDSchemaType.CustomVS2005);
            saveLayoutButton.Text = string.Format("Save Layout '{0}'", graphicalStageControl.SelectedButton.Text);

            // Swaps the saved and current splitter distances. The first time, the saved value is
            // MinTreeViewWidth.
            int tempSplitterDistance = savedSplitterDistance;
            savedSplitterDistance = stageSplitContainer.SplitterDistance;
            // extend the splitter distance closer as we are now showing the pipeline tree
            stageSplitContainer.SplitterDistance = tempSplitterDistance;
            stageSplitContainer.Panel1MinSize = MinTreeViewWidth;

            treePanel.BringToFront();
        }

        private void RevertMenuItem_Click(object sender, EventArgs e)
        {
            RevertLayout(graphicalStageControl.SelectedButton.Text);
        }

        private void SaveLayoutButton_Click(object sender, EventArgs e)
        {
            EndEditLayout(true);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            EndEditLayout(false);
        }

        private void ExportMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Layout File (*.lay)|*.lay";
            fileDialog.InitialDirectory = Application.StartupPath;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The chosen file receives the current dock arrangement. A save error is not
                // reported.
                SaveLayout(fileDialog.FileName);
            }
        }

        private void ImportMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Layout File (*.lay)|*.lay";
            fileDialog.InitialDirectory = Application.StartupPath;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The imported file is loaded locked, then saved as the selected button's own
                // layout so it survives reloads.
                LoadLayout(fileDialog.FileName, FDDockPanelExtender.FDSchemaType.Locked);
                SaveStageLayout(graphicalStageControl.SelectedButton.Text);
            }
        }

        private void RenameMenuItem_Click(object sender, EventArgs e)
        {
            string newLayoutName = graphicalStageControl.SelectedButton.Text;
            // The dialog is given ValidateLayoutName to check candidate names.
            // RenameSelectedLayout checks the name again.
            if (RenameLayoutDialog.GetRenameLayoutName(ref newLayoutName, ValidateLayoutName))
            {
                RenameSelectedLayout(newLayoutName);
            }
        }

        private void DefaultMenuItem_Click(object sender, EventArgs e)
        {
            // Stores the dictionary into the settings. Only if that succeeds is the selected
            // button recorded as this API's default and the settings serialized.
            if (GlobalSettings.Instance.SetAnyData("DefaultLayoutNames", defaultLayoutNames) == true)
            {
                defaultLayoutNames[ConnectionManager.Instance.ProcessInfo.API] = graphicalStageControl.SelectedButton.Text;
                GlobalSettings.Instance.SerializeSettings();
            }
        }

        /// <summary>
        /// Rejects, in this order: characters invalid in file names, a pipeline stage name, and any
        /// existing user layout name for this API. Renaming a layout to its own name fails the last
        /// rule.
        /// </summary>
        private bool ValidateLayoutName(String layoutName, out String errorMessage)
        {
            // check for illegal characters
            if (layoutName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                errorMessage = "Invalid characters in layout name.";
                return false;
            }
            else if (pipelineStages.Contains(layoutName))
            {
                // no stage name for us
                errorMessage = "Cannot name a layout an existing pipeline stage name.";
                return false;
            }
            else if (userLayoutNames[ConnectionManager.Instance.ProcessInfo.API].Contains(layoutName))
            {
                // no equaling 2 user defined layouts
                errorMessage = "A layout with that name already exists.";
                return false;
            }
            else
            {
                errorMessage = String.Empty;
                return true;
            }
        }

        private void RenameSelectedLayout(string newLayoutName)
        {
            // Copies the layout file to the new name, leaving the old file in place, updates the
            // stored name list and relabels the button.
            String oldLayoutName = graphicalStageControl.SelectedButton.Text;
            String oldLayoutPath = GetLayoutFilenameForStage(oldLayoutName);
            String newLayoutPath = GetLayoutFilenameForStage(newLayoutName);

            // validate the new name
            String validateError;
            if (!ValidateLayoutName(newLayoutName, out validateError))
            {
                ThreadSafeReportError(String.Format("Unable to rename layout: {0}", validateError), String.Empty);
                return;
            }

            // Only an existing file is copied, so a layout that was never saved is renamed without
            // one. An existing target file needs the user's confirmation.
            if (File.Exists(oldLayoutPath))
            {
                if (File.Exists(newLayoutPath))
                {
                    if (MessageBox.Show(String.Format("Layout file '{0}' already exists.  Do you want to overwrite it?", newLayoutPath), "Rename Layout", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }

                // copy the layout file to the new name
                try
                {
                    File.Copy(oldLayoutPath, newLayoutPath, true);
                }
                catch (Exception ex)
                {
                    ThreadSafeReportError(String.Format("Unable to rename layout: {0}", ex.Message), String.Empty);
                    return;
                }
            }

            String currentAPI = ConnectionManager.Instance.ProcessInfo.API;

            // Update persisted layout
            int layoutIndex = userLayoutNames[currentAPI].IndexOf(oldLayoutName);
            // The list changes only when the old name is a user layout and the settings accepted
            // the dictionary. The button is relabelled in either case.
            if ((layoutIndex != -1) &&
                (GlobalSettings.Instance.SetAnyData("UserLayoutNames", userLayoutNames) == true))
            {
                userLayoutNames[currentAPI][layoutIndex] = newLayoutName;
                GlobalSettings.Instance.SerializeSettings();
            }

            // change the stage button name
            lastLoadedStageLayout = newLayoutName;
            // lastLoadedStageLayout follows the rename, so the next stage switch saves under the
            // new name.
            graphicalStageControl.SelectedButton.Text = newLayoutName;
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Loads the default layout for this api, which may be per user.
        /// </summary>
        private void LoadDefaultLayout()
        {
            String currentAPI = ConnectionManager.Instance.ProcessInfo.API;

            // An API without a stored default gets one in memory: "FS" for APIs whose name starts
            // with "OpenGL", "PS" otherwise.
            if (!defaultLayoutNames.ContainsKey(currentAPI))
            {
                // default OpenGL to the fragment shader stage, everything else to the pixel shader stage
                if (currentAPI.StartsWith("OpenGL"))
                {
                    defaultLayoutNames.Add(currentAPI, "FS");
                }
                else
                {
                    defaultLayoutNames.Add(currentAPI, "PS");
                }
            }

            // Loaded locked, and the first button whose text matches is selected.
            String defaultLayoutName = defaultLayoutNames[currentAPI];

            // Load the default layout
            LoadStageLayout(defaultLayoutName, FDDockPanelExtender.FDSchemaType.Locked);
            lastLoadedStageLayout = defaultLayoutName;

            // Select the default button
            foreach (StageEntity entity in graphicalStageControl.EntityList)
            {
                if (entity is ButtonEntity)
                {
                    ButtonEntity button = (ButtonEntity)entity;
                    if (button.Text == defaultLayoutName)
                    {
                        graphicalStageControl.SelectedButton = button;
                        break;
                    }
                }
            }
        } // end LoadDefaultLayout

        //---------------------------------------------------------------------
        private DockPane FindBestDockSite(DockPanel dockPanel)
        {
            // Returns the largest pane by area among the panel's contents, or null when the panel
            // has none. A pane hosting several contents is measured once per content.
            int maxArea = 0;
            DockPane retVal = null;

            foreach (IDockContent content in dockPanel.Contents)
            {
                int pSize = content.DockHandler.Pane.Width * content.DockHandler.Pane.Height;
                if (pSize > maxArea)
                {
                    retVal = content.DockHandler.Pane;
                    maxArea = pSize;
                }
            }

            return retVal;
        }

        private DockState FindAvailableDockSite(DockPanel dockPanel)
        {
            // Returns the first dock window with no visible panes, or Unknown when every one holds
            // something.
            foreach (DockWindow dockWindow in dockPanel.DockWindows)
            {
                if (dockWindow.VisibleNestedPanes.Count == 0)
                {
                    return dockWindow.DockState;
                }
            }
            return DockState.Unknown;
        }

        private void ProfileDeltaNewProfileButton_Clicked(object sender, EventArgs eventArgs)
        {
            // The name dialog is created once and again only after disposal. Its owner is the
            // delta dialog, which ProfileDeltaNameOk reads back, and DrawCallList reports
            // profiling progress to it.
            if (profileSingleNameForm == null || profileSingleNameForm.IsDisposed == true)
            {
                profileSingleNameForm = new ProfileNameForm();

                profileSingleNameForm.OnOk += ProfileDeltaNameOk;
                profileSingleNameForm.PreCancelEvent += ProfileDeltaNameCancel;
                profileSingleNameForm.WorkCompleteEvent += ProfileSingleNameForm_WorkCompleteEvent;
                profileSingleNameForm.Owner = profileSingleDeltaForm;
                DrawCallList.Instance.ProfilingProgress = new ProfileDataSingle.TwoParamDelegate(profileSingleNameForm.SetProgressBarTwoParam);
            }
            if (backgroundWorkIsBusy == false)
            {
                // The current profile's name is suggested, except for the base profile, where the
                // box starts empty. The run count carries over.
                string suggestName = currentDrawCallProfileList.Current.ProfileName;
                int numOfRun = currentDrawCallProfileList.Current.NumOfRun;

                if (currentDrawCallProfileList.CurrentIsBase == true)
                {
                    suggestName = string.Empty;
                }

                profileSingleNameForm.SetTextBoxText(suggestName);
                profileSingleNameForm.SetNumOfRun(numOfRun);
                // set new profile name form location
                // to above new profile button in profileSingleDeltaForm
                Point newProfileNameFormOrigin = profileSingleDeltaForm.DesktopLocation;
                int dsFormHeight = profileSingleDeltaForm.Height;
                int dsFormWidth = profileSingleDeltaForm.Width;
                int pnFormHeight = profileSingleNameForm.Height;
                int pnFormWidth = profileSingleNameForm.Width;
                // profile single form top-left corner
                int formTOP = newProfileNameFormOrigin.X;
                // Positions the name dialog centred horizontally over the delta dialog and just
                // above it, overlapping by 5 pixels; if that passes the screen's top, it goes
                // below instead. Delta at (200, 100), 600×400, with a 300×150 name dialog: x = 200
                // + 300 - 150 = 350 and y = 100 - 150 + 5 = -45, above a screen top of 0, so y =
                // 100 + 400 = 500.
                int formLEFT = newProfileNameFormOrigin.Y;
                // dataview form (after it has resized) coordinate system for the area inside the border
                // new profile button center top edge
                int ptNewButtonTOP = formTOP + dsFormWidth / 2;
                int ptNewButtonBOTTOM = formLEFT - pnFormHeight + 5; // detect overlap.

                int pnFormTop = ptNewButtonTOP - pnFormWidth / 2;
                int pnFormLeft = ptNewButtonBOTTOM;

                // detecting if new profile button's screen coordinates are within the screen area
                Screen screen = Screen.FromControl(profileSingleDeltaForm);
                if (pnFormLeft < screen.Bounds.Y)
                {
                    pnFormLeft = newProfileNameFormOrigin.Y + dsFormHeight;
                }

                profileSingleNameForm.DesktopLocation = new Point(pnFormTop, pnFormLeft);
                // end set new profile name form location
                profileSingleNameForm.ShowDialog();
                // Runs only after the modal dialog returns.
                profileSingleNameForm.BringToFront();
            }
        }

        private void ProfileDeltaNameOk(object sender, EventArgs e)
        {
            //Update profile name if sender &profile name form
            ProfileNameForm sendForm = (ProfileNameForm)sender;
            // The owner is the delta dialog set in ProfileDeltaNewProfileButton_Clicked; results
            // are added to its table.
            ProfileDeltaSingleForm receiveForm = (ProfileDeltaSingleForm)sendForm.Owner;
            if (sendForm != null)
            {
                string strNewName = sendForm.GetProfileName();
                string reason;
                // make sure there's no duplicate name
                bool ok = true;
                // The new name is compared with the first column of every row. A duplicate keeps
                // the name dialog open and is reported.
                if (receiveForm.ProfileTable.Rows != null)
                {
                    DataRowCollection coll = receiveForm.ProfileTable.Rows;
                    foreach (var i in coll)
                    {
                        DataRow data = (DataRow)i;

                        if (data.ItemArray[0].ToString() == strNewName)
                        {
                            ok = false;
                            break;
                        }
                    }
                }

                if (ok)
                {
                    // The list count before the run tells whether a draw-call profile was really
                    // added.
                    int profileCountBeforeAdd = currentDrawCallProfileList.Count;
                    // get num of run requested.
                    int numToRun = sendForm.GetNumOfRun();
                    backgroundWorkIsBusy = true;
                    DrawCallProfileDataList.DrawCallProfileData cur = null;

                    // Profile the PerfMarker if any is selected
                    PerfMarkerData perfMarkerData = currentlyProfiledPerfMarker;
                    // No marker means a single draw call, the slider's, is profiled. Otherwise the
                    // marker's whole range is profiled.
                    if (perfMarkerData == null)
                    {
                        // Profile the draw call
                        int drawCallToProfile = (drawCallSlider.Value) - 1;
                        
                        // Uses the 0-based index of the slider's draw call. Success counts only
                        // when the list grew by exactly one entry.
                        if (DrawCallList.Instance.GetSingleDrawCall(drawCallToProfile, strNewName, numToRun, out reason))
                        {
                            // make sure we actually did something
                            if (currentDrawCallProfileList.Count == (profileCountBeforeAdd + 1))
                            {
                                // The slider reload refreshes gpuTimeList from the new current
                                // profile, and the draw call's tree entry then copies its time.
                                // The mapping gives -1 while draw calls are hidden, which leaves
                                // the tree untouched.
                                cur = currentDrawCallProfileList.Current;
                                // update slider values/update draw call info
                                UpdateSliderValues(ServerComms.Instance, out reason, false);
                                UpdateDrawCallText();

                                // Associate the GPU time of the draw call we profiled to the
                                // right PerfMarker cell in case this profile is used to later
                                // get the modified PerfMarker GPU time.
                                int dataIndex = MapDrawCallIndexToRowIndex(drawCallSlider.Value);
                                if (dataIndex != -1)
                                {
                                    if (dataIndex < perfMarkerDataList.Count)
                                    {
                                        perfMarkerData = perfMarkerDataList[dataIndex] as PerfMarkerData;
                                        perfMarkerData.GPUTime = gpuTimeList[drawCallToProfile];
                                    }
                                }
                            }
                        }
                        else
                        {
                            ThreadSafeReportError(reason, string.Empty);
                        }
                    }
                    else
                    {
                        // Profile the PerfMarker just as if all its draw calls have been selected.
                        string profileCmd = String.Format("ProfileRange.xml=" + "{0},{1}?NoHashData=1", perfMarkerData.DrawCallStartIndex, perfMarkerData.DrawCallEndIndex);
                        // The command asks for one range, for example
                        // "ProfileRange.xml=5,9?NoHashData=1" for draw calls 5 to 9. Each run
                        // returns one list, and its first value is this range's time.
                        List<List<double>> result = DoGPUTimeProfileRange(profileCmd, out reason, new ProfileDataSingle.TwoParamDelegate(profileSingleNameForm.SetProgressBarTwoParam), numToRun);
                        if (result != null && result.Count > 0)
                        {
                            double avgGPUTime;
                            double stdev;
                            List<double> timeArray = new List<double>();

                            for (int i = 0; i < result.Count; ++i)
                            {
                                timeArray.Add(result[i][0]);
                            }

                            // Average and standard deviation over the runs. Three runs of 1.0, 1.2
                            // and 1.4 ms average 1.2.
                            FrameProfiler.CalculateAverageAndStandardDeviation(timeArray.ToArray(), out avgGPUTime, out stdev);

                            cur = new DrawCallProfileDataList.DrawCallProfileData();
                            cur.ProfileName = strNewName;
                            cur.GpuTimeValue = avgGPUTime;
                            cur.StdDev = (float)stdev;
                            cur.NumOfRun = numToRun;

                            // Added to the marker's own profile list, not to any draw call's list.
                            perfMarkerData.ProfileList.AddDrawCallProfileData(cur);
                        }
                        else
                        {
                            ThreadSafeReportError(reason, string.Empty);
                        }
                    }

                    // cur is set only when a profile was added, and the new last row is then
                    // selected.
                    if (cur != null)
                    {
                        receiveForm.AddRow(new object[] { cur.ProfileName, String.Format("{0:0.000}", cur.GpuTimeValue), cur.NumOfRun, String.Format("{0:0.000}", cur.StdDev) });
                        // find the row index and select it.
                        int newRowIdx = receiveForm.ProfileTable.Rows.Count - 1;
                        receiveForm.SetRowFocus(newRowIdx);
                    }

                    // update PerfMarkerTree GPU Times if any PerfMarker is selected
                    if (perfMarkerData != null)
                    {
                        // perfMarkerData is non-null for a marker, or for a draw call whose tree
                        // entry was found.
                        RefreshPerfMarkerTreeGPUTimeColumn();
                    }

                    receiveForm.SetNewButtonFocus();
                }
                else
                {
                    // set the DoNotClose property so
                    // if there's a duplicate names, the window shouldn't close.
                    profileSingleNameForm.DoNotClose = true;
                    // Keeps the name dialog open and reports the name clash.
                    reason = string.Format("\"{0}\" already exists.", strNewName);
                    ThreadSafeReportError(reason, string.Empty);
                }
            }
        }

        private void ProfileDeltaNameCancel(object sender, EventArgs e)
        {
            // Profiling is cancelled only for the name dialog this form created.
            if (sender == profileSingleNameForm)
            {
                if (profileSingleNameForm != null)
                {
                    // we need to cancel the ProfileRange command
                    DrawCallList.Instance.CancelProfiling();
                }
            }
        }

        private void ProfileSingleNameForm_WorkCompleteEvent(object sender, EventArgs e)
        {
            // Lets the next New Profile click open the name dialog again.
            backgroundWorkIsBusy = false;
        }

        private void ProfileDeltaFormSingle_CellClickedEvent(object sender, DataGridViewCellEventArgs e)
        {
            int row = e.RowIndex;
            // Header clicks have row -1 and are ignored. The clicked row's name becomes the list's
            // current profile.
            if (row >= 0)
            {
                DataGridView dgv = (DataGridView)sender;
                // get the profile name on that row and find the right profile.
                string profileName = dgv.Rows[row].Cells[0].Value.ToString();

                // set the current profile in current profile list to selected profile.
                currentDrawCallProfileList.SetCurrentName(profileName);
                // For a draw call, the slider and bar graph reload with that profile's time, and
                // the tree entry copies it. For a marker, the marker takes the profile's time
                // directly.
                PerfMarkerData perfMarkerData = currentlyProfiledPerfMarker;

                if (perfMarkerData == null)
                {
                    // Update server/slider
                    String suggestion;
                    UpdateSliderValues(ServerComms.Instance, out suggestion, false);
                    UpdateDrawCallText();
                    
                    // Associate the GPU time of the draw call with the right PerfMarker cell so 
                    // if that PerfMarker gets profiled later, then we have the right GPU time.
                    int dataIndex = MapDrawCallIndexToRowIndex(drawCallSlider.Value);
                    {
                        if (dataIndex != -1)
                        {
                            if (dataIndex < perfMarkerDataList.Count)
                            {
                                perfMarkerData = perfMarkerDataList[dataIndex] as PerfMarkerData;
                                perfMarkerData.GPUTime = gpuTimeList[drawCallSlider.Value - 1];
                            }
                        }
                    }
                }
                else
                {
                    perfMarkerData.GPUTime = currentDrawCallProfileList.Current.GpuTimeValue;
                }

                // update PerfMarkerTree GPU Times if any PerfMarker is selected
                if (perfMarkerData != null)
                {
                    RefreshPerfMarkerTreeGPUTimeColumn();
                }
            }
        }

        private void ProfileDeltaDataView_Sorted(object sender, EventArgs e)
        {
            // After sorting, selects the row that holds the current profile, found by name in the
            // first column.
            DataGridView dgv = (DataGridView)sender;
            String strCurName = currentDrawCallProfileList.Current.ProfileName;
            // Find the profile with the same name...
            if (dgv.RowCount > 0)
            {
                int nRowIndexWithSameName = 0;
                for (; nRowIndexWithSameName < dgv.RowCount; ++nRowIndexWithSameName)
                {
                    if (dgv.Rows[nRowIndexWithSameName].Cells[0].Value.ToString() == strCurName)
                    {
                        break;
                    }
                }
                profileSingleDeltaForm.SetRowFocus(nRowIndexWithSameName);
            }
        }

        private void ProfileSingleDeltaForm_DataViewTableOnShownEvent(object sender, EventArgs e)
        {
            // Also used when the dialog is first shown, so the current profile starts selected.
            ProfileDeltaDataView_Sorted(sender, e);
        }

        private void ThreadSafeReportError(string str1, string str2)
        {
            // Error reports always reach MainForm on the UI thread; Invoke waits until the report
            // is made.
            if (InvokeRequired)
            {
                StringsDelegate method = new StringsDelegate(ThreadSafeReportError);
                Invoke(method, new object[] { str1, str2 });
            }
            else
            {
                MainForm.Instance.ReportError(str1, str2);
            }
        }

        private delegate void ParameterlessDelegate();
        private delegate void StringsDelegate(string str1, string str2);

        private void SyncServerHUDSettings()
        {
            // Each of the three HUD flags is sent to the server only when global settings hold a
            // value for it.
            string reason = string.Empty;
            bool hudForceClear = false;
            if (GlobalSettings.Instance.GetBoolData("HUDForceClear", ref hudForceClear, ref reason))
            {
                GlobalSettings.Instance.UpdateHUD("/FD/forceclear", hudForceClear, true);
            }

            bool hudWireFrameOverlay = false;
            if (GlobalSettings.Instance.GetBoolData("HUDWireFrameOverlay", ref hudWireFrameOverlay, ref reason))
            {
                GlobalSettings.Instance.UpdateHUD("/FD/wireframeoverlay", hudWireFrameOverlay, true);
            }

            bool hudAutoRenderTarget = false;
            if (GlobalSettings.Instance.GetBoolData("HUDAutoRenderTarget", ref hudAutoRenderTarget, ref reason))
            {
                GlobalSettings.Instance.UpdateHUD("/FD/autorendertarget", hudAutoRenderTarget, true);
            }
        }

        private bool UpdatePerfMarkerUI(out string errorMessage)
        {
            // Reset data to defaults.
            drawCallSlider.ShowSelectedRegion = false;
            // Rebuilds perfMarkerDataList, the tree columns and the row count from the API trace,
            // pairing Begin and End marker calls and numbering draw calls from 1 across every call
            // group. Fails only when the trace cannot be read. The GPU Time column is dropped here
            // and comes back with GetPerfMarkerGPUTimes.
            drawCallIndexToPerfMarkerTreeRow.Clear();

            // Query client API for all calls in the trace data.
            Dictionary<long, IList<TraceDataBase.TraceCallEntry>> result;
            if (!APITraceData.Instance.GetCalls(out result, out errorMessage))
            {
                return false;
            }

            // Reset UI to defaults.
            perfMarkerTree.Rows.Clear();
            // Columns are cleared here and rebuilt below, so the stored column indexes are reset.
            perfMarkerTree.Columns.Clear();
            gpuTimeColumn = null;
            perfMarkerViewGpuTimeColumnIndex = -1;
            perfMarkerViewLastSortColumnIndex = -1;

            // Build PerfMarker/draw call hierarchy.
            perfMarkerDataList = new List<PerfMarkerData>();
            rootPerfMarkerData = new PerfMarkerData(string.Empty, -1, -1, SystemColors.WindowText, PerfMarkerData.PerfMarkerDataType.None, true, null);
            PerfMarkerData currentPerfMarkerData = rootPerfMarkerData;

            // Used to detect if commandlist command
            Regex findParams = new Regex(@"(0x[a-fA-F0-9]*), (\w+), (0x[a-fA-F0-9]*)");

            // Reset the PerfMarker availability state.
            hasPerfMarker = false;

            // Allow for dangling End PerfMarker calls so that children may still be shown.
            Stack<PerfMarkerData> perfMarkerDataStack = new Stack<PerfMarkerData>();
            // drawCallCount is the number the next draw call will get. tableIndex counts draw
            // calls and Begin markers in trace order; it is the original order that sorting by the
            // Draw Call # column restores.
            int drawCallCount = 1;
            // The draw function names depend on the API; UpdateView sets apiHighlight before
            // calling this.
            String[] apiDrawFuncs = apiHighlight.GetDrawCalls();
            int tableIndex = 0;
            foreach (KeyValuePair<long, IList<TraceDataBase.TraceCallEntry>> kvPair in result)
            {
                // Each call group keeps its own stack of open markers. Markers still open at the
                // end of a group are closed below.
                perfMarkerDataStack.Clear();
                foreach (APITraceData.APICallEntry call in kvPair.Value)
                {
                    // A counted draw call becomes a child of the innermost open marker, visible
                    // according to the current setting, and is recorded in
                    // drawCallIndexToPerfMarkerTreeRow at its data index.
                    if (IsValidDrawCall(call.Call, call.InterfacePtr, apiDrawFuncs))
                    {
                        var perfMarkerData = new PerfMarkerData(call.Call, tableIndex, drawCallCount, SystemColors.WindowText, PerfMarkerData.PerfMarkerDataType.DrawCall, showDrawCallsInPerfMarkerView, currentPerfMarkerData);
                        drawCallIndexToPerfMarkerTreeRow.Add(drawCallCount, perfMarkerDataList.Count);
                        perfMarkerDataList.Add(perfMarkerData);
                        ++drawCallCount;
                        ++tableIndex;
                    }
                    else if (PerfMarkerUtil.IsPerfMarkerCall(call.Call, ePerfMarkerType.Begin))
                    {
                        // Begin parameters are split at the first comma into colour and text. With
                        // no comma, the whole string is the text.
                        string[] paramList = call.Parameters.Split(new char[] { ',' }, 2);
                        Color color = Color.DarkGreen;
                        string text = string.Empty;
                        if (1 < paramList.Length)
                        {
                            // The colour is hex. 0 and -1 keep dark green; "0xFFFFFFFF" parses to
                            // -1 with HexNumber. Any other value is made opaque: "0x00FF00" gives
                            // alpha 255 with green 255.
                            int colorValue = int.Parse(paramList[0].Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
                            if (colorValue != 0 && colorValue != -1)
                            {
                                color = Color.FromArgb(255, Color.FromArgb(colorValue));
                            }
                            text = paramList[1].Trim();
                        }
                        else
                        {
                            text = paramList[0].Trim();
                        }

                        PerfMarkerData.PerfMarkerDataType type = PerfMarkerData.PerfMarkerDataType.PerfMarker;
                        // A name of the form prefix_Function(args) = value is taken apart. The
                        // greedy prefix makes group 2 the part after the last underscore before
                        // "(". On no match the groups are empty, and neither branch below applies.
                        Regex specialName = new Regex(@"([\w0-9\._]+)_(\w+)\((.*)\) *=* *(.*)");
                        Match paramMatch = specialName.Match(text);
                        if (paramMatch.Groups.Count > 4)
                        {
                            string funcname = paramMatch.Groups[2].ToString();

                            if (funcname == "FinishCommandList")
                            {
                                // Match the command list number as well
                                Match paramMatch2 = findParams.Match(text);
                                // A FinishCommandList marker is renamed after its third argument,
                                // so "Ctx_FinishCommandList(0x1, FALSE, 0x20)" becomes "Command
                                // List 0x20". It also gets the CommandList type, which the context
                                // menu does not profile.
                                if (paramMatch2.Groups.Count > 3)
                                {
                                    text = string.Format("Command List {0}", paramMatch2.Groups[3].ToString());
                                }
                                type = PerfMarkerData.PerfMarkerDataType.CommandList;
                            }
                            else if (funcname == "ExecuteCommandList")
                            {
                                // ExecuteCommandList keeps the plain marker type but is shown by
                                // its function name only.
                                text = funcname;
                            }
                        }
                        // The marker starts at drawCallCount, the next draw call's number, and is
                        // the parent of everything that follows until its End.
                        PerfMarkerData perfMarkerData = new PerfMarkerData(text, tableIndex, drawCallCount, color, type, true, currentPerfMarkerData);
                        ++tableIndex;
                        currentPerfMarkerData = perfMarkerData;
                        perfMarkerDataStack.Push(perfMarkerData);
                        perfMarkerDataList.Add(perfMarkerData);
                    }
                    else if (PerfMarkerUtil.IsPerfMarkerCall(call.Call, ePerfMarkerType.End))
                    {
                        // An End with no open marker in this group is ignored, so following calls
                        // keep their current parent.
                        if (perfMarkerDataStack.Count > 0)
                        {
                            hasPerfMarker = true;
                            PerfMarkerData perfMarkerData = perfMarkerDataStack.Pop();
                            currentPerfMarkerData = (PerfMarkerData)perfMarkerData.Parent;
                            // The marker ends at the last draw call seen. A Begin at 5, draw calls
                            // 5, 6 and 7, then an End when drawCallCount is 8 gives the range 5–7.
                            // A marker with no draw calls gets start 5 and end 4, and both then
                            // become -1.
                            perfMarkerData.DrawCallEndIndex = drawCallCount - 1;
                            if (perfMarkerData.DrawCallEndIndex < perfMarkerData.DrawCallStartIndex)
                            {
                                perfMarkerData.DrawCallStartIndex = perfMarkerData.DrawCallEndIndex = -1;
                            }
                        }
                    }
                }

                // Unclosed markers end at the last draw call counted so far, with the same
                // empty-range rule.
                while (perfMarkerDataStack.Count > 0)
                {
                    hasPerfMarker = true;
                    PerfMarkerData perfMarkerData = perfMarkerDataStack.Pop();
                    perfMarkerData.DrawCallEndIndex = drawCallCount - 1;
                    if (perfMarkerData.DrawCallEndIndex < perfMarkerData.DrawCallStartIndex)
                    {
                        perfMarkerData.DrawCallStartIndex = perfMarkerData.DrawCallEndIndex = -1;
                    }
                }
            }

            // Force the showing of draw calls if no perf markers are being reported.
            if (!hasPerfMarker)
            {
                // Without markers the draw calls are the only content, so they are forced visible.
                ShowDrawCallsInPerfMarkerView = true;
            }
            RecalculateIndexMaps();

            // The row count is the number of mapped rows, or the whole list when nothing was
            // mapped.
            int childCount = rowIndexToDataIndexMap.Count;
            if (childCount == 0)
            {
                childCount = perfMarkerDataList.Count;
            }

            // Do not sort while adding columns else we might get handle issues with the DataGridView control
            TreeDataGridViewColumn perfMarkerViewNameColumn = new TreeDataGridViewColumn();
            // The Name column fills the width. The Draw Call # column is fixed at 70 pixels so the
            // fill column does not take everything.
            perfMarkerViewNameColumn.HeaderText = "Name";
            perfMarkerViewNameColumn.ReadOnly = true;
            perfMarkerViewNameColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            perfMarkerViewNameColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            perfMarkerViewNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            perfMarkerViewNameColumn.Resizable = DataGridViewTriState.False;
            perfMarkerViewNameColumn.MinimumWidth = 100;
            perfMarkerTree.Columns.Add(perfMarkerViewNameColumn);

            DataGridViewTextBoxColumn perfMarkerViewDrawCallsColumn = new DataGridViewTextBoxColumn();
            perfMarkerViewDrawCallsColumn.HeaderText = "Draw\nCall\n#";
            perfMarkerViewDrawCallsColumn.ReadOnly = true;
            perfMarkerViewDrawCallsColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            perfMarkerViewDrawCallsColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // Since the auto-fill column sizes the other column as a percentage of its width, we have to have a
            // column sized for draw calls.  Else, the PerfMarker column would get extremely wide.
            perfMarkerViewDrawCallsColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            perfMarkerViewDrawCallsColumn.Resizable = DataGridViewTriState.False;
            perfMarkerViewDrawCallsColumn.Width = 70;
            perfMarkerViewDrawCallsColumnIndex = perfMarkerTree.Columns.Add(perfMarkerViewDrawCallsColumn);

            // In virtual mode this creates the rows, which are filled through CellValueNeeded.
            perfMarkerTree.RowCount = childCount;
            errorMessage = string.Empty;
            return true;
        }

        private void ClearSelectionInPerfMarkerTree()
        {
            perfMarkerTree.ClearSelection();
            perfMarkerTree.CurrentCell = null;
        }

        private void UpdateSelectedItemInPerfMarkerTree()
        {
            // Do not update PerfMarker/draw call selection if handling event where draw call selection was
            // made by user.
            if (skipNextDrawCallUpdate)
            {
                // Consumes the flag set when the selection came from the tree itself.
                skipNextDrawCallUpdate = false;
                return;
            }

            // Detached while selecting programmatically, so the selection does not feed back into
            // the slider; the finally block reattaches it.
            perfMarkerTree.CurrentCellChanged -= PerfMarkerTree_CurrentCellChanged;
            try
            {
                drawCallSlider.ShowSelectedRegion = false;

                // Maps the slider's draw call to its data index, which is -1 when draw calls are
                // hidden. Its ancestors are expanded, rows and maps are rebuilt, and the row is
                // selected if it falls inside the table.
                int drawCallIndex = drawCallSlider.Value;
                int dataIndex = MapDrawCallIndexToRowIndex(drawCallIndex);
                if (dataIndex != -1)
                {
                    // Ensure the selected draw call is visible in the tree view.
                    perfMarkerDataList[dataIndex].ExpandAllParents();
                    RecalculateIndexMaps();
                    perfMarkerTree.Rows.Clear();
                    perfMarkerTree.RowCount = rootPerfMarkerData.TotalChildren(true);

                    int rowIndex = MapDataIndexToRowIndex(dataIndex);
                    if (rowIndex >= 0 && rowIndex < perfMarkerTree.RowCount)
                    {
                        perfMarkerTree.Rows[rowIndex].Selected = true;
                        perfMarkerTree.CurrentCell = perfMarkerTree[0, rowIndex];
                    }
                    else
                    {
                        ClearSelectionInPerfMarkerTree();
                    }
                }
                else
                {
                    ClearSelectionInPerfMarkerTree();
                }

            }
            finally
            {
                perfMarkerTree.CurrentCellChanged += PerfMarkerTree_CurrentCellChanged;
            }
        }

        private void ProfilePerfMarker(PerfMarkerData perfMarkerData, bool autoClickNewButton)
        {
            if (perfMarkerData != null)
            {
                // -1 means the marker enclosed no draw calls, so there is nothing to profile.
                if (perfMarkerData.DrawCallStartIndex == -1)
                {
                    string reason = string.Format("\"{0}\" does not contain any draw calls. It cannot be profiled.", perfMarkerData.Text);
                    ThreadSafeReportError(reason, string.Empty);
                    return;
                }

                // Builds a title such as PerfMarker "Shadows" Profile (Draw Calls 5 - 9). The
                // marker is passed along so the dialog's handlers profile the range.
                string strProfileName = string.Format("PerfMarker \"{0}\" Profile (Draw Calls {1} - {2})",
                                                      perfMarkerData.Text,
                                                      perfMarkerData.DrawCallStartIndex,
                                                      perfMarkerData.DrawCallEndIndex);
                ProfileDrawCalls(perfMarkerData.ProfileList, strProfileName, autoClickNewButton, perfMarkerData);
            }
        }

        /// <summary>
        /// Sends profileCmd numOfRuns times and returns one list per run, holding column 1 of each
        /// returned row. It returns null as soon as one run fails, and earlier runs are dropped. If
        /// the counter reset fails, no run is made and the list comes back empty. The profiled
        /// application is brought to the foreground for the runs, and the client is brought back
        /// and the counter selection put back even on an exception.
        /// </summary>
        private List<List<double>> DoGPUTimeProfileRange(string profileCmd, out string errorMessage, ProfileDataSingle.TwoParamDelegate profilingProgress = null, int numOfRuns = 1)
        {
            string state = string.Empty;
            errorMessage = string.Empty;

            List<List<double>> retVal = new List<List<double>>();
            // The profiled application is brought forward for the runs. The finally block brings
            // the client back and restores the counter selection saved here.
            ConnectionManager.Instance.BringApplicationToForeground();
            // Store off previous counters
            String oldCounterString = FrameProfiler.Instance.GetSelectedCounters();
            try
            {
                // Set back to default for normal counter reading
                if (ServerComms.Instance.SendProfilerCommand("CounterSelect.txt=0", out state, out errorMessage))
                {
                    // Read the counters
                    for (int runCount = 0; runCount < numOfRuns; ++runCount)
                    {
                        // Send the progress report call back
                        if (profilingProgress != null)
                        {
                            // Progress is reported before each run, as (runs done, total runs).
                            profilingProgress(runCount, numOfRuns);
                        }

                        List<double> list = new List<double>();
                        if (ServerComms.Instance.SendProfilerCommand(profileCmd, out state, out errorMessage))
                        {
                            List<List<double>> tempList = ProfileDataSingle.FromXMLSimplified(state, false, out errorMessage);
                            foreach (List<double> item in tempList)
                            {
                                // Keeps each row's second value. There is one row per range in the
                                // command, so list[i] is the time of the i-th range.
                                list.Add(item.ToArray()[1]);
                            }
                            retVal.Add(list);
                        }
                        else
                        {
                            // A failure without a message gets a generic one, and all earlier runs
                            // are discarded.
                            if (errorMessage == String.Empty)
                            {
                                errorMessage = "Profiling operation failed. This may occur due to the presence of unsupported hardware or due to incorrect server configuration.";
                            }

                            return null;
                        }
                    }
                }
            }
            finally
            {
                string selectError;
                int count;
                FrameProfiler.Instance.SelectCounters(out selectError, oldCounterString, out count);
                MainForm.Instance.BringToForeground();
            }

            return retVal;
        }

        private void RefreshPerfMarkerTreeGPUTimeColumn()
        {

            // Sets the bar range from the smallest and largest marker times, always including 0
            // because both start at 0: times 0.5 and 2.0 give 0 to 2.0. The column and the first
            // selected row are then repainted.
            if (gpuTimeColumn != null)
            {
                double minVal = 0.0;
                double maxVal = 0.0;
                foreach (PerfMarkerData perfMarkerData in perfMarkerDataList)
                {
                    if (maxVal < perfMarkerData.GPUTime)
                    {
                        maxVal = perfMarkerData.GPUTime;
                    }

                    if (minVal > perfMarkerData.GPUTime)
                    {
                        minVal = perfMarkerData.GPUTime;
                    }
                }

                gpuTimeColumn.MaxValue = maxVal;
                gpuTimeColumn.MinValue = minVal;
                perfMarkerTree.InvalidateColumn(perfMarkerViewGpuTimeColumnIndex);
            }

            perfMarkerTree.InvalidateRow(perfMarkerTree.SelectedRows[0].Index);
        }

        private bool GetPerfMarkerGPUTimes(out string errorMessage)
        {
            // Fills GPUTime for every marker with draw calls and adds or refreshes the GPU Time
            // column. Single-draw-call entries copy their time from gpuTimeList. Ranges are
            // grouped so that each group can be profiled by one ProfileRange command.
            errorMessage = string.Empty;
            double minVal = 0.0;
            double maxVal = 0.0;
            string strProfileCmd = "ProfileRange.xml=";
            string strNoHash = "?NoHashData=1";
            string strCmd = strProfileCmd; // prepare for xml
            Dictionary<PerfMarkerData, PerfMarkerData> perfMarkersToSkip = new Dictionary<PerfMarkerData, PerfMarkerData>();
            List<List<PerfMarkerData>> listOfPerfMarkerStartEndLists = new List<List<PerfMarkerData>>();
            foreach (PerfMarkerData perfMarkerData in perfMarkerDataList)
            {
                if (perfMarkerData.DrawCallStartIndex != -1)
                {
                    // One draw call: its time is already in gpuTimeList, at the 0-based index.
                    if (perfMarkerData.DrawCallStartIndex == perfMarkerData.DrawCallEndIndex)
                    {
                        perfMarkerData.GPUTime = gpuTimeList[perfMarkerData.DrawCallStartIndex - 1];
                        if (maxVal < perfMarkerData.GPUTime)
                        {
                            maxVal = perfMarkerData.GPUTime;
                        }

                        if (minVal > perfMarkerData.GPUTime)
                        {
                            minVal = perfMarkerData.GPUTime;
                        }
                    }
                    else
                    {
                        // Can't profile the last item again if still needed to be profiled
                        // (This will slow things down due to the comparisons being made)
                        if (listOfPerfMarkerStartEndLists.Count > 0)
                        {
                            // A range equal to the last member of the newest group is not sent
                            // again. It copies that member's time afterwards.
                            List<PerfMarkerData> perfMarkerStartEndList = listOfPerfMarkerStartEndLists[listOfPerfMarkerStartEndLists.Count - 1];
                            if (perfMarkerStartEndList.Count > 0)
                            {
                                PerfMarkerData data = perfMarkerStartEndList[perfMarkerStartEndList.Count - 1];
                                if ((data.DrawCallStartIndex == perfMarkerData.DrawCallStartIndex) &&
                                    (data.DrawCallEndIndex == perfMarkerData.DrawCallEndIndex))
                                {
                                    perfMarkersToSkip.Add(perfMarkerData, data);
                                    continue;
                                }
                            }
                        }

                        // The range joins the first group where its start lies outside every
                        // member's range; otherwise it starts a new group. Take A 1–10, its child
                        // B 1–5, then C 6–10. A opens group 1. B's start is inside A, so B opens
                        // group 2. C fails group 1 and joins group 2.
                        bool foundList = false;
                        foreach (List<PerfMarkerData> perfMarkerStartEndList in listOfPerfMarkerStartEndLists)
                        {
                            bool foundInRange = true;
                            foreach (PerfMarkerData data in perfMarkerStartEndList)
                            {
                                if ((perfMarkerData.DrawCallStartIndex >= data.DrawCallStartIndex) &&
                                    (perfMarkerData.DrawCallStartIndex <= data.DrawCallEndIndex))
                                {
                                    foundInRange = false;
                                    break;
                                }
                            }

                            if (foundInRange)
                            {
                                foundList = true;
                                perfMarkerStartEndList.Add(perfMarkerData);
                                break;
                            }
                        }

                        if (!foundList)
                        {
                            List<PerfMarkerData> newList = new List<PerfMarkerData>();
                            newList.Add(perfMarkerData);
                            listOfPerfMarkerStartEndLists.Add(newList);
                        }
                    }
                }
            }


            // One command per group: "ProfileRange.xml=1,10?NoHashData=1" for group 1 above and
            // "ProfileRange.xml=1,5,6,10?NoHashData=1" for group 2.
            foreach (List<PerfMarkerData> perfMarkerStartEndList in listOfPerfMarkerStartEndLists)
            {
                // Need to prepare for sending a new PerfMarkerProfileRange by resetting variables
                strCmd = strProfileCmd.ToString();
                bool first = true;

                // Sorted by start, so the command lists ranges in draw-call order and result[0][i]
                // belongs to the i-th member.
                perfMarkerStartEndList.Sort(delegate(PerfMarkerData item1, PerfMarkerData item2)
                {
                    return item1.DrawCallStartIndex.CompareTo(item2.DrawCallStartIndex);
                });

                // Append the draw call range of each perfmarker
                foreach (PerfMarkerData perfMarkerData in perfMarkerStartEndList)
                {
                    if (!first)
                    {
                        strCmd += ",";
                    }
                    else
                    {
                        first = false;
                    }
                    strCmd += perfMarkerData.DrawCallStartIndex + "," + perfMarkerData.DrawCallEndIndex;
                }

                // append NoHashData at end.
                strCmd += strNoHash;
                // One run per group. A failed group leaves its markers' times unchanged, and the
                // next group still runs.
                List<List<double>> result = DoGPUTimeProfileRange(strCmd, out errorMessage, null);
                if (result != null && result.Count > 0)
                {
                    for (int i = 0; i < perfMarkerStartEndList.Count; ++i)
                    {
                        perfMarkerStartEndList[i].GPUTime = result[0][i];
                        if (maxVal < result[0][i])
                        {
                            maxVal = result[0][i];
                        }

                        if (minVal > result[0][i])
                        {
                            minVal = result[0][i];
                        }
                    }
                }
            }

            // Set GPU Times for PerfMarkers that needed profiling again so we didn't send them to the server
            foreach (KeyValuePair<PerfMarkerData,PerfMarkerData> perfMarkerToSkip in perfMarkersToSkip)
            {
                // Copies the time from the marker that was profiled in its place.
                perfMarkerToSkip.Key.GPUTime = perfMarkerToSkip.Value.GPUTime;
            }

            // The column is created with the range found here. Later runs only repaint it and keep
            // the range it was created with.
            if (gpuTimeColumn == null)
            {
                gpuTimeColumn = new BarGraphDataGridViewColumn(Color.LightGray, Color.DarkGray);
                gpuTimeColumn.HeaderText = "GPU\nTime\n(ms)";
                gpuTimeColumn.ReadOnly = true;
                gpuTimeColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                gpuTimeColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                gpuTimeColumn.MaxValue = maxVal;
                gpuTimeColumn.MinValue = minVal;
                gpuTimeColumn.Width = 70;
                // Since the auto-fill column sizes the other column as a percentage of its width, we have to have a
                // column sized for GPU Times.  Else, the PerfMarker column would get extremely wide.
                gpuTimeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                gpuTimeColumn.Resizable = DataGridViewTriState.False;
                perfMarkerViewGpuTimeColumnIndex = perfMarkerTree.Columns.Add(gpuTimeColumn);
            }
            else
            {
                perfMarkerTree.InvalidateColumn(gpuTimeColumn.Index);
            }

            // errorMessage holds only the outcome of the last group profiled.
            return errorMessage == string.Empty;
        }

        private bool IsValidDrawCall(string funcName, string intfPtr, string[] apiDrawFuncs)
        {
            // A draw call counts when its function name is in the API's draw list. Under DX11, a
            // call on a context other than the main one counts only when capture-on-pause and
            // command-list flattening are both on.
            if (ConnectionManager.Instance.ProcessInfo == null)
            {
                return false;
            }

            if (ConnectionManager.Instance.ProcessInfo.API == "DX11" &&
                intfPtr != APITraceData.Instance.MainContext)
            {
                // If this is broadcast mode, then the command could be for a different interface ptr.
                // We will want to record the command for profiling
                // when flatten command list is enabled
                // but only when paused since only the profile draw call={0} command does it.
                if (!GlobalSettings.Instance.CaptureOnPause || !GlobalSettings.Instance.GetBoolData("FlattenCommandLists"))
                {
                    return false;
                }
            }

            foreach (String apiDrawFunc in apiDrawFuncs)
            {
                if (funcName == apiDrawFunc)
                {
                    return true;
                }
            }
            return false;
        }

        // Map a table row index to a PerfMarkerData index.
        private int MapRowIndexToDataIndex(int rowIndex)
        {
            // Row to data index: -1 for a row the map lacks, and the row itself when the map is
            // empty.
            if (rowIndexToDataIndexMap != null && rowIndexToDataIndexMap.Count > 0)
            {
                // Use the map to return the associated data index.
                if (rowIndexToDataIndexMap.ContainsKey(rowIndex))
                {
                    return rowIndexToDataIndexMap[rowIndex];
                }
                return -1;
            }
            // Same index if no child nodes are hidden.
            return rowIndex;
        }

        // Map a PerfMarkerData index to a table row index.
        private int MapDataIndexToRowIndex(int dataIndex)
        {
            // Data index to row: -1 for an entry with no row, and the index itself when the map is
            // empty.
            if (dataIndexToRowIndexMap != null && dataIndexToRowIndexMap.Count > 0)
            {
                // Use the map to return the associated row index.
                if (dataIndexToRowIndexMap.ContainsKey(dataIndex))
                {
                    return dataIndexToRowIndexMap[dataIndex];
                }
                return -1;
            }
            // Same index if no child nodes are hidden.
            return dataIndex;
        }

        // Map a draw call index to a PerfMarkerData index.
        private int MapDrawCallIndexToRowIndex(int drawCallIndex)
        {
            // Draw call number to data index: -1 when draw-call rows are hidden or the number is
            // unknown.
            if (showDrawCallsInPerfMarkerView && drawCallIndexToPerfMarkerTreeRow.ContainsKey(drawCallIndex))
            {
                return drawCallIndexToPerfMarkerTreeRow[drawCallIndex];
            }
            return -1;
        }

        private void RecalculateIndexMaps()
        {
            // Gives consecutive rows to visible entries in list order. A collapsed entry's
            // descendants follow it in the list, so the next TotalChildren(false) entries are
            // skipped. In [A collapsed, a1, a2, a3, B] with a count of 3 for A, row 0 is A and row
            // 1 is B. Hidden draw calls get no row.
            rowIndexToDataIndexMap.Clear();
            dataIndexToRowIndexMap.Clear();
            if (perfMarkerTree.TreeColumnIndex > -1)
            {
                int rowIndex = 0;
                for (int dataIndex = 0; dataIndex < perfMarkerDataList.Count; ++dataIndex)
                {
                    PerfMarkerData perfMarkerData = perfMarkerDataList[dataIndex];
                    if (perfMarkerData.Visible)
                    {
                        rowIndexToDataIndexMap[rowIndex] = dataIndex;
                        dataIndexToRowIndexMap[dataIndex] = rowIndex;
                        ++rowIndex;
                        if (!perfMarkerData.Expanded)
                        {
                            // Skip any children for a perfmarker child node that is not expanded by the user.
                            dataIndex += perfMarkerData.TotalChildren(false);
                        }
                    }
                }
            }
        }

        private void SetDrawCallVisibilityInPerfMarkerView(bool isVisible)
        {
            // Only draw-call entries change; markers stay visible.
            foreach (PerfMarkerData perfMarkerData in perfMarkerDataList)
            {
                if (perfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.DrawCall)
                {
                    perfMarkerData.Visible = isVisible;
                }
            }
        }
        
        private void SortPerfMarkerDataChildren(PerfMarkerData perfMarkerData, List<PerfMarkerData> sortedList, int columnIndex, bool sortDescending)
        {
            // Appends each child of perfMarkerData to sortedList in sorted order, each followed by
            // its own sorted subtree, so parents still precede their descendants. Leaves covering
            // one draw call are re-entered in drawCallIndexToPerfMarkerTreeRow at their new
            // position.
            if (sortedList == null || perfMarkerData.Children.Count == 0)
            {
                return;
            }

            List<PerfMarkerData> localSortedList = new List<PerfMarkerData>();
            foreach (PerfMarkerData childPerfMarkerData in perfMarkerData.Children)
            {
                localSortedList.Add(childPerfMarkerData);
            }

            // The GPU Time column sorts by time. Every other column, the Draw Call # one included,
            // sorts by tableIndex, the original trace order.
            if (columnIndex == perfMarkerViewGpuTimeColumnIndex)
            {
                localSortedList.Sort(delegate(PerfMarkerData item1, PerfMarkerData item2)
                {
                    return sortDescending ? item2.GPUTime.CompareTo(item1.GPUTime) : item1.GPUTime.CompareTo(item2.GPUTime);
                });
            }
            else
            {
                localSortedList.Sort(delegate(PerfMarkerData item1, PerfMarkerData item2)
                {
                    return sortDescending ? item2.TableIndex.CompareTo(item1.TableIndex) : item1.TableIndex.CompareTo(item2.TableIndex);
                });
            }

            for (int i = 0; i < localSortedList.Count; ++i)
            {
                PerfMarkerData nextChildData = localSortedList[i];
                sortedList.Add(nextChildData);
                if (nextChildData.Children.Count == 0)
                {
                    if (nextChildData.DrawCallStartIndex != -1 && nextChildData.DrawCallStartIndex == nextChildData.DrawCallEndIndex)
                    {
                        drawCallIndexToPerfMarkerTreeRow.Add(nextChildData.DrawCallStartIndex, sortedList.Count - 1);
                    }
                }

                // Re-parent the child and sort its own children.
                nextChildData.Parent = null; // Get around COM problem by not casting this to TreeDataGridViewNodeCell
                nextChildData.Parent = perfMarkerData;
                SortPerfMarkerDataChildren(nextChildData, sortedList, columnIndex, sortDescending);
            }
        }

        private void SortPerfMarkerColumn(int columnIndex)
        {
            // Only the Draw Call # and GPU Time columns sort. A column without a sort glyph starts
            // descending, except the Draw Call # column after another column was sorted, which
            // starts ascending and so restores trace order. Later clicks toggle, so GPU Time
            // clicked twice goes descending, then ascending.
            if (columnIndex == perfMarkerViewDrawCallsColumnIndex ||
                columnIndex == perfMarkerViewGpuTimeColumnIndex)
            {
                // Clicking on the draw calls column is considered a request to restore the
                // original order (which is index order) as it is the only ordering that
                // can be relied on.  All others could have duplicate values or would be
                // difficult to rely on after changing PerfMarker text, times, etc.
                // Because of this, we will always start that particular column's sorting via
                // a descending sort.
                SortOrder sortOrder = perfMarkerTree.Columns[columnIndex].HeaderCell.SortGlyphDirection;
                SortOrder newSortOrder;
                if (sortOrder == SortOrder.None)
                {
                    newSortOrder = (columnIndex == perfMarkerViewDrawCallsColumnIndex && perfMarkerViewLastSortColumnIndex != -1) ? SortOrder.Ascending : SortOrder.Descending;
                }
                else
                {
                    newSortOrder = (sortOrder == SortOrder.Descending) ? SortOrder.Ascending : SortOrder.Descending;
                }

                // Clear draw call to row index association
                drawCallIndexToPerfMarkerTreeRow.Clear();

                // Sorted data
                List<PerfMarkerData> sortedList = new List<PerfMarkerData>();
                // The whole list is rebuilt from the root.
                SortPerfMarkerDataChildren(rootPerfMarkerData, sortedList, columnIndex, newSortOrder == SortOrder.Descending);

                perfMarkerTree.Columns[columnIndex].HeaderCell.SortGlyphDirection = newSortOrder;
                // The previous column's glyph is cleared when another column is sorted.
                if (columnIndex != perfMarkerViewLastSortColumnIndex)
                {
                    // Clear sort direction on previous column.
                    if (perfMarkerViewLastSortColumnIndex >= 0)
                    {
                        perfMarkerTree.Columns[perfMarkerViewLastSortColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.None;
                    }
                    perfMarkerViewLastSortColumnIndex = columnIndex;
                }
                
                // The sorted list becomes the data order, and the maps, selection and rows follow
                // it.
                perfMarkerDataList = sortedList;
                RecalculateIndexMaps();

                UpdateSelectedItemInPerfMarkerTree();
                // Refresh still needed as no events are called when clearing columns or adding columns
                perfMarkerTree.Refresh();
            }
        }

        private void PerfMarkerTree_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
        {
            // Virtual-mode source of every cell: column 0 is the entry itself, drawn by the tree
            // column; column 1 is the draw call number or range; column 2 is the GPU time. Rows
            // without data stay empty.
            int dataIndex = MapRowIndexToDataIndex(e.RowIndex);
            if (dataIndex != -1)
            {
                if (dataIndex < perfMarkerDataList.Count)
                {
                    PerfMarkerData perfMarkerData = perfMarkerDataList[dataIndex];
                    switch (e.ColumnIndex)
                    {
                        case 0:
                            e.Value = perfMarkerData;
                            break;
                        case 1:
                            string cellText;

                            // Draw Call # column.
                            if (perfMarkerData.DrawCallStartIndex != -1)
                            {
                                cellText = perfMarkerData.DrawCallStartIndex.ToString();

                                DrawCallProfileDataList profileList = null;

                                // A range shows as "5 - 9" and uses the marker's own profiles. A
                                // single draw call uses the global list, when any profiling data
                                // exists.
                                if (perfMarkerData.DrawCallEndIndex != perfMarkerData.DrawCallStartIndex)
                                {
                                    cellText += string.Format(" - {0}", perfMarkerData.DrawCallEndIndex);
                                    profileList = perfMarkerData.ProfileList;
                                }
                                else if (DrawCallList.Instance.ProfileDataList.Count > 0)
                                {
                                    profileList = DrawCallList.Instance.ProfileDataList[perfMarkerData.DrawCallStartIndex - 1];
                                }

                                // One "*" when there is more than one profile, and a second when
                                // the current one is not the base, as in "5 - 9**".
                                if (profileList != null && profileList.Count > 1)
                                {
                                    cellText += "*";
                                    if (!profileList.CurrentIsBase)
                                    {
                                        cellText += "*";
                                    }
                                }
                            }
                            else
                            {
                                cellText = PerfMarkerViewUnavailableDataValue;
                            }
                            e.Value = cellText;
                            break;
                        case 2:
                            if (perfMarkerData.DrawCallStartIndex != -1)
                            {
                                e.Value = perfMarkerData.GPUTime;
                            }
                            else
                            {
                                e.Value = PerfMarkerViewUnavailableDataValue;
                            }
                            break;
                    }
                }
            }
        }

        private void PerfMarkerTree_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value == null)
            {
                // There is a bug in the treeview control where it tries to set the treeview cell style value to null.
                // So, here we just ignore the null reference case and allow the control to finish filling in its default values.
                return;
            }
            // Doubles with a fractional part show four decimals and whole numbers none: 2.5 shows
            // as "2.5000" and 3.0 as "3".
            if (e.Value.GetType() == Type.GetType("System.Double"))
            {
                double value = (double)e.Value;
                if (value - (Math.Truncate(value)) > 0)
                {
                    e.CellStyle.Format = "N4";
                }
                else
                {
                    e.CellStyle.Format = "N0";
                }
            }
        }

        private void PerfMarkerTree_NodeStateChanged(object sender, TreeDataGridViewNodeStateChangedEventArgs e)
        {
            // Reattaches the handler that NodeStateChanging removed, and rebuilds the maps for the
            // new expansion.
            perfMarkerTree.CurrentCellChanged += new EventHandler(PerfMarkerTree_CurrentCellChanged);
            RecalculateIndexMaps();
        }

        private void PerfMarkerTree_NodeStateChanging(object sender, TreeDataGridViewNodeStateChangedEventArgs e)
        {
            // Expanding or collapsing moves the current cell; the handler is detached so that move
            // does not change the slider.
            perfMarkerTree.CurrentCellChanged -= PerfMarkerTree_CurrentCellChanged;
        }

        private void GetGPUTimeButton_Click(object sender, EventArgs e)
        {
            string reason = string.Empty;
            if (!GetPerfMarkerGPUTimes(out reason))
            {
                ThreadSafeReportError(reason, string.Empty);
            }
        }

        private void PerfMarkerTree_CurrentCellChanged(object sender, EventArgs e)
        {
            // Moves the slider to the first draw call of the selected entry, and for a range of
            // several draw calls highlights that range on the slider. Entries with no draw calls
            // change nothing.
            TreeDataGridView treeView = (TreeDataGridView)sender;

            // Mono makes a clicked or keyed row current before it selects it, and makes the first
            // row current by itself when rows are added or the tree is shown: the current row is
            // read, while the tree has the mouse or the keys.
            int selectedRowIndex = -1;
            if ((treeView.Capture || treeView.Focused) && treeView.CurrentCell != null)
            {
                selectedRowIndex = treeView.CurrentCell.RowIndex;
            }

            // Set draw call selection through slider if row index selection was valid.
            if (selectedRowIndex != -1)
            {
                int dataIndex = MapRowIndexToDataIndex(selectedRowIndex);
                if (dataIndex != -1)
                {
                    if (dataIndex < perfMarkerDataList.Count)
                    {
                        PerfMarkerData perfMarkerData = perfMarkerDataList[dataIndex];
                        // Draw call numbers here are 1-based, so 0 and -1 are excluded.
                        if (perfMarkerData.DrawCallStartIndex > 0)
                        {
                            // Main app draw calls are 1-based.
                            if (drawCallSlider.Value != perfMarkerData.DrawCallStartIndex)
                            {
                                // Prevent drawcall updates caused by this event since this event has already occurred.
                                skipNextDrawCallUpdate = true;
                                drawCallSlider.Value = perfMarkerData.DrawCallStartIndex;
                            }

                            // The highlight spans the start to the end draw call.
                            if (perfMarkerData.DrawCallStartIndex != perfMarkerData.DrawCallEndIndex)
                            {
                                drawCallSlider.SelectedRegionStartValue = perfMarkerData.DrawCallStartIndex;
                                drawCallSlider.SelectedRegionEndValue = perfMarkerData.DrawCallEndIndex;
                                drawCallSlider.ShowSelectedRegion = true;
                            }
                            else
                            {
                                drawCallSlider.ShowSelectedRegion = false;
                            }
                        }
                    }
                }
            }
        }

        private void PerfMarkerTree_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Show PerfMarker context menu if right clicking on a cell
                if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
                {
                    // Explicitly set current cell.  Context menu not shown per docs which say ContextMenuStrip property must be set.
                    // Ugly reflection workarounds on this don't work either.  Must be a DataGridView bug.
                    perfMarkerTree.CurrentCell = perfMarkerTree[e.ColumnIndex, e.RowIndex];
                    // Sets the current cell so the menu acts on the clicked row. A click outside
                    // the cells suppresses the menu.
                    showPerfMarkerContextMenu = true;
                }
                else
                {
                    showPerfMarkerContextMenu = false;
                }
            }
        }

        private void PerfMarkerTree_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Column header sorting requested if left clicking column header
                SortPerfMarkerColumn(e.ColumnIndex);
            }
        }

        private void PerfMarkerTreeContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // No menu after the GPU-time error, and none when the click missed the cells; the item
            // states below are still set.
            if (errorWithGPUTime == true)
            {
                e.Cancel = true;
                return;
            }

            if (!showPerfMarkerContextMenu)
            {
                // Here we cancel context menu from showing due to events not being fired for the
                // column header.  If the user did not click in a real cell, we don't want to
                // show any context menu.  We must do this here since cancelling it in the
                // CellMouseDownEvent handler has no affect due to the way the DataGridView works. 
                e.Cancel = true;
            }

            // The show, expand and collapse items need markers.
            showDrawCallsMenuItem.Checked = ShowDrawCallsInPerfMarkerView;
            showDrawCallsMenuItem.Enabled = hasPerfMarker;
            expandAllPerfMarkersMenuItem.Enabled = hasPerfMarker;
            collapseAllPerfMarkersMenuItem.Enabled = hasPerfMarker;

            int rowIndex = -1;
            if (perfMarkerTree.SelectedRows.Count > 0)
            {
                rowIndex = perfMarkerTree.SelectedRows[0].Index;
            }

            if (rowIndex != -1)
            {
                int dataIndex = MapRowIndexToDataIndex(rowIndex);
                if (dataIndex != -1)
                {
                    if (dataIndex < perfMarkerDataList.Count)
                    {
                        PerfMarkerData perfMarkerData = perfMarkerDataList[dataIndex];
                        // The entry is kept in the item's Tag for PerfMarkerMenuHandler.
                        profilePerfMarkerMenuItem.Tag = perfMarkerData;
                        // Draw-call rows, and markers with exactly one draw call, are offered as
                        // that draw call. Previous Profiles then looks at the slider's draw call.
                        if (perfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.DrawCall ||
                            ((perfMarkerData.DrawCallStartIndex != -1) &&
                             (perfMarkerData.DrawCallStartIndex == perfMarkerData.DrawCallEndIndex)))
                        {
                            // Single draw call
                            profilePerfMarkerMenuItem.Text = string.Format(ProfileDrawCallMenuText, perfMarkerData.DrawCallStartIndex);
                            profilePerfMarkerMenuItem.Enabled = true;
                            previousPerfMarkerProfilesMenuItem.Enabled = DrawCallList.Instance.ProfileDataList[drawCallSlider.Value - 1].Count > 1;
                        }
                        else
                        {
                            // PerfMarker or Command List.
                            string strText = ProfilePerfMarkerMenuText;
                            // For markers, the Profile item is enabled only when the marker has at
                            // least one stored profile, and never when it has no multi-draw-call
                            // range. A command list without a range suggests enabling flattening.
                            bool shouldEnableProfileButton = perfMarkerData.ProfileList.Count > 0;


                            if ((perfMarkerData.DrawCallStartIndex != -1) && (perfMarkerData.DrawCallStartIndex != perfMarkerData.DrawCallEndIndex))
                            {
                                // PerfMarker can be profiled
                                strText += string.Format(" (Draw Calls {0} - {1})...", perfMarkerData.DrawCallStartIndex, perfMarkerData.DrawCallEndIndex);
                            }
                            else
                            {
                                // Command list can't easily be profiled, let the user know.
                                if (perfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.CommandList)
                                {
                                    strText += " (Enable \"Flatten CommandLists\" under Windows > Settings and try again.)";
                                }
                                else
                                {
                                    strText += "...";
                                }
                                shouldEnableProfileButton = false;
                            }
                            profilePerfMarkerMenuItem.Text = strText;
                            profilePerfMarkerMenuItem.Enabled = shouldEnableProfileButton;
                            previousPerfMarkerProfilesMenuItem.Enabled = perfMarkerData.ProfileList.Count > 1;
                        }
                    }
                }
            }
        }

        private void PerfMarkerMenuHandler(bool doProfile)
        {
            // doProfile true starts a new profile at once; false only shows previous ones.
            // Command-list entries do nothing.
            PerfMarkerData perfMarkerData = profilePerfMarkerMenuItem.Tag as PerfMarkerData;
            if (perfMarkerData != null)
            {

                if ((perfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.DrawCall) ||
                    ((perfMarkerData.DrawCallStartIndex != -1) &&
                     (perfMarkerData.DrawCallStartIndex == perfMarkerData.DrawCallEndIndex)))
                {
                    // Single draw call
                    ProfileDrawCall(perfMarkerData.DrawCallStartIndex, doProfile);
                }
                else if (perfMarkerData.PerfMarkerType == PerfMarkerData.PerfMarkerDataType.PerfMarker)
                {
                    ProfilePerfMarker(perfMarkerData, doProfile);
                }
            }
        }

        private void ProfilePerfMarkerMenuItem_Click(object sender, EventArgs e)
        {
            // Do Profile
            PerfMarkerMenuHandler(true);
        }

        private void PreviousPerfMarkerProfilesMenuItem_Click(object sender, EventArgs e)
        {
            // Show Previous Profiles
            PerfMarkerMenuHandler(false);
        }

        private void ShowDrawCallsMenuItem_Click(object sender, EventArgs e)
        {
            // Goes through the property, which rebuilds the rows and keeps the selection where it
            // can.
            ShowDrawCallsInPerfMarkerView = !ShowDrawCallsInPerfMarkerView;
        }

        private void ExpandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            perfMarkerTree.ExpandCollapseAllCells(TreeDataGridView.CellExpandCollapseType.Expand);
        }

        private void CollapseAllPerfMarkersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            perfMarkerTree.ExpandCollapseAllCells(TreeDataGridView.CellExpandCollapseType.Collapse);
        }

        //--- Designer ------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal of the components container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The perf-marker tree sits on the left of the main splitter. On
        /// the right, the stage strip or feature tree sits beside the dock panel, above the label,
        /// the slider and the jog control. It also wires every event handler used above. The
        /// slider's range starts as 1..0 until data arrives.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameDebuggerForm));
            DockPanelSkin dockPanelSkin = new DockPanelSkin();
            AutoHideStripSkin autoHideStripSkin = new AutoHideStripSkin();
            DockPanelGradient autoHideDockStripGradient = new DockPanelGradient();
            TabGradient autoHideTabGradient = new TabGradient();
            DockPaneStripSkin dockPaneStripSkin = new DockPaneStripSkin();
            DockPaneStripGradient documentGradient = new DockPaneStripGradient();
            TabGradient documentActiveTabGradient = new TabGradient();
            DockPanelGradient documentDockStripGradient = new DockPanelGradient();
            TabGradient documentInactiveTabGradient = new TabGradient();
            DockPaneStripToolWindowGradient toolWindowGradient = new DockPaneStripToolWindowGradient();
            TabGradient toolWindowActiveCaptionGradient = new TabGradient();
            TabGradient toolWindowActiveTabGradient = new TabGradient();
            DockPanelGradient toolWindowDockStripGradient = new DockPanelGradient();
            TabGradient toolWindowInactiveCaptionGradient = new TabGradient();
            TabGradient toolWindowInactiveTabGradient = new TabGradient();
            this.stageContextMenuStrip = new ContextMenuStrip(this.components);
            this.editMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.revertMenuItem = new ToolStripMenuItem();
            this.defaultMenuItem = new ToolStripMenuItem();
            this.cloneMenuItem = new ToolStripMenuItem();
            this.renameMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.exportMenuItem = new ToolStripMenuItem();
            this.importMenuItem = new ToolStripMenuItem();
            this.drawCallSliderTableLayoutPanel = new TableLayoutPanel();
            this.drawCallLabel = new Label();
            this.drawCallSlider = new SliderBarGraph();
            this.sliderJogControl = new JogControl();
            this.mainSplitContainer = new SplitContainer();
            this.perfMarkerPanel = new Panel();
            this.perfMarkerLowerPanel = new Panel();
            this.perfMarkerTree = new TreeDataGridView();
            this.perfMarkerTreeContextMenuStrip = new ContextMenuStrip(this.components);
            this.profilePerfMarkerMenuItem = new ToolStripMenuItem();
            this.previousPerfMarkerProfilesMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.showDrawCallsMenuItem = new ToolStripMenuItem();
            this.expandAllPerfMarkersMenuItem = new ToolStripMenuItem();
            this.collapseAllPerfMarkersMenuItem = new ToolStripMenuItem();
            this.perfMarkerUpperPanel = new Panel();
            this.getGPUTimeButton = new Button();
            this.mainTableLayoutPanel = new TableLayoutPanel();
            this.stageSplitContainer = new SplitContainer();
            this.graphicalStageControl = new GraphicalStageControl();
            this.treePanel = new Panel();
            this.treeLowerPanel = new Panel();
            this.tree = new TreeView();
            this.treeUpperPanel = new Panel();
            this.cancelButton = new Button();
            this.saveLayoutButton = new Button();
            this.fdDockPanel = new DockPanel();
            this.drawCallSliderContextMenuStrip = new ContextMenuStrip(this.components);
            this.profileDrawCallMenuItem = new ToolStripMenuItem();
            this.previousProfilesMenuItem = new ToolStripMenuItem();
            this.stageContextMenuStrip.SuspendLayout();
            this.drawCallSliderTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.perfMarkerPanel.SuspendLayout();
            this.perfMarkerLowerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.perfMarkerTree)).BeginInit();
            this.perfMarkerTreeContextMenuStrip.SuspendLayout();
            this.perfMarkerUpperPanel.SuspendLayout();
            this.mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.stageSplitContainer)).BeginInit();
            this.stageSplitContainer.Panel1.SuspendLayout();
            this.stageSplitContainer.Panel2.SuspendLayout();
            this.stageSplitContainer.SuspendLayout();
            this.treePanel.SuspendLayout();
            this.treeLowerPanel.SuspendLayout();
            this.treeUpperPanel.SuspendLayout();
            this.drawCallSliderContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // stageContextMenuStrip
            // 
            this.stageContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.editMenuItem,
                this.toolStripSeparator1,
                this.revertMenuItem,
                this.defaultMenuItem,
                this.cloneMenuItem,
                this.renameMenuItem,
                this.toolStripSeparator2,
                this.exportMenuItem,
                this.importMenuItem});
            this.stageContextMenuStrip.Name = "stageControlContextMenuStrip";
            this.stageContextMenuStrip.Size = new Size(209, 170);
            this.stageContextMenuStrip.Opening += new CancelEventHandler(this.StageContextMenuStrip_Opening);
            // 
            // editMenuItem
            // 
            this.editMenuItem.Name = "editMenuItem";
            this.editMenuItem.Size = new Size(208, 22);
            this.editMenuItem.Text = "&Edit";
            this.editMenuItem.Click += new EventHandler(this.EditMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(205, 6);
            // 
            // revertMenuItem
            // 
            this.revertMenuItem.Name = "revertMenuItem";
            this.revertMenuItem.Size = new Size(208, 22);
            this.revertMenuItem.Text = "&Revert to Default Layout";
            this.revertMenuItem.Click += new EventHandler(this.RevertMenuItem_Click);
            // 
            // defaultMenuItem
            // 
            this.defaultMenuItem.Name = "defaultMenuItem";
            this.defaultMenuItem.Size = new Size(208, 22);
            this.defaultMenuItem.Text = "Set as &Default Layout";
            this.defaultMenuItem.Click += new EventHandler(this.DefaultMenuItem_Click);
            // 
            // cloneMenuItem
            // 
            this.cloneMenuItem.Name = "cloneMenuItem";
            this.cloneMenuItem.Size = new Size(208, 22);
            this.cloneMenuItem.Text = "&Clone";
            // 
            // renameMenuItem
            // 
            this.renameMenuItem.Name = "renameMenuItem";
            this.renameMenuItem.Size = new Size(208, 22);
            this.renameMenuItem.Text = "&Rename...";
            this.renameMenuItem.Click += new EventHandler(this.RenameMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(205, 6);
            // 
            // exportMenuItem
            // 
            this.exportMenuItem.Name = "exportMenuItem";
            this.exportMenuItem.Size = new Size(208, 22);
            this.exportMenuItem.Text = "&Export Layout to File...";
            this.exportMenuItem.Click += new EventHandler(this.ExportMenuItem_Click);
            // 
            // importMenuItem
            // 
            this.importMenuItem.Name = "importMenuItem";
            this.importMenuItem.Size = new Size(208, 22);
            this.importMenuItem.Text = "&Import Layout from File...";
            this.importMenuItem.Click += new EventHandler(this.ImportMenuItem_Click);
            // 
            // drawCallSliderTableLayoutPanel
            // 
            this.drawCallSliderTableLayoutPanel.ColumnCount = 2;
            this.drawCallSliderTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.drawCallSliderTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            this.drawCallSliderTableLayoutPanel.Controls.Add(this.drawCallLabel, 0, 0);
            this.drawCallSliderTableLayoutPanel.Controls.Add(this.drawCallSlider, 0, 1);
            this.drawCallSliderTableLayoutPanel.Controls.Add(this.sliderJogControl, 1, 0);
            this.drawCallSliderTableLayoutPanel.Dock = DockStyle.Fill;
            this.drawCallSliderTableLayoutPanel.Location = new Point(3, 413);
            this.drawCallSliderTableLayoutPanel.Name = "drawCallSliderTableLayoutPanel";
            this.drawCallSliderTableLayoutPanel.RowCount = 2;
            this.drawCallSliderTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.drawCallSliderTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.drawCallSliderTableLayoutPanel.Size = new Size(439, 94);
            this.drawCallSliderTableLayoutPanel.TabIndex = 0;
            this.drawCallSliderTableLayoutPanel.Text = "CustomTrackBar Enabled";
            // 
            // drawCallLabel
            // 
            this.drawCallLabel.AutoEllipsis = true;
            this.drawCallLabel.Dock = DockStyle.Fill;
            this.drawCallLabel.Location = new Point(0, 0);
            this.drawCallLabel.Margin = new Padding(0);
            this.drawCallLabel.Name = "drawCallLabel";
            this.drawCallLabel.Size = new Size(339, 18);
            this.drawCallLabel.TabIndex = 1;
            this.drawCallLabel.Text = "DrawCall 1 / 23 : Draw ( 10, 30, 300 )";
            // 
            // drawCallSlider
            // 
            this.drawCallSlider.BarGraphMarkers = null;
            this.drawCallSliderTableLayoutPanel.SetColumnSpan(this.drawCallSlider, 2);
            this.drawCallSlider.DisplaySliderControl = true;
            this.drawCallSlider.Dock = DockStyle.Fill;
            this.drawCallSlider.LargeChange = 1;
            this.drawCallSlider.Location = new Point(0, 18);
            this.drawCallSlider.Margin = new Padding(0);
            this.drawCallSlider.Maximum = 0;
            this.drawCallSlider.Minimum = 1;
            this.drawCallSlider.Name = "drawCallSlider";
            this.drawCallSlider.NumberOfZoomedBars = 8;
            this.drawCallSlider.SelectedBarColor = Color.Orange;
            this.drawCallSlider.SelectedBarZoomWidth = 15;
            this.drawCallSlider.SelectedRegionColor = SystemColors.Highlight;
            this.drawCallSlider.SelectedRegionEndValue = 1;
            this.drawCallSlider.SelectedRegionStartValue = 1;
            this.drawCallSlider.ShowSelectedRegion = false;
            this.drawCallSlider.Size = new Size(439, 76);
            this.drawCallSlider.TabIndex = 0;
            this.drawCallSlider.Value = 1;
            this.drawCallSlider.ZoomColor = Color.SkyBlue;
            this.drawCallSlider.ValueChanged += new EventHandler(this.FrameSelector_ValueChanged);
            this.drawCallSlider.MouseRightClicked += new EventHandler(this.FrameSelector_MouseRightClicked);
            this.drawCallSlider.MouseMove += new MouseEventHandler(this.DrawCallSlider_MouseMove);
            // 
            // sliderJogControl
            // 
            this.sliderJogControl.BackgroundImage = ((Image)(resources.GetObject("sliderJogControl.BackgroundImage")));
            this.sliderJogControl.Dock = DockStyle.Fill;
            this.sliderJogControl.HandleColor = Color.Orange;
            this.sliderJogControl.Location = new Point(339, 0);
            this.sliderJogControl.Margin = new Padding(0);
            this.sliderJogControl.Maximum = ((uint)(3u));
            this.sliderJogControl.Name = "sliderJogControl";
            this.sliderJogControl.NotchColor = Color.SteelBlue;
            this.sliderJogControl.NotchStyle = JogControl.NotchStyleType.Arrow;
            this.sliderJogControl.Size = new Size(100, 18);
            this.sliderJogControl.TabIndex = 9;
            this.sliderJogControl.ValueChangedInterval = 300;
            this.sliderJogControl.WheelColor = Color.SkyBlue;
            this.sliderJogControl.ValueChanged += new JogControl.JogControlValueChangedEventHandler(this.SliderJogControl_ValueChanged);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Dock = DockStyle.Fill;
            this.mainSplitContainer.FixedPanel = FixedPanel.Panel1;
            this.mainSplitContainer.Location = new Point(0, 0);
            this.mainSplitContainer.Name = "mainSplitContainer";
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.perfMarkerPanel);
            this.mainSplitContainer.Panel1MinSize = 118;
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.mainTableLayoutPanel);
            this.mainSplitContainer.Size = new Size(634, 510);
            this.mainSplitContainer.SplitterDistance = 185;
            this.mainSplitContainer.TabIndex = 6;
            // 
            // perfMarkerPanel
            // 
            this.perfMarkerPanel.Controls.Add(this.perfMarkerLowerPanel);
            this.perfMarkerPanel.Controls.Add(this.perfMarkerUpperPanel);
            this.perfMarkerPanel.Dock = DockStyle.Fill;
            this.perfMarkerPanel.Location = new Point(0, 0);
            this.perfMarkerPanel.Name = "perfMarkerPanel";
            this.perfMarkerPanel.Size = new Size(185, 510);
            this.perfMarkerPanel.TabIndex = 1;
            // 
            // perfMarkerLowerPanel
            // 
            this.perfMarkerLowerPanel.Controls.Add(this.perfMarkerTree);
            this.perfMarkerLowerPanel.Dock = DockStyle.Fill;
            this.perfMarkerLowerPanel.Location = new Point(0, 44);
            this.perfMarkerLowerPanel.Name = "perfMarkerLowerPanel";
            this.perfMarkerLowerPanel.Size = new Size(185, 466);
            this.perfMarkerLowerPanel.TabIndex = 2;
            // 
            // perfMarkerTree
            // 
            this.perfMarkerTree.AllowUserToAddRows = false;
            this.perfMarkerTree.AllowUserToDeleteRows = false;
            this.perfMarkerTree.AllowUserToResizeRows = false;
            this.perfMarkerTree.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.perfMarkerTree.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.perfMarkerTree.ContextMenuStrip = this.perfMarkerTreeContextMenuStrip;
            this.perfMarkerTree.Dock = DockStyle.Fill;
            this.perfMarkerTree.Location = new Point(0, 0);
            this.perfMarkerTree.MultiSelect = false;
            this.perfMarkerTree.Name = "perfMarkerTree";
            this.perfMarkerTree.ReadOnly = true;
            this.perfMarkerTree.RowHeadersVisible = false;
            this.perfMarkerTree.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.perfMarkerTree.RowTemplate.Height = 20;
            this.perfMarkerTree.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.perfMarkerTree.Size = new Size(185, 466);
            this.perfMarkerTree.TabIndex = 0;
            this.perfMarkerTree.TreeColumnIndex = 0;
            this.perfMarkerTree.VirtualMode = true;
            this.perfMarkerTree.NodeStateChanged += new TreeDataGridView.OnNodeStateChangeEventHandler(this.PerfMarkerTree_NodeStateChanged);
            this.perfMarkerTree.NodeStateChanging += new TreeDataGridView.OnNodeStateChangeEventHandler(this.PerfMarkerTree_NodeStateChanging);
            this.perfMarkerTree.CellFormatting += new DataGridViewCellFormattingEventHandler(this.PerfMarkerTree_CellFormatting);
            this.perfMarkerTree.CellMouseDown += new DataGridViewCellMouseEventHandler(this.PerfMarkerTree_CellMouseDown);
            this.perfMarkerTree.CellValueNeeded += new DataGridViewCellValueEventHandler(this.PerfMarkerTree_CellValueNeeded);
            this.perfMarkerTree.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.PerfMarkerTree_ColumnHeaderMouseClick);
            this.perfMarkerTree.CurrentCellChanged += new EventHandler(this.PerfMarkerTree_CurrentCellChanged);
            // 
            // perfMarkerTreeContextMenuStrip
            // 
            this.perfMarkerTreeContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.profilePerfMarkerMenuItem,
                this.previousPerfMarkerProfilesMenuItem,
                this.toolStripMenuItem1,
                this.showDrawCallsMenuItem,
                this.expandAllPerfMarkersMenuItem,
                this.collapseAllPerfMarkersMenuItem});
            this.perfMarkerTreeContextMenuStrip.Name = "perfMarkerTreeContextMenuStrip";
            this.perfMarkerTreeContextMenuStrip.Size = new Size(203, 120);
            this.perfMarkerTreeContextMenuStrip.Opening += new CancelEventHandler(this.PerfMarkerTreeContextMenuStrip_Opening);
            // 
            // profilePerfMarkerMenuItem
            // 
            this.profilePerfMarkerMenuItem.Name = "profilePerfMarkerMenuItem";
            this.profilePerfMarkerMenuItem.Size = new Size(202, 22);
            this.profilePerfMarkerMenuItem.Text = "Profile Perf Marker...";
            this.profilePerfMarkerMenuItem.Click += new EventHandler(this.ProfilePerfMarkerMenuItem_Click);
            // 
            // previousPerfMarkerProfilesMenuItem
            // 
            this.previousPerfMarkerProfilesMenuItem.Name = "previousPerfMarkerProfilesMenuItem";
            this.previousPerfMarkerProfilesMenuItem.Size = new Size(202, 22);
            this.previousPerfMarkerProfilesMenuItem.Text = "Previous Profiles";
            this.previousPerfMarkerProfilesMenuItem.Click += new EventHandler(this.PreviousPerfMarkerProfilesMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(199, 6);
            // 
            // showDrawCallsMenuItem
            // 
            this.showDrawCallsMenuItem.Checked = true;
            this.showDrawCallsMenuItem.CheckState = CheckState.Checked;
            this.showDrawCallsMenuItem.Name = "showDrawCallsMenuItem";
            this.showDrawCallsMenuItem.Size = new Size(202, 22);
            this.showDrawCallsMenuItem.Text = "Show Draw Calls";
            this.showDrawCallsMenuItem.Click += new EventHandler(this.ShowDrawCallsMenuItem_Click);
            // 
            // expandAllPerfMarkersMenuItem
            // 
            this.expandAllPerfMarkersMenuItem.Name = "expandAllPerfMarkersMenuItem";
            this.expandAllPerfMarkersMenuItem.Size = new Size(202, 22);
            this.expandAllPerfMarkersMenuItem.Text = "Expand All PerfMarkers";
            this.expandAllPerfMarkersMenuItem.Click += new EventHandler(this.ExpandAllToolStripMenuItem_Click);
            // 
            // collapseAllPerfMarkersMenuItem
            // 
            this.collapseAllPerfMarkersMenuItem.Name = "collapseAllPerfMarkersMenuItem";
            this.collapseAllPerfMarkersMenuItem.Size = new Size(202, 22);
            this.collapseAllPerfMarkersMenuItem.Text = "Collapse All PerfMarkers";
            this.collapseAllPerfMarkersMenuItem.Click += new EventHandler(this.CollapseAllPerfMarkersToolStripMenuItem_Click);
            // 
            // perfMarkerUpperPanel
            // 
            this.perfMarkerUpperPanel.Controls.Add(this.getGPUTimeButton);
            this.perfMarkerUpperPanel.Dock = DockStyle.Top;
            this.perfMarkerUpperPanel.Location = new Point(0, 0);
            this.perfMarkerUpperPanel.Name = "perfMarkerUpperPanel";
            this.perfMarkerUpperPanel.Size = new Size(185, 44);
            this.perfMarkerUpperPanel.TabIndex = 1;
            // 
            // getGPUTimeButton
            // 
            this.getGPUTimeButton.Location = new Point(2, 9);
            this.getGPUTimeButton.Name = "getGPUTimeButton";
            this.getGPUTimeButton.Size = new Size(91, 23);
            this.getGPUTimeButton.TabIndex = 0;
            this.getGPUTimeButton.Text = "Get GPU Time";
            this.getGPUTimeButton.UseVisualStyleBackColor = true;
            this.getGPUTimeButton.Click += new EventHandler(this.GetGPUTimeButton_Click);
            // 
            // mainTableLayoutPanel
            // 
            this.mainTableLayoutPanel.ColumnCount = 1;
            this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainTableLayoutPanel.Controls.Add(this.drawCallSliderTableLayoutPanel, 0, 1);
            this.mainTableLayoutPanel.Controls.Add(this.stageSplitContainer, 0, 0);
            this.mainTableLayoutPanel.Dock = DockStyle.Fill;
            this.mainTableLayoutPanel.Location = new Point(0, 0);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            this.mainTableLayoutPanel.RowCount = 2;
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 100F));
            this.mainTableLayoutPanel.Size = new Size(445, 510);
            this.mainTableLayoutPanel.TabIndex = 1;
            // 
            // stageSplitContainer
            // 
            this.stageSplitContainer.Dock = DockStyle.Fill;
            this.stageSplitContainer.FixedPanel = FixedPanel.Panel1;
            this.stageSplitContainer.Location = new Point(3, 3);
            this.stageSplitContainer.Name = "stageSplitContainer";
            // 
            // stageSplitContainer.Panel1
            // 
            this.stageSplitContainer.Panel1.Controls.Add(this.graphicalStageControl);
            this.stageSplitContainer.Panel1.Controls.Add(this.treePanel);
            // 
            // stageSplitContainer.Panel2
            // 
            this.stageSplitContainer.Panel2.Controls.Add(this.fdDockPanel);
            this.stageSplitContainer.Size = new Size(439, 404);
            this.stageSplitContainer.SplitterDistance = 92;
            this.stageSplitContainer.TabIndex = 1;
            // 
            // graphicalStageControl
            // 
            this.graphicalStageControl.AutoScroll = true;
            this.graphicalStageControl.AutoSize = true;
            this.graphicalStageControl.BackColor = SystemColors.Window;
            this.graphicalStageControl.BorderStyle = BorderStyle.Fixed3D;
            this.graphicalStageControl.DefaultButtonHeight = 30;
            this.graphicalStageControl.Dock = DockStyle.Fill;
            this.graphicalStageControl.Location = new Point(0, 0);
            this.graphicalStageControl.Name = "graphicalStageControl";
            this.graphicalStageControl.SelectedButton = null;
            this.graphicalStageControl.Size = new Size(92, 404);
            this.graphicalStageControl.TabIndex = 6;
            this.graphicalStageControl.VerticalEntitySpacing = 10;
            this.graphicalStageControl.StageEntityClicked += new GraphicalStageControl.OnStageEntityClicked(this.GraphicalStageControl_StageButtonClicked);
            // 
            // treePanel
            // 
            this.treePanel.Controls.Add(this.treeLowerPanel);
            this.treePanel.Controls.Add(this.treeUpperPanel);
            this.treePanel.Dock = DockStyle.Fill;
            this.treePanel.Location = new Point(0, 0);
            this.treePanel.Name = "treePanel";
            this.treePanel.Size = new Size(92, 404);
            this.treePanel.TabIndex = 7;
            // 
            // treeLowerPanel
            // 
            this.treeLowerPanel.Controls.Add(this.tree);
            this.treeLowerPanel.Dock = DockStyle.Fill;
            this.treeLowerPanel.Location = new Point(0, 44);
            this.treeLowerPanel.Name = "treeLowerPanel";
            this.treeLowerPanel.Size = new Size(92, 360);
            this.treeLowerPanel.TabIndex = 7;
            // 
            // tree
            // 
            this.tree.Dock = DockStyle.Fill;
            this.tree.HideSelection = false;
            this.tree.Location = new Point(0, 0);
            this.tree.Name = "tree";
            this.tree.Size = new Size(92, 360);
            this.tree.TabIndex = 8;
            this.tree.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.TreeView1_NodeMouseClick);
            // 
            // treeUpperPanel
            // 
            this.treeUpperPanel.BorderStyle = BorderStyle.FixedSingle;
            this.treeUpperPanel.Controls.Add(this.cancelButton);
            this.treeUpperPanel.Controls.Add(this.saveLayoutButton);
            this.treeUpperPanel.Dock = DockStyle.Top;
            this.treeUpperPanel.Location = new Point(0, 0);
            this.treeUpperPanel.Name = "treeUpperPanel";
            this.treeUpperPanel.Size = new Size(92, 44);
            this.treeUpperPanel.TabIndex = 6;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cancelButton.Location = new Point(14, 9);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 11;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
            // 
            // saveLayoutButton
            // 
            this.saveLayoutButton.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.saveLayoutButton.Location = new Point(2, 9);
            this.saveLayoutButton.Name = "saveLayoutButton";
            this.saveLayoutButton.Size = new Size(6, 23);
            this.saveLayoutButton.TabIndex = 10;
            this.saveLayoutButton.Text = "Save Layout";
            this.saveLayoutButton.UseVisualStyleBackColor = true;
            this.saveLayoutButton.Click += new EventHandler(this.SaveLayoutButton_Click);
            // 
            // fdDockPanel
            // 
            this.fdDockPanel.ActiveAutoHideContent = null;
            this.fdDockPanel.Dock = DockStyle.Fill;
            this.fdDockPanel.DockBackColor = SystemColors.Control;
            this.fdDockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.fdDockPanel.Location = new Point(0, 0);
            this.fdDockPanel.Name = "fdDockPanel";
            this.fdDockPanel.Size = new Size(343, 404);
            autoHideDockStripGradient.EndColor = SystemColors.ControlLight;
            autoHideDockStripGradient.StartColor = SystemColors.ControlLight;
            autoHideStripSkin.DockStripGradient = autoHideDockStripGradient;
            autoHideTabGradient.EndColor = SystemColors.Control;
            autoHideTabGradient.StartColor = SystemColors.Control;
            autoHideTabGradient.TextColor = SystemColors.ControlDarkDark;
            autoHideStripSkin.TabGradient = autoHideTabGradient;
            autoHideStripSkin.TextFont = new Font("Segoe UI", 9F);
            dockPanelSkin.AutoHideStripSkin = autoHideStripSkin;
            documentActiveTabGradient.EndColor = SystemColors.ControlLightLight;
            documentActiveTabGradient.StartColor = SystemColors.ControlLightLight;
            documentActiveTabGradient.TextColor = SystemColors.ControlText;
            documentGradient.ActiveTabGradient = documentActiveTabGradient;
            documentDockStripGradient.EndColor = SystemColors.Control;
            documentDockStripGradient.StartColor = SystemColors.Control;
            documentGradient.DockStripGradient = documentDockStripGradient;
            documentInactiveTabGradient.EndColor = SystemColors.ControlLight;
            documentInactiveTabGradient.StartColor = SystemColors.ControlLight;
            documentInactiveTabGradient.TextColor = SystemColors.ControlText;
            documentGradient.InactiveTabGradient = documentInactiveTabGradient;
            dockPaneStripSkin.DocumentGradient = documentGradient;
            dockPaneStripSkin.TextFont = new Font("Segoe UI", 9F);
            toolWindowActiveCaptionGradient.EndColor = SystemColors.ActiveCaption;
            toolWindowActiveCaptionGradient.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            toolWindowActiveCaptionGradient.StartColor = SystemColors.GradientActiveCaption;
            toolWindowActiveCaptionGradient.TextColor = SystemColors.ActiveCaptionText;
            toolWindowGradient.ActiveCaptionGradient = toolWindowActiveCaptionGradient;
            toolWindowActiveTabGradient.EndColor = SystemColors.Control;
            toolWindowActiveTabGradient.StartColor = SystemColors.Control;
            toolWindowActiveTabGradient.TextColor = SystemColors.ControlText;
            toolWindowGradient.ActiveTabGradient = toolWindowActiveTabGradient;
            toolWindowDockStripGradient.EndColor = SystemColors.ControlLight;
            toolWindowDockStripGradient.StartColor = SystemColors.ControlLight;
            toolWindowGradient.DockStripGradient = toolWindowDockStripGradient;
            toolWindowInactiveCaptionGradient.EndColor = SystemColors.InactiveCaption;
            toolWindowInactiveCaptionGradient.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            toolWindowInactiveCaptionGradient.StartColor = SystemColors.GradientInactiveCaption;
            toolWindowInactiveCaptionGradient.TextColor = SystemColors.InactiveCaptionText;
            toolWindowGradient.InactiveCaptionGradient = toolWindowInactiveCaptionGradient;
            toolWindowInactiveTabGradient.EndColor = Color.Transparent;
            toolWindowInactiveTabGradient.StartColor = Color.Transparent;
            toolWindowInactiveTabGradient.TextColor = SystemColors.ControlDarkDark;
            toolWindowGradient.InactiveTabGradient = toolWindowInactiveTabGradient;
            dockPaneStripSkin.ToolWindowGradient = toolWindowGradient;
            dockPanelSkin.DockPaneStripSkin = dockPaneStripSkin;
            this.fdDockPanel.Theme = new StubLibraries.DockingTheme.StandInTheme();
            this.fdDockPanel.TabIndex = 0;
            // 
            // drawCallSliderContextMenuStrip
            // 
            this.drawCallSliderContextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.profileDrawCallMenuItem,
                this.previousProfilesMenuItem});
            this.drawCallSliderContextMenuStrip.Name = "drawCallSliderContextMenuStrip";
            this.drawCallSliderContextMenuStrip.Size = new Size(171, 48);
            this.drawCallSliderContextMenuStrip.Opening += new CancelEventHandler(this.DrawCallSliderContextMenuStrip_Opening);
            // 
            // profileDrawCallMenuItem
            // 
            this.profileDrawCallMenuItem.Name = "profileDrawCallMenuItem";
            this.profileDrawCallMenuItem.Size = new Size(170, 22);
            this.profileDrawCallMenuItem.Text = "Profile Draw Call...";
            this.profileDrawCallMenuItem.Click += new EventHandler(this.ProfileDrawCallMenuItem_Click);
            // 
            // previousProfilesMenuItem
            // 
            this.previousProfilesMenuItem.Name = "previousProfilesMenuItem";
            this.previousProfilesMenuItem.Size = new Size(170, 22);
            this.previousProfilesMenuItem.Text = "Previous Profiles";
            this.previousProfilesMenuItem.Click += new EventHandler(this.PreviousProfilesMenuItem_Click);
            // 
            // FrameDebuggerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(634, 510);
            this.Controls.Add(this.mainSplitContainer);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FrameDebuggerForm";
            this.TabText = "Frame Debugger";
            this.Text = "Frame Debugger";
            this.FormClosed += new FormClosedEventHandler(this.FDFormClosed);
            this.stageContextMenuStrip.ResumeLayout(false);
            this.drawCallSliderTableLayoutPanel.ResumeLayout(false);
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.perfMarkerPanel.ResumeLayout(false);
            this.perfMarkerLowerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.perfMarkerTree)).EndInit();
            this.perfMarkerTreeContextMenuStrip.ResumeLayout(false);
            this.perfMarkerUpperPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.stageSplitContainer.Panel1.ResumeLayout(false);
            this.stageSplitContainer.Panel1.PerformLayout();
            this.stageSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.stageSplitContainer)).EndInit();
            this.stageSplitContainer.ResumeLayout(false);
            this.treePanel.ResumeLayout(false);
            this.treeLowerPanel.ResumeLayout(false);
            this.treeUpperPanel.ResumeLayout(false);
            this.drawCallSliderContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
