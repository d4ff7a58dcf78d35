/*
 * Combines a timeline panel above and a tabbed set of virtual-mode grids below, with a find bar,
 * into one split view of API call traces. Each AddAPITraceView call reflects over the first list
 * element's properties that carry TraceViewColumnAttribute to build the columns. It stores the
 * list, a column-to-property table and two row/entry index maps under the grid's position in
 * dataGridViewList, and every handler later finds its data by that position. Grid selection drives
 * the timeline (show or zoom), timeline clicks select the matching grid row, and
 * disableTimelineAutoSync stops the echo between the two. A delayed search scans every entry and
 * column of every grid tab, records matches per tab, highlights them while painting cells and
 * steps through them with Next and Previous.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

using LANLETRA.GDTControls.TreeDataGridView;
using LANLETRA.GDTControls.Timeline;
#endregion //Using Statements

namespace LANLETRA.GDTControls.TraceView
{
    /// <summary>
    /// TraceView compound control.
    /// This control is made up of a TimelineControl and a generic data grid view.
    /// 
    /// The data grid view that shows the API calls and the timeline control that shows the 
    /// corresponding trace items in the timeline are synchronized (selected items get shown
    /// in both).
    /// </summary>
    public class TraceView : SplitContainer, System.ComponentModel.ISupportInitialize
    {
        #region Events
        /// <summary>
        /// Events for querying the consumer of this control with additional info.
        /// </summary>
        public event OnGetAPIColor GetAPIColor;

        /// <summary>
        /// Event for getting informed on API changes in the data grid view.
        /// </summary>
        public event OnSelectedAPIChanged SelectedAPIChanged;

        /// <summary>
        /// Event for getting informed on cell link clicks in the data grid view.
        /// </summary>
        public event OnCellLinkClicked CellLinkClicked;

        /// <summary>
        /// Event for querying the consumer of this control for cell values.
        /// </summary>
        public event OnGetCellValue GetCellValue;

        /// <summary>
        /// Raised from CellToolTipTextNeeded for a data cell of a known grid; the handler's text is
        /// applied only when it sets TooltipSet.
        /// </summary>
        public event OnGetCellTooltipText GetCellTooltipText;

        /// <summary>
        /// Raised on a grid double-click with the timeline item found for the selected row; it is
        /// not raised when no item is found.
        /// </summary>
        public event OnDataRowDoubleClicked RowDoubleClicked;
        #endregion //Events

        #region Members
        /// <summary>
        /// Upper panel's timeline; grid selection drives it, and its item and branch clicks drive
        /// the grids and tabs.
        /// </summary>
        public TimelineControl Timeline { get; private set; }

        /// <summary>
        /// Find bar, docked under the tab control in the lower panel.
        /// </summary>
        private ToolStrip toolStrip;
        private ToolStripLabel toolStripLabelFind;
        private ToolStripTextBox toolStripTextBox;
        private ToolStripButton toolStripButtonNext;
        private ToolStripButton toolStripButtonPrev;
        /// <summary>
        /// Toggling either option check box restarts the delayed search through the same handler as
        /// typing.
        /// </summary>
        private CheckBox toolStripCheckBoxMatchCase;
        private CheckBox toolStripCheckBoxMatchRegExp;
        /// <summary>
        /// Shows the total match count after a search, or "Searching..." while the delay timer is
        /// pending.
        /// </summary>
        private ToolStripLabel toolStripLabelNumInstances;
        /// <summary>
        /// Holds the tab strip for grids and any other controls. Tab indexes come from it, while
        /// data is keyed by grid position in dataGridViewList; the two agree only while every tab
        /// is a grid added through AddAPITraceView.
        /// </summary>
        protected IAPITraceTabInterface tabImpl;
        /// <summary>
        /// Grids in the order AddAPITraceView created them; a grid's position here is the key into
        /// infoMap, propInfoMap, both index maps and searchResults.
        /// </summary>
        protected List<TraceViewDataGridView> dataGridViewList;
        /// <summary>
        /// Per grid position, the caller's list of API objects; each grid row shows one entry of
        /// its list.
        /// </summary>
        protected Dictionary<int, List<object>> infoMap;
        /// <summary>
        /// Per grid position, the matches from the last search; a grid with no match has no entry,
        /// which painting and ShowMatch check for.
        /// </summary>
        private Dictionary<int, APISearchResults> searchResults;
        /// <summary>
        /// Per grid position, one PropertyInfoItem per grid column in column order, so grid column
        /// c reads its value through element c.
        /// </summary>
        private Dictionary<int, List<PropertyInfoItem>> propInfoMap;
        /// <summary>
        /// Per grid position, visible row number to entry index for tree grids; an empty map means
        /// rows and entries are one to one.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> rowIndexToInfoIndexMap;
        /// <summary>
        /// Inverse of rowIndexToInfoIndexMap: entry index to the row that shows it, holding only
        /// entries not hidden under a collapsed node.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> infoIndexToRowIndexMap;
        /// <summary>
        /// Set once any non-empty token has been searched; until then Next and Previous restart the
        /// delayed search instead of stepping.
        /// </summary>
        private bool searchResultsValid;
        /// <summary>
        /// Background for matches other than the current one.
        /// </summary>
        private Color searchResultBack = Color.FromArgb(255, 180, 50);
        /// <summary>
        /// Background for the current match, so it stands out from the other highlighted matches.
        /// </summary>
        private Color curSearchResultBack = Color.FromArgb(0, 255, 128);
        /// <summary>
        /// Delays the search until typing pauses; every text or option change stops and restarts
        /// it.
        /// </summary>
        private Timer searchTimer;
        /// <summary>
        /// Set while a timeline click or a node expand/collapse changes the grid selection, so the
        /// SelectionChanged that follows does not push the selection back onto the timeline.
        /// </summary>
        private bool disableTimelineAutoSync;
        /// <summary>
        /// True from EndInit until the first paint fits the splitter. It starts false, so a view
        /// that never goes through BeginInit/EndInit keeps its splitter where it is.
        /// </summary>
        private bool autoAdjustSplitter;
        #endregion //Members

        #region Initialization
        /// <summary>
        /// The constructor.
        /// </summary>
        public TraceView()
        {
            //Perform base initialization, suspend layout for better design time performance:
            this.SuspendLayout();

            //Initialize sub controls:
            this.Timeline = new TimelineControl();
            // All per-grid tables start empty and are filled together by AddAPITraceView and
            // emptied together by Clear.
            searchResults = new Dictionary<int, APISearchResults>();
            dataGridViewList = new List<TraceViewDataGridView>();
            infoMap = new Dictionary<int, List<object>>();
            propInfoMap = new Dictionary<int, List<PropertyInfoItem>>();
            rowIndexToInfoIndexMap = new Dictionary<int, Dictionary<int, int>>();
            infoIndexToRowIndexMap = new Dictionary<int, Dictionary<int, int>>();
            searchResultsValid = false;

            //Initialize layout controls:
            toolStrip = new ToolStrip();
            toolStrip.Dock = DockStyle.Bottom;
            Timeline.Dock = DockStyle.Fill;

            //Initialize search timer:
            searchTimer = new Timer();
            // SearchTimer_Tick runs the search once, 500 ms after the last keystroke or option
            // change.
            searchTimer.Interval = 500;
            searchTimer.Tick += new EventHandler(SearchTimer_Tick);

            //Initialize tool strip (for search and filter controls):
            toolStripLabelFind = new ToolStripLabel();
            toolStripTextBox = new ToolStripTextBox();
            toolStripButtonPrev = new ToolStripButton();
            toolStripButtonNext = new ToolStripButton();
            toolStripLabelNumInstances = new ToolStripLabel();
            toolStripCheckBoxMatchCase = new CheckBox();
            toolStripCheckBoxMatchCase.Text = "Match case";
            toolStripCheckBoxMatchCase.FlatStyle = FlatStyle.System;
            // Sharing the text box's handler makes an option toggle behave like an edit: label set
            // to "Searching..." and the timer restarted.
            toolStripCheckBoxMatchCase.CheckedChanged += new EventHandler(ToolStripTextBox_TextChanged);
            // ToolStrip has no check box item of its own, so the plain CheckBox is wrapped in a
            // host item.
            ToolStripControlHost toolStripCheckBoxMatchCaseHost = new ToolStripControlHost(toolStripCheckBoxMatchCase);
            toolStripCheckBoxMatchRegExp = new CheckBox();
            toolStripCheckBoxMatchRegExp.Text = "Match regexp";
            toolStripCheckBoxMatchRegExp.FlatStyle = FlatStyle.System;
            toolStripCheckBoxMatchRegExp.CheckedChanged += new EventHandler(ToolStripTextBox_TextChanged);
            ToolStripControlHost toolStripCheckBoxMatchRegExpHost = new ToolStripControlHost(toolStripCheckBoxMatchRegExp);

            toolStrip.SuspendLayout();
            // The array order is the left-to-right order of the find bar.
            toolStrip.Items.AddRange(new ToolStripItem[] { toolStripLabelFind, toolStripTextBox, toolStripButtonPrev, toolStripButtonNext, toolStripCheckBoxMatchCaseHost, toolStripCheckBoxMatchRegExpHost, toolStripLabelNumInstances });
            // 
            // findLabel
            // 
            toolStripLabelFind.Name = "FindLabel";
            toolStripLabelFind.Size = new System.Drawing.Size(33, 22);
            toolStripLabelFind.Text = "Find:";
            // 
            // numInstanceslabel
            // 
            toolStripLabelNumInstances.Name = "NumInstancesLabel";
            toolStripLabelNumInstances.AutoSize = true;
            // 
            // toolStripTextBox
            // 
            toolStripTextBox.Name = "toolStripTextBox";
            toolStripTextBox.Size = new System.Drawing.Size(100, 25);
            // Mono lays a tool strip text box out at its text box's preferred width, which is 0 there.
            toolStripTextBox.TextBox.MinimumSize = new System.Drawing.Size(100, 0);
            toolStripTextBox.TextChanged += new EventHandler(ToolStripTextBox_TextChanged);
            toolStripTextBox.KeyPress += new KeyPressEventHandler(ToolStripTextBox_KeyPress);
            // 
            // toolStripButton2
            // 
            toolStripButtonPrev.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LANLETRA.GDTControls.Resources.ArrowLeft.ico"));
            toolStripButtonPrev.ImageTransparentColor = Color.Magenta;
            toolStripButtonPrev.Name = "toolStripButton2";
            toolStripButtonPrev.Size = new System.Drawing.Size(72, 22);
            toolStripButtonPrev.Text = "Previous";
            // Both step buttons stay disabled until a search finds more than one match.
            toolStripButtonPrev.Enabled = false;
            toolStripButtonPrev.Click += new EventHandler(ToolStripButtonPrev_Click);
            // 
            // toolStripButton1
            // 
            toolStripButtonNext.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("LANLETRA.GDTControls.Resources.ArrowRight.ico"));
            toolStripButtonNext.ImageTransparentColor = Color.Magenta;
            toolStripButtonNext.Name = "toolStripButton1";
            toolStripButtonNext.Size = new System.Drawing.Size(51, 22);
            toolStripButtonNext.Text = "Next";
            toolStripButtonNext.Enabled = false;
            toolStripButtonNext.Click += new EventHandler(ToolStripButtonNext_Click);
            // Layout is applied once, after all items are configured.
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();

            //Initialize layout:
            this.Panel1.Controls.Add(Timeline);

            //Add a default tab impl:
            APITraceTab = new TraceViewDefaultTabImpl();

            // Horizontal orientation stacks the panels: Panel1 with the timeline on top, Panel2
            // with the tabs and find bar below.
            this.Orientation = Orientation.Horizontal;
            this.Dock = DockStyle.Fill;
            this.DoubleBuffered = true;

            //Register with timeline selection event:
            this.Timeline.TimelineItemClickedEvent += new LANLETRA.GDTControls.Timeline.OnTimelineItemClicked(Timeline_TimelineItemClicked);
            // A branch click only switches to the branch's tab, while an item click also selects
            // the matching row.
            this.Timeline.TimelineBranchClickedEvent += new OnTimelineBranchClicked(Timeline_TimelineBranchClickedEvent);

            //Resume layout:
            this.ResumeLayout();
        }

        #endregion //Initialization

        #region Properties

        /// <summary>
        /// Write-only. Assigning a new implementation empties Panel2 and refills it with the new
        /// tab control and the find bar. Assigning the same instance does nothing, and null is
        /// stored without touching Panel2.
        /// </summary>
        public IAPITraceTabInterface APITraceTab
        {
            set
            {
                if (tabImpl != value)
                {
                    tabImpl = value;

                    if (value != null)
                    {
                        tabImpl.Control.Dock = DockStyle.Fill;
                        this.Panel2.Controls.Clear();
                        this.Panel2.Controls.Add(tabImpl.Control);
                        // Added after the fill-docked control, the bottom-docked tool strip is
                        // docked first and keeps the bottom edge, and the tab control fills the
                        // rest.
                        this.Panel2.Controls.Add(toolStrip);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Tab's caption text that is currently selected.
        /// Useful for clients to know which API Trace is being used.
        /// </summary>
        public string SelectedTabText
        {
            get
            {
                // Caption of the selected tab, whatever control it holds; a tab implementation
                // must be set.
                return tabImpl.GetTabText(tabImpl.SelectedTab);
            }
        }

        /// <summary>
        /// Returns the object representing the API call that is currently selected.
        /// Clients can cast the returned object to the object they are using to get to its properties.
        /// </summary>
        public object SelectedAPITraceObject
        {
            get
            {
                Control tabContents = tabImpl.GetTabControl(tabImpl.SelectedTab);
                // Only grid tabs yield an API object; any other tab control, or a grid with no
                // selected row, gives null.
                if (tabContents is TraceViewDataGridView)
                {
                    TraceViewDataGridView dgv = (TraceViewDataGridView)tabContents;
                    // The grid's position, not its tab index, is the key into infoMap and the
                    // index maps.
                    int tabIndex = dataGridViewList.IndexOf(dgv);
                    if (tabIndex != -1)
                    {
                        List<object> infoList = infoMap[tabIndex];
                        if (dgv.SelectedRows.Count > 0)
                        {
                            int dataGridViewIndex = dgv.SelectedRows[0].Index;
                            // On a tree grid the row number differs from the entry index once a
                            // node above it is collapsed, so the row goes through the map first;
                            // an unmapped row gives -1 and so null.
                            int infoIndex = MapRowIndexToInfoIndex(tabIndex, dataGridViewIndex);
                            if (infoIndex != -1)
                            {
                                return infoList[infoIndex];
                            }
                        }
                    }
                }
                return null;//we didn't find a valid API
            }
        }

        /// <summary>
        /// Shown at the pointer on a right-click over a data cell, after that row is selected; null
        /// shows nothing.
        /// </summary>
        public ContextMenu ApiTraceItemContextMenu { get; set; }

        /// <summary>
        /// Read on each selection change. NoAutoSync leaves the timeline alone, ShowTimelineItem
        /// brings the matching item into view and ZoomTimelineItem zooms onto it.
        /// </summary>
        public TimelineAutoSyncMode AutoSyncTimeline { get; set; }

        #endregion //Properties

        #region Delegates - events
        /// <summary>
        /// The selection, cell-link, cell-value and tooltip args are built with the grid position
        /// and the entry index, not the visible row number.
        /// </summary>
        public delegate void OnGetAPIColor(object sender, TraceViewGetAPIColorEventArgs e);
        public delegate void OnSelectedAPIChanged(object sender, TraceViewSelectedAPIEventArgs e);
        public delegate void OnCellLinkClicked(object sender, TraceViewSelectedCellEventArgs e);
        public delegate void OnGetCellValue(object sender, TraceViewGetCellValueEventArgs e);
        public delegate void OnGetCellTooltipText(object sender, TraceViewGetTooltipTextEventArgs e);
        public delegate void OnDataRowDoubleClicked(object sender, TimelineItem e);
        #endregion //delegates

        /// <summary>
        /// Turns the one-time splitter fit off while the designer sets properties.
        /// </summary>
        public void BeginInit()
        {
            autoAdjustSplitter = false;
        }

        /// <summary>
        /// Arms FitSplitter, so the next OnPaint positions the splitter once at the size the view
        /// is then shown at.
        /// </summary>
        public void EndInit()
        {
            autoAdjustSplitter = true;
        }

        #region Data API
        /// <summary>
        /// Clear all the API traces from the DataGridView & Timeline
        /// </summary>
        public void Clear()
        {
            // Timeline, tabs and every per-grid table are reset together because they share grid
            // positions; AddAPITraceView numbers the next grid from dataGridViewList.Count, so it
            // starts again at 0.
            Timeline.Reset();//clear the timeline
            tabImpl.Clear();
            searchResults.Clear();
            dataGridViewList.Clear();
            infoMap.Clear();
            propInfoMap.Clear();
            rowIndexToInfoIndexMap.Clear();
            infoIndexToRowIndexMap.Clear();
            // With results invalid, Next and Previous restart the delayed search instead of
            // stepping.
            searchResultsValid = false;
            toolStripLabelNumInstances.Text = string.Empty;
        }

        /// <summary>
        /// Use reflection to iterate over all the public properties of the type of the first API object.
        /// Foreach public property in your class we query whether it has the Trace Attribute.
        /// Then we create columns in the DataGridView, retrieving some of the information from the Attribute.
        /// We store the propertyInfo object, and the ColumIndex in a map.
        /// We use the map when we need to retrieve the data to populate the DataGridView
        /// </summary>
        /// <param name="apiList"></param>
        public void AddAPITraceView(string tabText, List<object> apiList)
        {
            // An empty list adds nothing: no grid, no tab and no map entries.
            if (apiList.Count > 0)
            {
                //Create the DataGridView control for this trace view:
                TraceViewDataGridView newDataGridView = new TraceViewDataGridView();
                newDataGridView.ReadOnly = true;
                newDataGridView.RowHeadersVisible = false;
                newDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                newDataGridView.Dock = DockStyle.Fill;
                newDataGridView.AllowUserToAddRows = false;
                newDataGridView.AllowUserToDeleteRows = false;
                newDataGridView.AllowUserToResizeRows = false;
                newDataGridView.MultiSelect = false;
                newDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                // Rows are drawn three pixels shorter than the default template height.
                newDataGridView.RowTemplate.Height -= 3;
                newDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
                // In virtual mode the grid stores no values; DataGridView_CellValueNeeded reads
                // each visible cell from infoMap when it is drawn.
                newDataGridView.VirtualMode = true;
                newDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                newDataGridView.DefaultCellStyle.BackColor = Color.FromArgb(220, 220, 220);
                newDataGridView.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);

                //Register to DataGridView events:
                newDataGridView.DoubleClick += DataGridView_DoubleClick;
                newDataGridView.SelectionChanged += DataGridView_SelectionChanged;
                newDataGridView.CellContentClick += DataGridView_CellContentClick;
                newDataGridView.CellMouseClick += DataGridView_CellMouseClick;
                // RowPrePaint sets each row's text color and CellPainting draws search highlights.
                newDataGridView.RowPrePaint += new DataGridViewRowPrePaintEventHandler(DataGridView_RowPrePaint);
                newDataGridView.CellPainting += new DataGridViewCellPaintingEventHandler(DataGridView_CellPainting);
                newDataGridView.CellValueNeeded += new DataGridViewCellValueEventHandler(DataGridView_CellValueNeeded);
                // Expanding or collapsing a node changes which entries are visible:
                // NodeStateChanging turns timeline sync off and NodeStateChanged rebuilds the row
                // maps and turns it back on.
                newDataGridView.NodeStateChanged += new TreeDataGridView.TreeDataGridView.OnNodeStateChangeEventHandler(DataGridView_NodeStateChanged);
                newDataGridView.NodeStateChanging += new TreeDataGridView.TreeDataGridView.OnNodeStateChangeEventHandler(DataGridView_NodeStateChanging);
                newDataGridView.CellToolTipTextNeeded += new DataGridViewCellToolTipTextNeededEventHandler(DataGridView_CellToolTipTextNeeded);

                //Widen the hosting gird view to accomodate all the field:
                List<PropertyInfoItem> propertyInformationNew = new List<PropertyInfoItem>();
                int colIndex = 0;
                List<ColumnInfo> orderedColumns = new List<ColumnInfo>();
                ColumnInfo treeColumnInfo = null;

                #region Build GridView columns and corresponding map entry
                // Columns come from the first element's runtime type, and every other element is
                // read through the same PropertyInfo objects, so each element must be an instance
                // of the type declaring those properties or GetValue throws.
                foreach (PropertyInfo propertyInfo in apiList[0].GetType().GetProperties())
                {
                    var attributes = propertyInfo.GetCustomAttributes(typeof(TraceViewColumnAttribute), true);
                    // Only the first attribute that is visible or marks the tree column makes a
                    // column; a hidden non-tree attribute is passed over and the next attribute is
                    // tried.
                    foreach (var a in attributes)
                    {
                        TraceViewColumnAttribute attrib = (TraceViewColumnAttribute)a;
                        bool treeColumn = attrib.IsTreeColumn;
                        if (!attrib.IsHiddenInDataGrid || treeColumn)
                        {
                            ColumnInfo info = new ColumnInfo();
                            PropertyInfoItem item = new PropertyInfoItem();
                            item.PropertyInfo = propertyInfo;
                            item.CallsBackForValue = attrib.CallbackForValue;

                            DataGridViewColumn dataGridViewColumn;
                            if (attrib.IsTreeColumn)
                            {
                                treeColumnInfo = info;
                                // Once set below, TreeColumnIndex is no longer -1, so a second
                                // tree-marked property throws.
                                if (newDataGridView.TreeColumnIndex != -1)
                                {
                                    throw new Exception("Only one tree view column is allowed per TraceViewDataGridView");
                                }
                                // Columns are added only after this loop, so Columns.Count is
                                // still 0 here and the tree column always ends up at index 0.
                                newDataGridView.TreeColumnIndex = newDataGridView.Columns.Count;
                                dataGridViewColumn = new TreeDataGridViewColumn();
                            }
                            else if (attrib.IsLinkColumn)
                            {
                                DataGridViewLinkColumn linkColumn = new DataGridViewLinkColumn();
                                linkColumn.LinkBehavior = LinkBehavior.SystemDefault;
                                linkColumn.TrackVisitedState = false;
                                dataGridViewColumn = linkColumn;
                            }
                            else
                            {
                                dataGridViewColumn = new DataGridViewTextBoxColumn();
                            }

                            dataGridViewColumn.ValueType = propertyInfo.PropertyType;
                            dataGridViewColumn.FillWeight = attrib.ColumnFillWeight;
                            // An empty or null ColumnName falls back to the property name.
                            dataGridViewColumn.HeaderText = (string.IsNullOrEmpty(attrib.ColumnName) ? propertyInfo.Name : attrib.ColumnName);
                            info.propertyInfoItem = item;
                            info.columnIndex = attrib.ColumnIndex;
                            info.dataGridViewColumn = dataGridViewColumn;
                            // A tree column is made even when hidden; it is then mapped and read
                            // but not shown.
                            info.dataGridViewColumn.Visible = attrib.IsHiddenInDataGrid == false;
                            // The tree column stays out of the sorted list and is inserted on its
                            // own after sorting, so its ColumnIndex attribute value plays no part.
                            if (treeColumn)
                            {
                                break;
                            }
                            orderedColumns.Add(info);
                            break; // foreach attribute - you don't want repeated columns!
                        }
                    }

                    colIndex++;
                }

                // Order columns by ColumnIndex
                orderedColumns.Sort();

                // Add columns to the propertyInformationNew and newDataGridView.Columns
                foreach (ColumnInfo columnInfo in orderedColumns)
                {
                    // After sorting, attributes with ColumnIndex 2, 0 and 1 give grid columns in
                    // ascending order 0, 1, 2. propertyInformationNew is filled in step, so
                    // element c always describes grid column c, which CellValueNeeded, painting
                    // and search rely on.
                    propertyInformationNew.Add(columnInfo.propertyInfoItem);
                    newDataGridView.Columns.Add(columnInfo.dataGridViewColumn);
                }

                // Insert the tree properties column at the first index
                // Put this after the sort because otherwise it wont make it to the selected index due to its inappropriate sortedindex
                if (treeColumnInfo != null)
                {
                    // Inserting at the same position in both lists keeps that pairing while every
                    // other column shifts one place right.
                    propertyInformationNew.Insert(newDataGridView.TreeColumnIndex, treeColumnInfo.propertyInfoItem);
                    newDataGridView.Columns.Insert(newDataGridView.TreeColumnIndex, treeColumnInfo.dataGridViewColumn);
                }
                #endregion //Build GridView columns

                #region Populate row information
                // The new grid's key is its position before it is appended below.
                int gridViewIndex = dataGridViewList.Count;

                //Record col / property info and create rowIndex to infoIndex maps:
                propInfoMap[gridViewIndex] = propertyInformationNew;
                rowIndexToInfoIndexMap.Add(gridViewIndex, new Dictionary<int, int>());
                infoIndexToRowIndexMap.Add(gridViewIndex, new Dictionary<int, int>());
                infoMap[gridViewIndex] = apiList;
                // Both maps must exist and infoMap must be set before this call, which fills the
                // maps for a tree grid and leaves them empty for a flat one.
                RecalculateIndexMaps(newDataGridView, gridViewIndex);

                //Set grid view's row count:
                int rowIndexCount = rowIndexToInfoIndexMap[gridViewIndex].Count;
                // For a tree grid the first entry is always mapped, so an empty map means the grid
                // has no tree column.
                if (rowIndexCount == 0)
                {
                    //no tree grid view, rows should match the API trace entiry count.
                    rowIndexCount = apiList.Count;
                }
                // Example: 10 entries under one collapsed root for which TotalChildren(false)
                // reports 9 map to a single row, so RowCount is 1; a flat grid of 10 entries gets
                // 10 rows.
                newDataGridView.RowCount = rowIndexCount;

                //Add grid view to the set:
                this.dataGridViewList.Add(newDataGridView);
                // Grid list and tab strip are appended together, so grid position equals tab index
                // only while every tab is added through this method.
                this.tabImpl.Add(tabText, newDataGridView);
                #endregion //Populate row information
            }
        }

        /// <summary>
        /// Select the API Trace in the DataGridView and the corresponding item in the Timeline Control
        /// </summary>
        /// <param name="traceIndex">Index of Tab</param>
        /// <param name="callIndex">Index of API</param>
        public void SelectApiTraceCall(int traceIndex, int callIndex)
        {
            // Selects the call in the grid on that tab without switching to the tab; a tab holding
            // any other control is ignored.
            Control tabContents = tabImpl.GetTabControl(traceIndex);
            if (tabContents is TraceViewDataGridView)
            {
                SelectApiTraceCall((TraceViewDataGridView)tabContents, callIndex);
            }
        }

        /// <summary>
        /// Select the API Trace in the DataGridView and the corresponding item in the Timeline Control
        /// </summary>
        /// <param name="tabText">Tab Caption</param>
        /// <param name="callIndex">Index of API</param>
        public void SelectApiTraceCall(string tabText, int callIndex)
        {
            // SelectTab both switches to the tab and returns its control.
            Control tabContents = tabImpl.SelectTab(tabText);
            if (tabContents is TraceViewDataGridView)
            {
                SelectApiTraceCall((TraceViewDataGridView)tabContents, callIndex);
            }
        }

        /// <summary>
        /// Add a control to the View.
        /// This is useful if you want to add a UserControl in any of the tab. 
        /// </summary>
        /// <param name="tabText">Describe the Control to add as a string. Eg.: MemoryTransactions</param>
        /// <param name="tabPage">The Control you want to add.</param>
        public void AddTabPage(string tabText, Control tabPage)
        {
            // A null control is ignored.
            if (null != tabPage)
            {
                this.tabImpl.Add(tabText, tabPage);
            }
        }

        /// <summary>
        /// Select a control to the View.
        /// This is useful for setting the current view to a specific or userControl added via AddTabPage
        /// </summary>
        /// <param name="tabText">The text for the tab you want to select (the Key you originally used for adding)</param>
        public void SelectTabPage(string tabText)
        {
            this.tabImpl.SelectTab(tabText);
        }

        /// <summary>
        /// Create a Timeline Branch from a trace. 
        /// This allows the Timelime Branch to maintain the same color as it does in the API Trace.
        /// </summary>
        public TimelineBranch GetTimelineBranchForTrace(int traceIndex)
        {
            // The branch is found by the tab's caption, so it must carry exactly that name.
            return Timeline.GetBranchByName(this.tabImpl.GetTabText(traceIndex), false);
        }

        /// <summary>
        /// Writes every grid tab as lines of comma-separated cell values, either as plain text with
        /// a caption line per tab or as bare CSV. It returns false with the message instead of
        /// throwing.
        /// </summary>
        public bool SaveApiTraceToFile(string filename, bool csvFile, out string errorMessage)
        {
            try
            {
                // seeing as powerpoint has no native csv ability we take in the modes so that we can create csv style files for import to powerpoint tables
                StreamWriter sw = new StreamWriter(filename);
                // The whole output is built in memory and written in one call before the stream is
                // closed.
                StringBuilder lineText = new StringBuilder();

                // The tab index both fetches the grid and keys infoMap and propInfoMap; a tab
                // holding any other control fails the cast, which the catch turns into a false
                // return.
                for (int tabControlIndex = 0; tabControlIndex < tabImpl.Count; tabControlIndex++)
                {
                    if (!csvFile)
                    {
                        // Plain-text mode puts each tab's caption on a line of its own; CSV mode
                        // leaves it out.
                        lineText.AppendLine(tabImpl.GetTabText(tabControlIndex));
                    }

                    TraceViewDataGridView dgv = (TraceViewDataGridView)tabImpl.GetTabControl(tabControlIndex);
                    List<object> infos = this.infoMap[tabControlIndex];
                    List<PropertyInfoItem> props = this.propInfoMap[tabControlIndex];

                    // Every entry is written, including those hidden under collapsed nodes,
                    // because rows come from infoMap, not from the grid.
                    for (int rowIndex = 0; rowIndex < infos.Count; rowIndex++)
                    {
                        object rowObject = infos[rowIndex];

                        for (int colIndex = 0; colIndex < props.Count; colIndex++)
                        {
                            PropertyInfoItem pII = props[colIndex];//store the property of the column

                            PropertyInfo prop = pII.PropertyInfo;

                            // Create some indents for the tree column
                            TreeCellValueType ctValue = null;
                            // In plain-text mode the tree column is indented one tab character per
                            // Level; for example Level 2 gives two tab characters before the
                            // value.
                            if (colIndex == dgv.TreeColumnIndex && csvFile == false)
                            {
                                ctValue = (TreeCellValueType)prop.GetValue(rowObject, null);
                                if (ctValue != null)
                                {
                                    for (int indentIndex = 0; indentIndex < ctValue.Level; indentIndex++)
                                    {
                                        lineText.Append("\t");
                                    }
                                }
                            }

                            string strValue = string.Empty;
                            // Allow all callback, column items to override the way values are grabbed for the grid view.
                            if (pII.CallsBackForValue)
                            {
                                if (GetCellValue != null)
                                {
                                    // The args carry the entry index, as CellValueNeeded does, so
                                    // a handler gives the same value for the file as for the grid.
                                    TraceViewGetCellValueEventArgs args = new TraceViewGetCellValueEventArgs(tabControlIndex, rowIndex, colIndex, rowObject);
                                    GetCellValue(this, args);
                                    if (args.Value != null)
                                    {
                                        strValue = args.Value.ToString();
                                    }
                                }
                            }
                            else
                            {
                                object val = prop.GetValue(rowObject, null);
                                if (val != null)
                                {
                                    strValue = val.ToString();
                                }
                                else
                                {
                                    strValue = string.Empty;
                                }
                            }

                            // Format the comma-separated lines. If the string contains a comma, make sure to put it inside quotes
                            if (strValue.Contains(","))
                            {
                                // Example: cells open, a,b and 3 give the line open,"a,b",3. Quote
                                // characters inside a value are written as they are.
                                lineText.Append("\"").Append(strValue).Append("\"");
                            }
                            else
                            {
                                lineText.Append(strValue);
                            }

                            // No separator after the last column.
                            if (colIndex < props.Count - 1)
                            {
                                lineText.Append(",");
                            }
                        }

                        lineText.AppendLine();
                    }
                }

                sw.Write(lineText);

                sw.Close();
            }
            catch (Exception e)
            {
                // A failure while opening, reading properties or writing ends the whole save; the
                // exception message is returned with a prefix.
                errorMessage = "Unable to save api trace: " + e.Message;
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Expands/Collapse ALL API entries in the trace, and updates timeline accordingly.
        /// </summary>
        /// <param name="action"></param>
        public void ExpandCollapseAllTreeGridViewCells(TreeDataGridView.TreeDataGridView.CellExpandCollapseType action)
        {
            // Only the selected tab is affected, and a tab that is not a tree grid is left as it
            // is.
            Control tabContents = tabImpl.GetTabControl(tabImpl.SelectedTab);
            if (tabContents is TreeDataGridView.TreeDataGridView)
            {
                TreeDataGridView.TreeDataGridView dgv = tabContents as TreeDataGridView.TreeDataGridView;
                dgv.ExpandCollapseAllCells(action);
            }

        }

        /// <summary>
        /// Resque from having to copy back multiple values from this control, we have a method that allows the caller
        /// to set the search string in the search box, and it triggers the "selected" to show and the search string selected
        /// and all the matches within the control's whole tab strip.
        /// </summary>
        /// <param name="inSearchToken"></param>
        public void StartSearch(string inSearchToken)
        {
            // Runs the search at once rather than waiting for the delay timer, using the current
            // state of the option check boxes.
            this.toolStripTextBox.Text = inSearchToken;
            this.StartSearch();
        }

        #endregion //Data API

        /// <summary>
        /// Find the branch that is responsible for creating a new trace File.
        /// </summary>
        /// <param name="inTargetItem"></param>
        /// <returns></returns>
        public TimelineBranch FindBranchWithTab(TimelineItem inTargetItem)
        {
            // Climbs from the item's branch until it reaches one that has a caption and a tab, or
            // the root. For example, an item in an unnamed branch under a branch named after a tab
            // returns that named branch. When no branch on the path has a tab the root is
            // returned, so callers still check HasCorrespondingTab.
            TimelineBranch branch = inTargetItem.Parent;
            string branchText = branch.Text;

            while (branch.Parent != null && (branchText.Equals(string.Empty) || !branch.HasCorrespondingTab))
            {
                branch = branch.Parent;
                branchText = branch.Text;
            }
            return branch;
        }

        /// <summary>
        /// Compute the index of the API call in its trace that corresponds to the given timeline item.
        /// </summary>
        /// <param name="inTimelineItem"></param>
        /// <returns>The API call index, or -1 if none was found</returns>
        public virtual int GetTraceIndexFromTimelineItem(TimelineItem inTimelineItem)
        {
            // On nested timelines the entry index is rebuilt by counting items that come earlier
            // in the trace's branch tree. Otherwise the item computes it from its Tag, and an item
            // without a Tag gives -1.
            int traceIndex = -1;
            if (this.Timeline.HasNestedSubbranchItems)
            {
                int itemCount = 0;
                TimelineBranch branch = inTimelineItem.Parent;
                string branchText = branch.Text;
                // Climbs through unnamed branches up to the first named one; running out of
                // parents gives -1. An item whose own branch is named skips the loop.
                while (branchText == string.Empty)
                {
                    branch = branch.Parent;
                    if (branch == null)
                    {
                        return traceIndex;
                    }
                    branchText = branch.Text;
                    // Each ancestor reached here adds its items that start no later than the item,
                    // the named branch included. The flag is true for all of them, since branch
                    // has already moved above the item's own parent.
                    itemCount += CountOfTimelineItemsInBranch(branch, inTimelineItem.StartTime, (object)inTimelineItem.Parent != (object)branch);
                }
                // Adds items in every branch below the item's own branch that start strictly
                // earlier.
                itemCount += CountOfTimelineItemsInSubBranches(inTimelineItem.Parent, inTimelineItem.StartTime);
                // Example: item index 2 in an unnamed branch whose named parent has 3 earlier
                // items, with one earlier item in a sub-branch below it, gives 3 + 1 + 2 = 6.
                traceIndex = itemCount + inTimelineItem.Index;
            }
            else if (inTimelineItem.Tag != null)
            {
                traceIndex = inTimelineItem.ComputeTraceViewItemIndex();
            }
            return traceIndex;
        }

        #region Overrides
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The splitter is fitted first so the border below is drawn at its final position.
            FitSplitter();

            Rectangle r = this.SplitterRectangle;
            // Widened by one pixel on each side before the etched border is drawn.
            r.Inflate(1, 0);
            ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Etched);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A search still waiting would run on the disposed grids.
                searchTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            // Only the splitter strip is repainted on resize, so its etched border is redrawn at
            // the new position.
            this.Invalidate(this.SplitterRectangle);
        }

        /// <summary>
        /// The splitter is fitted once, on the first paint after EndInit, at the size the view is
        /// shown at (under Mono a docked view is sized after it is shown, or shown without a
        /// visibility change). The timeline panel takes its drawn height if that is less than half
        /// the control, and is then fixed; otherwise the splitter sits at the middle.
        /// </summary>
        private void FitSplitter()
        {
            if (autoAdjustSplitter)
            {
                autoAdjustSplitter = false;

                // Example: a 600-pixel-high control whose timeline needs 150 pixels gets the
                // splitter at 150 with Panel1 fixed; needing 350 pixels, at least half, puts the
                // splitter at 300.
                int timelineHeight = Timeline.TimelineSectionTopSpace + Timeline.DrawHeight;
                if (timelineHeight < this.Height / 2)
                {
                    this.SplitterDistance = timelineHeight;
                    // A fixed Panel1 keeps the timeline's height when the control resizes, and
                    // Panel2 takes up the change.
                    FixedPanel = FixedPanel.Panel1;
                }
                else
                {
                    this.SplitterDistance = this.Height / 2;
                }
            }
        }
        #endregion //Overrides

        #region DataGridView Event Handlers
        /// <summary>
        /// Selects the row showing a given entry of this grid, expanding tree nodes so the row
        /// exists. Its callers move the timeline or not through disableTimelineAutoSync.
        /// </summary>
        private void SelectApiTraceCall(TraceViewDataGridView dgv, int callIndex)
        {
            int tabIndex = dataGridViewList.IndexOf(dgv);
            if (tabIndex != -1)
            {
                // An empty list has no row to select.
                int numInfos = infoMap[tabIndex].Count;
                if (numInfos == 0)
                {
                    return;
                }

                // Out-of-range indexes are clamped: with 10 entries, 15 becomes 9 and -3 becomes
                // 0.
                if (callIndex < 0)
                    callIndex = 0;
                else if (callIndex >= numInfos)
                    callIndex = numInfos - 1;

                // Expand the TreeNode containing the selected call
                if (dgv.TreeColumnIndex != -1)
                {
                    PropertyInfo prop = propInfoMap[tabIndex][dgv.TreeColumnIndex].PropertyInfo;
                    TreeCellValueType node = (TreeCellValueType)prop.GetValue(infoMap[tabIndex][callIndex], null);
                    if (node != null)
                    {
                        // Opens every ancestor of the entry's node so it becomes a visible row.
                        node.ExpandAllParents();
                        TreeCellValueType rootNode = node;
                        while (rootNode.Parent != null)
                            rootNode = rootNode.Parent;
                        prop.SetValue(infoMap[tabIndex][callIndex], node, null);
                        // RowCount is recomputed from the topmost ancestor's TotalChildren(true)
                        // and the maps are rebuilt, so the newly visible rows exist before the
                        // entry is looked up.
                        dgv.RowCount = rootNode.TotalChildren(true);
                        RecalculateIndexMaps(dgv, tabIndex);
                    }
                }

                // Looked up after any rebuild, so the result is the row the entry shows on now.
                int selectedRow = MapInfoIndexToRowIndex(tabIndex, callIndex);

                // Select the first row, which is correct for all "groupBys" provided for this given feature
                dgv.Rows[selectedRow].Selected = true;
                //for dgv selection to be updated to not have an invalid currentcell,
                //assign CurrentCell directly to the first visible column
                int selectedColIndex = -1;
                // The current cell must be in a visible column, so the first visible one is used,
                // skipping a hidden tree column.
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    if (dgv.Columns[i].Visible)
                    {
                        selectedColIndex = i;
                        break;
                    }
                }
                // Setting CurrentCell raises SelectionChanged, which updates the timeline unless
                // disableTimelineAutoSync is set.
                dgv.CurrentCell = dgv[selectedColIndex, selectedRow];
                // Redraws the selected row at once.
                dgv.InvalidateRow(selectedRow); // no other way to do this rather than build a whole tree view for the rows.
            }
        }

        /// <summary>
        /// Finds the timeline item for the grid's selected row. Only nested timelines are handled
        /// here, with tree grids matched by level and position and flat grids by Tag; subclasses
        /// override it for other timelines. Null means nothing was found.
        /// </summary>
        protected virtual TimelineItem GetSelectedTimelineItemFromDataGridViewSelection(TraceViewDataGridView dgv)
        {
            if (dgv.SelectedRows.Count <= 0)
            {
                return null;
            }

            TimelineItem itemToSelect = null;

            int itemIndexInBranch = -1;
            int dataGridViewIndex = dgv.SelectedRows[0].Index;
            // The tab index gives the branch name; the grid position, looked up separately, gives
            // the data.
            int index = tabImpl.IndexOf(dgv);
            if (index >= 0 && index < tabImpl.Count)
            {
                int tabIndex = dataGridViewList.IndexOf(dgv);
                int infoIndex = MapRowIndexToInfoIndex(tabIndex, dataGridViewIndex);//if rowIndex % infoIndex are the same, we know that we have list view, not a tree view.
                object selectedDataItem = infoMap[tabIndex][infoIndex];

                if (this.Timeline.HasNestedSubbranchItems)
                {
                    try
                    {
                        // The trace's branch is the one named after its tab caption.
                        TimelineBranch branch = Timeline.GetBranchByName(tabImpl.GetTabText(index), true);
                        if (branch != null)
                        {
                            // Travel down the branches until we get to the actual call index if this is a tree
                            if (dgv.TreeColumnIndex != -1)
                            {
                                PropertyInfo prop = propInfoMap[tabIndex][dgv.TreeColumnIndex].PropertyInfo;
                                TreeCellValueType indexInTree = (TreeCellValueType)prop.GetValue(selectedDataItem, null);
                                int level = indexInTree.Level;
                                // Descends through the first sub-branch once per tree level, so a
                                // level-2 node looks in the branch two steps below the trace
                                // branch.
                                for (int i = 0; i < level; i++)
                                {
                                    branch = branch.SubBranches[0];
                                }

                                // Get the index of the TimelineItem that corresponds to this index in the tree at this instant
                                if (branch != null)
                                {
                                    if (branch.TimelineItems.Count > 0)
                                    {
                                        int timelineItemListIndex = 0;
                                        // The item index is the count of earlier entries on the
                                        // same level; for example entry 7 at level 1, with level-1
                                        // entries at 2, 3 and 5 before it, picks item 3 of that
                                        // branch.
                                        for (int i = 0; i < infoIndex; i++)
                                        {
                                            indexInTree = (TreeCellValueType)prop.GetValue(infoMap[tabIndex][i], null);
                                            if (indexInTree.Level == level)
                                            {
                                                timelineItemListIndex++;
                                            }
                                        }
                                        itemIndexInBranch = timelineItemListIndex;
                                    }
                                }
                            }
                            else
                            {
                                // no trees, just find a timeline item with a matching apiItem tag in the branch we found
                                bool stayGoing = true;
                                // Searches the sub-branches in order and stops at the first item
                                // whose Tag equals the selected entry.
                                foreach (TimelineBranch subBranch in branch.SubBranches)
                                {
                                    for (int ii = 0; ii < subBranch.TimelineItems.Count; ii++)
                                    {
                                        TimelineItem timelineItem = subBranch.TimelineItems[ii];

                                        if (timelineItem.Tag != null)
                                        {
                                            if (timelineItem.Tag.Equals(selectedDataItem))
                                            {
                                                branch = subBranch;
                                                itemIndexInBranch = ii;
                                                stayGoing = false;
                                            }
                                        }

                                        if (!stayGoing)
                                        {
                                            break;
                                        }
                                    }

                                    if (!stayGoing)
                                    {
                                        break;
                                    } //if we found the match, bug out now.
                                }
                            }

                        }

                        // When nothing matched, itemIndexInBranch is still -1, the indexer throws,
                        // and the catch below leaves itemToSelect null.
                        itemToSelect = branch.TimelineItems[itemIndexInBranch];
                    }
                    catch
                    {
                        Console.WriteLine("Indexed a TimelineBranch that doesn't exist.");
                    }


                }
                else
                {
                    Console.WriteLine("The TraceView doesn't have nested sub-branches. Must implement custom logic in subclass.");
                }
            }
            else
            {
                Console.WriteLine("Failed to find the correct item and DataGridView index.");
            }

            return itemToSelect;
        }

        /// <summary>
        /// Moves the timeline to the selected row's item; any mode other than zoom or show, or no
        /// item found, leaves it alone.
        /// </summary>
        private void ShowSelectedAPIInTimeline(TraceViewDataGridView dgv, TimelineAutoSyncMode autoSyncMode)
        {
            TimelineItem itemToSelect = GetSelectedTimelineItemFromDataGridViewSelection(dgv);

            if (itemToSelect != null)
            {
                if (autoSyncMode == TimelineAutoSyncMode.ZoomTimelineItem)
                {
                    Timeline.ZoomIn(itemToSelect);
                }
                else if (autoSyncMode == TimelineAutoSyncMode.ShowTimelineItem)
                {
                    Timeline.ShowItem(itemToSelect);
                }
            }
        }

        private void DataGridView_DoubleClick(Object sender, EventArgs e)
        {
            TraceViewDataGridView dgv = (TraceViewDataGridView)sender;

            // When auto-sync already zooms, the selection change has done so; otherwise a
            // double-click still forces a zoom.
            if (this.AutoSyncTimeline != TimelineAutoSyncMode.ZoomTimelineItem)
            {
                ShowSelectedAPIInTimeline(dgv, TimelineAutoSyncMode.ZoomTimelineItem);
            }

            if (RowDoubleClicked != null)
            {
                // The item is looked up again, so the event is raised even when the timeline does
                // not move.
                TimelineItem item = GetSelectedTimelineItemFromDataGridViewSelection(dgv);
                if (item != null)
                {
                    RowDoubleClicked(sender, item);
                }
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            TraceViewDataGridView dgv = (TraceViewDataGridView)sender;

            // Handle event notification if the caller has set a handler
            if (null != SelectedAPIChanged)
            {
                // Only grids created here are reported; the event carries the grid position, the
                // entry index and the object.
                int index = dataGridViewList.IndexOf(dgv);
                if (index != -1)
                {
                    int dataGridViewIndex = -1;
                    if (dgv.SelectedRows.Count > 0)
                    {
                        dataGridViewIndex = dgv.SelectedRows[0].Index;
                    }

                    if (dataGridViewIndex != -1)
                    {
                        // An unmapped row gives -1 and no event.
                        int infoIndex = MapRowIndexToInfoIndex(index, dataGridViewIndex);
                        if (infoIndex != -1)
                        {
                            TraceViewSelectedAPIEventArgs eventArgs = new TraceViewSelectedAPIEventArgs(index, infoIndex, infoMap[index][infoIndex]);
                            SelectedAPIChanged(this, eventArgs);
                        }
                    }
                }
            }

            // Handle timeline selection
            if (!disableTimelineAutoSync && this.AutoSyncTimeline != TimelineAutoSyncMode.NoAutoSync)
            {
                ShowSelectedAPIInTimeline(dgv, AutoSyncTimeline);
            }
        }

        private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            TraceViewDataGridView dgv = (TraceViewDataGridView)sender;
            // Only link cells raise CellLinkClicked; e.RowIndex -1 is the header.
            if (dgv.Columns[e.ColumnIndex] is DataGridViewLinkColumn)
            {
                if (e.RowIndex != -1 && null != CellLinkClicked)
                {
                    int index = dataGridViewList.IndexOf(dgv);
                    if (index != -1)
                    {
                        // The reported entry comes from the first selected row, not from
                        // e.RowIndex.
                        int dataGridViewIndex = -1;
                        if (dgv.SelectedRows.Count > 0)
                        {
                            dataGridViewIndex = dgv.SelectedRows[0].Index;
                        }

                        if (dataGridViewIndex != -1)
                        {
                            int infoIndex = MapRowIndexToInfoIndex(index, dataGridViewIndex);
                            if (infoIndex != -1)
                            {
                                TraceViewSelectedCellEventArgs eventArgs = new TraceViewSelectedCellEventArgs(index, infoIndex, e.ColumnIndex, infoMap[index][infoIndex]);
                                CellLinkClicked((object)sender, eventArgs);
                            }
                        }
                    }
                }
            }
        }

        private void DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only right-clicks on data cells; header cells have a negative index.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.Button == MouseButtons.Right)
            {
                TraceViewDataGridView dgv = (TraceViewDataGridView)sender;
                dgv.Rows[e.RowIndex].Selected = true;
                // e.X and e.Y are relative to the cell, so the menu point adds the cell's display
                // origin: a cell at (120, 40) clicked at (5, 7) shows the menu at (125, 47) in
                // grid coordinates.
                Rectangle r = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);

                if (ApiTraceItemContextMenu != null)
                    ApiTraceItemContextMenu.Show(dgv, new Point(r.Left + e.X, r.Top + e.Y));
            }
        }

        private void DataGridView_NodeStateChanged(object sender, TreeDataGridView.TreeDataGridViewNodeStateChangedEventArgs e)
        {
            TraceViewDataGridView dgv = (TraceViewDataGridView)sender;
            int tabIndex = dataGridViewList.IndexOf(dgv);
            if (tabIndex != -1)
            {
                RecalculateIndexMaps(dgv, tabIndex);
            }

            // Ends the suppression that NodeStateChanging began.
            this.disableTimelineAutoSync = false;
        }

        private void DataGridView_NodeStateChanging(object sender, TreeDataGridView.TreeDataGridViewNodeStateChangedEventArgs e)
        {
            // Row count and selection change during expand or collapse; the timeline must not
            // follow them.
            this.disableTimelineAutoSync = true;
        }

        /// <summary>
        /// Flat grids have an empty map, so the row number is returned unchanged; on tree grids a
        /// row missing from the map gives -1.
        /// </summary>
        protected int MapRowIndexToInfoIndex(int traceIndex, int rowIndex)
        {
            Dictionary<int, int> indexMap = rowIndexToInfoIndexMap[traceIndex];
            if (indexMap != null && indexMap.Count > 0)
            {
                if (indexMap.ContainsKey(rowIndex))
                {
                    return indexMap[rowIndex];
                }
                else
                {
                    return -1;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Same rules in the other direction: unchanged for flat grids, -1 for an entry hidden
        /// under a collapsed node.
        /// </summary>
        private int MapInfoIndexToRowIndex(int traceIndex, int infoIndex)
        {
            Dictionary<int, int> indexMap = infoIndexToRowIndexMap[traceIndex];
            if (indexMap != null && indexMap.Count > 0)
            {
                if (indexMap.ContainsKey(infoIndex))
                {
                    return indexMap[infoIndex];
                }
                else
                {
                    return -1;
                }
            }

            return infoIndex;
        }

        /// <summary>
        /// Walks the entries in order and gives each visible one the next row; a collapsed node
        /// skips its TotalChildren(false) following entries. Example: entry 0 collapsed with 3
        /// below it, entry 4 expanded: row 0 maps to entry 0, then the index jumps to 3 and the
        /// loop step to 4, so row 1 maps to entry 4.
        /// </summary>
        private void RecalculateIndexMaps(TraceViewDataGridView dgv, int traceIndex)
        {
            try
            {
                // Both maps are cleared first, so a flat grid keeps them empty.
                rowIndexToInfoIndexMap[traceIndex].Clear();
                infoIndexToRowIndexMap[traceIndex].Clear();

                if (dgv.TreeColumnIndex > -1)
                {
                    int dataGridViewIndex = 0;
                    PropertyInfo prop = propInfoMap[traceIndex][dgv.TreeColumnIndex].PropertyInfo;
                    for (int infoIndex = 0; infoIndex < infoMap[traceIndex].Count; infoIndex++)
                    {
                        rowIndexToInfoIndexMap[traceIndex][dataGridViewIndex] = infoIndex;
                        infoIndexToRowIndexMap[traceIndex][infoIndex] = dataGridViewIndex;
                        dataGridViewIndex++;
                        TreeCellValueType val = (TreeCellValueType)prop.GetValue(infoMap[traceIndex][infoIndex], null);
                        if (val != null && !val.Expanded)
                        {
                            infoIndex += val.TotalChildren(false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure, such as a tree property whose value is not a TreeCellValueType, is
                // only logged and leaves the maps with what was filled before it.
                Console.WriteLine("Failed to calculate row/info index maps: {0}", e.Message);
            }
        }
        #endregion //DataGridView Event Handlers

        /// <summary>
        /// Counts a branch's items that start before time, plus those at time when the flag is set.
        /// Example: start times 10, 20, 20, 30 with time 20 give 1 without the flag and 3 with it;
        /// time 35 gives 4.
        /// </summary>
        private int CountOfTimelineItemsInBranch(TimelineBranch branch, ulong time, bool includeItemsWithSameStartTime)
        {
            int count = branch.TimelineItems.Count;
            if (branch == null || count == 0)
                return 0;

            ulong lastTime = branch.TimelineItems[count - 1].StartTime;
            // A time of 0 or past the last item's start counts every item.
            if (time == 0 || time > lastTime)
                return branch.TimelineItems.Count;

            if (includeItemsWithSameStartTime && time == lastTime)
                return branch.TimelineItems.Count;

            count = 0;
            foreach (TimelineItem item in branch.TimelineItems)
            {
                if (item.StartTime < time)
                {
                    count++;
                    continue;
                }
                if (includeItemsWithSameStartTime && item.StartTime == time)
                {
                    count++;
                    continue;
                }

                // A sorted branch stops at the first item starting later; an unsorted one checks
                // every item.
                if (branch.Sorted)
                {
                    break;
                }
            }
            return count;
        }

        /// <summary>
        /// Adds, recursively, the items that start strictly before time in every branch below the
        /// given one.
        /// </summary>
        private int CountOfTimelineItemsInSubBranches(TimelineBranch branch, ulong time)
        {
            int count = 0;
            for (int ii = 0; ii < branch.SubBranches.Count; ii++)
            {
                count += CountOfTimelineItemsInBranch(branch.SubBranches[ii], time, false) + CountOfTimelineItemsInSubBranches(branch.SubBranches[ii], time);
            }
            return count;
        }

        #region Events
        #region Timeline events
        protected void Timeline_TimelineItemClicked(object sender, TimelineItem item)
        {
            // The item to focus may differ from the one clicked; null means nothing to select.
            item = item.GetTimelineItemToFocus();
            if (item == null)
            {
                return;
            }

            TimelineBranch branch = item.Parent;
            string branchText = branch.Text;

            // An item whose entry index cannot be rebuilt is ignored.
            int index = GetTraceIndexFromTimelineItem(item);
            if (index == -1)
            {
                return;
            }

            String tabText = string.Empty;
            TimelineBranch correctBranch = FindBranchWithTab(item);
            // The branch that owns a tab gives the tab caption; otherwise the virtual
            // GetTabTextFromItem decides.
            if (correctBranch.HasCorrespondingTab)
            {
                tabText = correctBranch.Text;
            }
            else
            {
                tabText = GetTabTextFromItem(item);
            }

            if (index != -1 && !string.IsNullOrEmpty(tabText))
            {
                Control tabContents = this.tabImpl.SelectTab(tabText);
                if (tabContents is TraceViewDataGridView)
                {
                    TraceViewDataGridView dgv = (TraceViewDataGridView)tabContents;
                    // The grid selection set here must not move the timeline back; the flag is
                    // cleared right after.
                    this.disableTimelineAutoSync = true;
                    SelectApiTraceCall(dgv, index);
                    this.disableTimelineAutoSync = false;
                }
            }
        }

        /// <summary>
        /// Default caption source when no ancestor branch owns a tab: the item's own branch name.
        /// </summary>
        protected virtual string GetTabTextFromItem(TimelineItem item)
        {
            return item.Parent.Text;
        }

        private void Timeline_TimelineBranchClickedEvent(object sender, TimelineBranch branch)
        {
            string branchText = branch.Text;
            // Climbs to the first branch with a caption and a tab; reaching the root first selects
            // nothing.
            while (branchText == string.Empty || !branch.HasCorrespondingTab)
            {
                branch = branch.Parent;
                if (branch == null)
                    return;	//this was an artificially created branch that never had an API to show.
                branchText = branch.Text;
            }

            if (branchText != string.Empty)
            {
                this.tabImpl.SelectTab(branchText);
            }
        }
        #endregion

        #region DataGridView Events
        private void DataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Called by the virtual-mode grid for each cell it shows; the row number is mapped to
            // an entry before reading.
            TraceViewDataGridView dgv = (TraceViewDataGridView)sender;
            int tabIndex = dataGridViewList.IndexOf(dgv);
            if (tabIndex != -1)
            {
                List<object> infos = infoMap[tabIndex];

                int infoIndex = MapRowIndexToInfoIndex(tabIndex, e.RowIndex);
                object row = infos[infoIndex];
                PropertyInfoItem pII = propInfoMap[tabIndex][e.ColumnIndex];

                // Callback columns ask GetCellValue with the entry index; with no handler
                // attached, e.Value is left as the grid passed it.
                if (pII.CallsBackForValue)
                {
                    if (GetCellValue != null)
                    {
                        TraceViewGetCellValueEventArgs args = new TraceViewGetCellValueEventArgs(tabIndex, infoIndex, e.ColumnIndex, row);
                        GetCellValue(dgv, args);
                        e.Value = args.Value;
                    }
                }
                else
                {
                    e.Value = pII.PropertyInfo.GetValue(row, null);
                }
            }
            else
            {
                // A grid not created here shows empty cells.
                e.Value = string.Empty;
            }
        }

        private void DataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Without a handler the grid's own tooltip is left unchanged.
            if (GetCellTooltipText != null)
            {
                TraceViewDataGridView dgv = (TraceViewDataGridView)sender;
                int tabIndex = dataGridViewList.IndexOf(dgv);
                if (tabIndex != -1)
                {
                    List<object> infos = infoMap[tabIndex];

                    int infoIndex = MapRowIndexToInfoIndex(tabIndex, e.RowIndex);
                    if (infoIndex != -1)
                    {
                        TraceViewGetTooltipTextEventArgs args = new TraceViewGetTooltipTextEventArgs(tabIndex, infoIndex, e.ColumnIndex, infos[infoIndex]);
                        GetCellTooltipText(sender, args);
                        if (args.TooltipSet)
                        {
                            e.ToolTipText = args.TooltipText;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the background itself, then either draws the cell text in pieces with search
        /// highlights or lets the grid draw the content.
        /// </summary>
        private void DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            bool rowSelected = false;
            TraceViewDataGridView dgv = (TraceViewDataGridView)sender;

            if (e.RowIndex >= 0)
            {
                rowSelected = dgv.Rows[e.RowIndex].Selected;
            }

            // The background is drawn with the row's selection state, so selected rows keep the
            // highlight color.
            if ((e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                e.PaintBackground(e.ClipBounds, rowSelected);
            }

            if (e.RowIndex > -1 && (e.PaintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground)
            {
                // Paint any found strings with search result color
                bool painted = false;
                int traceIndex = dataGridViewList.IndexOf(dgv);
                if (traceIndex != -1 && searchResults.ContainsKey(traceIndex))
                {
                    APISearchResults apiSearchResults = searchResults[traceIndex];
                    // Matches were recorded by entry index, so the visible row is mapped to an
                    // entry first.
                    List<APISearchResults.APISearchMatch> curCellMatches = apiSearchResults.GetMatchesForItem(MapRowIndexToInfoIndex(traceIndex, e.RowIndex), e.ColumnIndex);
                    if (curCellMatches != null && e.Value != null)
                    {
                        painted = true;

                        Color textColor = SystemColors.HighlightText;
                        Color backColor = SystemColors.Highlight;
                        // Selected rows use the system highlight colors; others use the per-API
                        // text color and the row's background.
                        if (!rowSelected)
                        {
                            textColor = DoGetAPIColor(traceIndex, e.RowIndex, SystemColors.WindowText);
                            backColor = dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor;
                        }

                        // The text area is inset three pixels on each side; tree cells use their
                        // own text rectangle, which lies beside the indent and glyph.
                        Rectangle textBounds = e.CellBounds;
                        textBounds.X = textBounds.X + 3;
                        textBounds.Width = textBounds.Width - 6;
                        if (dgv[e.ColumnIndex, e.RowIndex] is TreeDataGridViewCell)
                        {
                            textBounds = ((TreeDataGridViewCell)dgv[e.ColumnIndex, e.RowIndex]).TextRect;
                        }

                        string cellValue = e.Value.ToString();
                        TextFormatFlags cellTextFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                        Size proposedSizeSpecifyMaxWidth = new Size(Int32.MaxValue, Int32.MaxValue);

                        Color matchColor;
                        int lastIndex = 0;
                        // Draws text before each match, then the match on its own background,
                        // advancing the left edge by each measured width. Example:
                        // "openFile(open)" with matches at 0 and 9, both of length 4, draws "",
                        // "open", "File(", "open" and finally ")". Matches must come in ascending
                        // order without overlap, as the search records them.
                        foreach (APISearchResults.APISearchMatch match in curCellMatches)
                        {
                            // The current match of this grid's results gets its own background.
                            if (match.Equals(apiSearchResults.CurMatch))
                            {
                                matchColor = curSearchResultBack;
                            }
                            else
                            {
                                matchColor = searchResultBack;
                            }

                            string preMatch = cellValue.Substring(lastIndex, match.MatchStart - lastIndex);

                            TextRenderer.DrawText(e.Graphics, preMatch, e.CellStyle.Font, textBounds, textColor, backColor, cellTextFormatFlags);
                            Size szSoFar = TextRenderer.MeasureText(e.Graphics, preMatch, e.CellStyle.Font, proposedSizeSpecifyMaxWidth, cellTextFormatFlags);
                            int w = szSoFar.Width;
                            textBounds.X = textBounds.X + w;
                            textBounds.Width = textBounds.Width - w;
                            lastIndex = lastIndex + (match.MatchStart - lastIndex);

                            string matchString = cellValue.Substring(lastIndex, match.MatchLength);
                            TextRenderer.DrawText(e.Graphics, matchString, e.CellStyle.Font, textBounds, SystemColors.WindowText, matchColor, cellTextFormatFlags);
                            w = TextRenderer.MeasureText(e.Graphics, matchString, e.CellStyle.Font, proposedSizeSpecifyMaxWidth, cellTextFormatFlags).Width;
                            textBounds.X = textBounds.X + w;
                            textBounds.Width = textBounds.Width - w;

                            lastIndex = lastIndex + match.MatchLength;
                        }

                        string rest = cellValue.Substring(lastIndex);
                        TextRenderer.DrawText(e.Graphics, rest, e.CellStyle.Font, textBounds, textColor, backColor, cellTextFormatFlags);

                        // Marks the cell as fully drawn so the grid does not draw its content
                        // again over the pieces.
                        e.Handled = true;
                    }
                }

                // No highlighting
                if (!painted)
                {
                    // Cells without matches get the grid's normal content painting.
                    e.PaintContent(e.ClipBounds);
                }
            }
        }

        private void DataGridView_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            TraceViewDataGridView dgv = sender as TraceViewDataGridView;
            int tabIndex = dataGridViewList.IndexOf(dgv);
            if (tabIndex != -1)
            {
                Color textColor;
                // A disabled view grays every row; otherwise GetAPIColor may choose a color per
                // entry.
                if (base.Enabled)
                {
                    textColor = DoGetAPIColor(tabIndex, e.RowIndex, SystemColors.WindowText);
                }
                else
                {
                    textColor = SystemColors.GrayText;
                }

                dgv.Rows[e.RowIndex].DefaultCellStyle.ForeColor = textColor;
            }
        }

        /// <summary>
        /// Moves to the next or previous match across all grid tabs, starting from the cursor in
        /// the selected tab. When that tab runs out, it moves through the tabs in the given
        /// direction, wrapping at both ends, and takes the first (or last) match of the first tab
        /// with results, switching to that tab.
        /// </summary>
        private void ShowMatch(bool next)
        {
            int curTabIndex = tabImpl.SelectedTab;
            bool firstMove = false;
            int tabCount = tabImpl.Count;
            int nextOrPrevIndex = next ? 1 : -1;

            while (true)
            {
                // Wraps the tab index: past the last tab goes to 0, below 0 goes to the last tab.
                if (curTabIndex >= tabCount)
                {
                    curTabIndex = 0;
                }
                else if (curTabIndex < 0)
                {
                    curTabIndex = tabCount - 1;
                }

                Control tabContents = tabImpl.GetTabControl(curTabIndex);
                if (tabContents is TraceViewDataGridView)
                {
                    TraceViewDataGridView dgv = (TraceViewDataGridView)tabContents;
                    DataGridViewCell cellToPaint = null;
                    int tabIndex = dataGridViewList.IndexOf(dgv);
                    if (tabIndex != -1 && searchResults.ContainsKey(tabIndex))
                    {
                        APISearchResults apiSearchResults = searchResults[tabIndex];
                        APISearchResults.APISearchMatch curMatch = apiSearchResults.CurMatch;
                        if (!curMatch.Equals(APISearchResults.APISearchMatch.Empty))
                        {
                            int gridViewRowIndex = MapInfoIndexToRowIndex(tabIndex, curMatch.ApiIndex);
                            if (gridViewRowIndex != -1)
                            {
                                // The cell of this grid's current match before moving, repainted
                                // below so it loses the current-match color.
                                cellToPaint = dgv[curMatch.ColIndex, gridViewRowIndex];
                            }
                        }

                        APISearchResults.APISearchMatch nextMatch = APISearchResults.APISearchMatch.Empty;
                        if (next)
                        {
                            // On a tab reached by moving, the search starts at its first match (or
                            // its last when going back).
                            if (firstMove)
                            {
                                nextMatch = apiSearchResults.FirstMatch;
                            }
                            else
                            {
                                // On the starting tab, the cursor steps without wrapping; past the
                                // end it returns Empty, which moves on to the next tab.
                                nextMatch = apiSearchResults.NextMatch(false);
                            }
                        }
                        else
                        {
                            if (firstMove)
                            {
                                nextMatch = apiSearchResults.LastMatch;
                            }
                            else
                            {
                                nextMatch = apiSearchResults.PrevMatch(false);
                            }
                        }

                        if (!nextMatch.Equals(APISearchResults.APISearchMatch.Empty))
                        {
                            if (firstMove)
                            {
                                tabImpl.SelectedTab = curTabIndex;
                                firstMove = false;
                            }

                            // Selecting the match's entry also updates the timeline unless
                            // auto-sync is off.
                            SelectApiTraceCall(dgv, nextMatch.ApiIndex);
                            if (cellToPaint != null && cellToPaint.OwningRow.DataGridView == dgv)
                            {
                                dgv.InvalidateCell(cellToPaint);
                            }

                            break;
                        }
                    }
                }

                curTabIndex = curTabIndex + nextOrPrevIndex;
                // A tab with no results, or one that has run out, passes on to the next tab index.
                firstMove = true;
            }
        }
        #endregion

        #region Search
        /// <summary>
        /// Records every match of the token in every entry and column of one grid and returns the
        /// count. The first match at or after startIndex becomes the cursor start, so the next step
        /// lands on it.
        /// </summary>
        private int SearchAPIList(int traceIndex, string searchToken, int startIndex, bool matchCase, bool matchRegExp)
        {
            if (!string.IsNullOrEmpty(searchToken))
            {
                searchResultsValid = true;
                APISearchResults.APISearchMatch match = new APISearchResults.APISearchMatch();

                Regex regEx = null;
                if (matchRegExp)
                {
                    // An invalid pattern leaves regEx null, so the loop below takes the plain
                    // IndexOf branch.
                    try
                    {
                        if (matchCase)
                        {
                            regEx = new Regex(searchToken);
                        }
                        else
                        {
                            regEx = new Regex(searchToken, RegexOptions.IgnoreCase);
                        }
                    }
                    catch
                    {
                        regEx = null;
                    }
                }
                else if (!matchCase)
                {
                    // Case-insensitive plain search lowers the token once and each cell text
                    // below.
                    searchToken = searchToken.ToLower();
                    match.MatchLength = searchToken.Length;
                }
                else
                {
                    match.MatchLength = searchToken.Length;
                }

                List<object> infos = infoMap[traceIndex];
                bool firstMatchFound = false;
                bool firstMove = false;
                APISearchResults apiSearchResults = new APISearchResults();

                List<PropertyInfoItem> propertyInformation = propInfoMap[traceIndex];
                for (int apiIndex = 0; apiIndex < infos.Count; apiIndex++)
                {
                    object info = infos[apiIndex];

                    // APISearchMatch is a struct, so RecordMatch stores a copy and reusing this
                    // variable for the next match does not change recorded ones.
                    match.ApiIndex = apiIndex;

                    for (int colIndex = 0; colIndex < propertyInformation.Count; colIndex++)
                    {
                        PropertyInfoItem pII = propertyInformation[colIndex];//store the property of the column
                        PropertyInfo prop = pII.PropertyInfo;
                        string strValue = string.Empty;
                        // Allow all callback, column items to override the way values are grabbed for the grid view.
                        if (pII.CallsBackForValue)
                        {
                            if (GetCellValue != null)
                            {
                                TraceViewGetCellValueEventArgs args = new TraceViewGetCellValueEventArgs(traceIndex, apiIndex, colIndex, info);
                                GetCellValue(this, args);
                                if (args.Value != null)
                                {
                                    strValue = args.Value.ToString();
                                }
                            }
                        }
                        else
                        {
                            object val = prop.GetValue(info, null);
                            if (val != null)
                            {
                                strValue = val.ToString();
                            }
                            else
                            {
                                strValue = string.Empty;
                            }
                        }

                        if (!string.IsNullOrEmpty(strValue))
                        {
                            int startIndexOfMatch = 0;
                            do
                            {
                                // Scans again after each hit, so every occurrence in a cell is
                                // recorded, left to right.
                                string subStringToMatch = strValue.Substring(startIndexOfMatch);

                                if (regEx != null)
                                {
                                    Match m = regEx.Match(subStringToMatch);
                                    if (m.Success)
                                    {
                                        match.MatchLength = m.Length;
                                        match.MatchStart = m.Index;
                                    }
                                    else
                                    {
                                        match.MatchStart = -1;
                                    }
                                }
                                else
                                {
                                    if (!matchCase)
                                    {
                                        subStringToMatch = subStringToMatch.ToLower();
                                    }

                                    match.MatchStart = subStringToMatch.IndexOf(searchToken);
                                }

                                if (match.MatchStart >= 0)
                                {
                                    // Match positions are made relative to the whole cell text, as
                                    // painting expects.
                                    match.MatchStart = match.MatchStart + startIndexOfMatch;
                                    match.ColIndex = colIndex;

                                    // Only the first match at or after startIndex is flagged;
                                    // startIndex -1, used for other tabs and for no selection,
                                    // flags the very first match.
                                    if (!firstMatchFound)
                                    {
                                        if (match.ApiIndex >= startIndex)
                                        {
                                            firstMove = true;
                                            firstMatchFound = true;
                                        }
                                    }

                                    apiSearchResults.RecordMatch(match, firstMove);
                                    firstMove = false;
                                }

                                // Advances past the match, and by at least one character after an
                                // empty regex match; for example a zero-length match at 2
                                // continues at 3, so the loop always ends.
                                startIndexOfMatch = match.MatchStart + Math.Max(match.MatchLength, 1);
                            }
                            while (match.MatchStart != -1 && startIndexOfMatch <= strValue.Length);
                        }
                    }
                }

                // Record the search match
                if (apiSearchResults.Count > 0)
                {
                    // A grid without matches gets no entry, since searchResults was cleared before
                    // the search.
                    searchResults[traceIndex] = apiSearchResults;
                }

                return apiSearchResults.Count;
            }

            return 0;
        }

        private void SearchTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so one pause in typing gives exactly one search.
            searchTimer.Stop();
            StartSearch();
        }

        /// <summary>
        /// Rebuilds all results from the find bar's text and options, updates the count label and
        /// colors, shows the first match and enables stepping.
        /// </summary>
        private void StartSearch()
        {
            int startIndex = -1;
            int curIndex = tabImpl.SelectedTab;
            int tabCount = tabImpl.Count;
            int numMatches = 0;
            string searchToken = toolStripTextBox.Text;
            bool bSearchTextPresent = !string.IsNullOrEmpty(searchToken);
            bool bMatchCase = toolStripCheckBoxMatchCase.Checked;
            bool bMatchRegExp = toolStripCheckBoxMatchRegExp.Checked;

            // Invalidate the old search regardless of what we do here
            searchResults.Clear();

            // Invalidate current tab page to get rid of the old match highlighting
            if (curIndex >= 0 && curIndex < tabCount)
            {
                // The selected tab is repainted so highlights from the old search disappear.
                Control tabContents = tabImpl.GetTabControl(curIndex);
                if (tabContents is TraceViewDataGridView)
                {
                    ((TraceViewDataGridView)tabContents).Invalidate();
                }
            }

            if (bSearchTextPresent)
            {
                // Search each tab and create a list of matches per tab
                for (int i = 0; i < tabCount; i++)
                {
                    Control tabContents = tabImpl.GetTabControl(i);
                    if (tabContents is TraceViewDataGridView)
                    {
                        TraceViewDataGridView dgv = (TraceViewDataGridView)tabContents;
                        // On the selected tab the search starts from the selected row's entry;
                        // other tabs start from their first match.
                        if (i == curIndex && dgv.SelectedRows.Count > 0)
                        {
                            startIndex = MapRowIndexToInfoIndex(i, dgv.SelectedRows[0].Index);
                        }
                        else
                        {
                            startIndex = -1;
                        }
                        numMatches += SearchAPIList(i, searchToken, startIndex, bMatchCase, bMatchRegExp);
                    }
                }

                // Give visual feedback
                if (numMatches == 0)
                {
                    // No match turns the text box's background to a warning color.
                    toolStripTextBox.BackColor = Color.Crimson;
                    toolStripLabelNumInstances.Text = string.Format("0 instances found");
                }
                else
                {
                    toolStripTextBox.BackColor = Color.White;
                    if (numMatches == 1)
                    {
                        toolStripLabelNumInstances.Text = "1 instance found";
                    }
                    else if (bSearchTextPresent)
                    {
                        toolStripLabelNumInstances.Text = string.Format("{0} instances found", numMatches);
                    }

                    // Moves to the first match at or after the selected row, or to another tab's
                    // first match when none is left there.
                    ShowMatch(true);
                }
            }
            else
            {
                toolStripTextBox.BackColor = Color.White;
                toolStripLabelNumInstances.Text = string.Empty;
            }

            // Enable / Disable find buttons based on if we found matches
            toolStripButtonNext.Enabled = numMatches > 1 && toolStripTextBox.Text.Length > 0;
            // Stepping needs at least two matches; a single match is already shown by the move
            // above.
            toolStripButtonPrev.Enabled = toolStripButtonNext.Enabled;

            // Set focus back on text box after this all
            toolStripTextBox.Focus();
        }

        /// <summary>
        /// Handles text edits, option toggles and step requests made before any search, by
        /// restarting the delay timer.
        /// </summary>
        private void ToolStripTextBox_TextChanged(object sender, EventArgs e)
        {
            searchTimer.Stop();
            if (string.IsNullOrEmpty(toolStripTextBox.Text))
            {
                toolStripLabelNumInstances.Text = string.Empty;
            }
            else
            {
                toolStripLabelNumInstances.Text = "Searching...";
            }
            searchTimer.Start();
        }

        private void ToolStripButtonNext_Click(object sender, EventArgs e)
        {
            if (searchResultsValid)
            {
                ShowMatch(true);
            }
            else
            {
                // Without valid results, a step press starts the delayed search instead; sender
                // and args are not used.
                ToolStripTextBox_TextChanged(null, null);
            }
        }

        private void ToolStripButtonPrev_Click(object sender, EventArgs e)
        {
            if (searchResultsValid)
            {
                ShowMatch(false);
            }
            else
            {
                ToolStripTextBox_TextChanged(null, null);
            }
        }

        private void ToolStripTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Handle <ENTER> so we can act like FF
            if (e.KeyChar == '\r')
            {
                // Enter steps to the next match, while Enter with only Shift held steps back.
                if (ModifierKeys == Keys.Shift)
                {
                    if (toolStripButtonPrev.Enabled)
                    {
                        ToolStripButtonPrev_Click(sender, e);
                    }
                }
                else
                {
                    if (toolStripButtonNext.Enabled)
                    {
                        ToolStripButtonNext_Click(sender, e);
                    }
                }
                // Focus stays in the text box so repeated Enter presses keep stepping.
                toolStripTextBox.Focus();
            }
        }
        #region Helper Methods
        /// <summary>
        /// Notify the control that the Paint method can request a color.
        /// </summary>
        /// <param name="traceIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        private Color DoGetAPIColor(int traceIndex, int rowIndex, Color defaultColor)
        {
            // Give calbacks for colors per API if requested
            if (GetAPIColor != null)
            {
                // The row is mapped to its entry so the handler receives the API object, whatever
                // nodes are collapsed above it.
                int infoIndex = MapRowIndexToInfoIndex(traceIndex, rowIndex);
                if (infoMap.ContainsKey(traceIndex))
                {
                    List<object> infoList = infoMap[traceIndex];
                    object info = infoList[infoIndex];
                    TraceViewGetAPIColorEventArgs eventArgs = new TraceViewGetAPIColorEventArgs(info, defaultColor);
                    GetAPIColor(this, eventArgs);
                    defaultColor = eventArgs.APIColor;
                }
            }

            return defaultColor;
        }
        #endregion //Helper Methods
        #endregion //Search

        /// <summary>
        /// One column candidate while columns are built: its attribute ColumnIndex, the property to
        /// read and the grid column to add.
        /// </summary>
        class ColumnInfo : IComparable
        {
            public int columnIndex;
            public PropertyInfoItem propertyInfoItem;
            public DataGridViewColumn dataGridViewColumn;

            /// <summary>
            /// Sorts by ascending columnIndex. Equal indices are reported as equal; the order
            /// of ties is decided by the sort.
            /// </summary>
            public int CompareTo(object obj)
            {
                ColumnInfo otherColumnInfo = obj as ColumnInfo;
                // Compares by ColumnIndex alone; obj must be a ColumnInfo.
                return columnIndex.CompareTo(otherColumnInfo.columnIndex);
            }
        }

        /// <summary>
        /// Pairs a column's property with whether its value comes from the GetCellValue event
        /// instead of the property.
        /// </summary>
        struct PropertyInfoItem
        {
            public PropertyInfo PropertyInfo { get; set; }
            public bool CallsBackForValue { get; set; }
        }

        /// <summary>
        /// One grid's search results: all matches in recording order, the same matches grouped by
        /// entry for painting, and a cursor for stepping.
        /// </summary>
        class APISearchResults
        {
            public struct APISearchMatch
            {
                public int ApiIndex { get; set; }
                public int ColIndex { get; set; }
                public int MatchStart { get; set; }
                public int MatchLength { get; set; }

                /// <summary>
                /// The default value of the struct, returned and compared with Equals to mean no
                /// match.
                /// </summary>
                private static APISearchResults.APISearchMatch empty = new APISearchResults.APISearchMatch();
                public static APISearchResults.APISearchMatch Empty { get { return empty; } }
            }

            private List<APISearchMatch> searchMatches;
            private Dictionary<int, List<APISearchMatch>> searchMatchesForApi;
            /// <summary>
            /// Cursor into searchMatches; -1 before any step.
            /// </summary>
            private int curIndex;

            public APISearchResults()
            {
                searchMatches = new List<APISearchMatch>();
                searchMatchesForApi = new Dictionary<int, List<APISearchMatch>>();
                curIndex = -1;
            }

            public int Count { get { return searchMatches.Count; } }

            public APISearchMatch CurMatch
            {
                get
                {
                    if (curIndex > -1 && curIndex < Count)
                    {
                        return searchMatches[curIndex];
                    }
                    else
                    {
                        return APISearchMatch.Empty;
                    }
                }
            }

            /// <summary>
            /// Reading this moves the cursor to the first match.
            /// </summary>
            public APISearchMatch FirstMatch
            {
                get
                {
                    if (Count > 0)
                    {
                        curIndex = 0;
                        return searchMatches[curIndex];
                    }
                    else
                    {
                        return APISearchMatch.Empty;
                    }
                }
            }

            /// <summary>
            /// Reading this moves the cursor to the last match.
            /// </summary>
            public APISearchMatch LastMatch
            {
                get
                {
                    if (Count > 0)
                    {
                        curIndex = Count - 1;
                        return searchMatches[curIndex];
                    }
                    else
                    {
                        return APISearchMatch.Empty;
                    }
                }
            }

            /// <summary>
            /// Flagging a match sets the cursor to the slot just before it, so the next NextMatch
            /// lands on it. Example: matches at entries 2, 5 and 9 with entry 5 flagged set the
            /// cursor to 0, and NextMatch then returns index 1, the match at entry 5.
            /// </summary>
            public void RecordMatch(APISearchMatch match, bool firstMatch)
            {
                if (firstMatch)
                {
                    curIndex = Count - 1;	//searchMatches.Count is 0, so current entry will be 0 when Count==1
                }

                searchMatches.Add(match);

                List<APISearchMatch> matchList;
                // Grouped by entry so painting can find a cell's matches without scanning the
                // whole list.
                if (searchMatchesForApi.ContainsKey(match.ApiIndex))
                {
                    matchList = searchMatchesForApi[match.ApiIndex];
                }
                else
                {
                    matchList = new List<APISearchMatch>();
                }

                matchList.Add(match);
                searchMatchesForApi[match.ApiIndex] = matchList;
            }

            public void Clear()
            {
                searchMatches.Clear();
                searchMatchesForApi.Clear();
                curIndex = -1;
            }

            /// <summary>
            /// Steps forward. Past the end it wraps to 0 only with wrap set and more than one
            /// match; otherwise the cursor stays on the last match and Empty is returned.
            /// </summary>
            public APISearchMatch NextMatch(bool wrap)
            {
                curIndex = curIndex + 1;
                if (curIndex >= Count)
                {
                    if (wrap && Count > 1)
                    {
                        curIndex = 0;
                    }
                    else
                    {
                        curIndex = (Count - 1);
                        return APISearchMatch.Empty;
                    }
                }
                return Count > 0 && curIndex <= Count ? searchMatches[curIndex] : APISearchMatch.Empty;
            }

            /// <summary>
            /// Steps back. Before the start it wraps to the last match only with wrap set and more
            /// than one match; otherwise the cursor stays at 0 and Empty is returned.
            /// </summary>
            public APISearchMatch PrevMatch(bool wrap)
            {
                curIndex = curIndex - 1;
                if (curIndex < 0)
                {
                    if (wrap && Count > 1)
                    {
                        curIndex = Count - 1;
                    }
                    else
                    {
                        curIndex = 0;
                        return APISearchMatch.Empty;
                    }
                }
                return Count > 0 && curIndex <= Count ? searchMatches[curIndex] : APISearchMatch.Empty;
            }

            /// <summary>
            /// Returns the matches of one cell in recording order, or null when the cell has none,
            /// which painting tests for.
            /// </summary>
            public List<APISearchMatch> GetMatchesForItem(int apiIndex, int colIndex)
            {
                List<APISearchMatch> matchValues = null;
                if (searchMatchesForApi.ContainsKey(apiIndex))
                {
                    foreach (APISearchMatch match in searchMatchesForApi[apiIndex])
                    {
                        if (match.ColIndex == colIndex)
                        {
                            if (matchValues == null)
                            {
                                matchValues = new List<APISearchMatch>();
                            }
                            matchValues.Add(match);
                        }
                    }
                }

                return matchValues;
            }
        }
        #endregion Events
    }
}
