/*
 * Loads the server's API trace into a per-thread call list and timeline, and keeps them in step
 * with selection elsewhere in the client. UpdateUIFromServer makes two passes per thread. The
 * first turns calls into rows, nesting them under open Begin markers and closing each marker at
 * its End. The second runs once every marker's end time is known and places each row on the
 * timeline branch for its tree depth. Items are registered by sample id so OnTraceCall_Changed can
 * select the matching row, and selecting a row moves the object inspector to a handle from its
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Client.UI;
using LANLETRA.GDTControls.Timeline;
using LANLETRA.GDTControls.TraceView;
using LANLETRA.GDTControls.TreeDataGridView;

namespace Client
{
    /// <summary>
    /// The API trace viewer. Each thread has a tab of calls and a timeline branch; the calls
    /// between a Begin and an End perf marker are the marker's children in the tree column, and
    /// each tree level has a sub-branch of its parent's timeline branch.
    /// </summary>
    public class APITraceTimelineView : TraceViewerBase
    {
        private LANLETRA.GDTControls.TraceView.TraceView traceView;
        private APITraceWeifenLuoTabsImpl tabsImpl;

        public APITraceTimelineView()
            : base(APITraceData.Instance)
        {
            // Must run first, because the lines after it configure traceView, which it creates.
            InitializeComponent();

            tabsImpl = new APITraceWeifenLuoTabsImpl();
            traceView.APITraceTab = tabsImpl;

            // Show the selected call on the timeline
            traceView.AutoSyncTimeline = TimelineAutoSyncMode.SyncOne;

            // Every selection change drives the object inspector through
            // TraceView_SelectedAPIChanged.
            traceView.SelectedAPIChanged += new TraceView.OnSelectedAPIChanged(TraceView_SelectedAPIChanged);

            // set up trace view context menus
            traceView.ApiTraceItemContextMenu = base.TraceViewContextMenu;

            // Add support for exporting and saving files
            SupportedSaveFileFormats.Add("atr");
            SupportedExportFileFormats.Add("csv");
            SupportedExportFileFormats.Add("txt");
            SupportedExportFileFormats.Add("xml");

            m_clientWindowHelp = new CHMHelp(this, "APITraceRoot.html");
        }

        public override eTraceType GetTraceType()
        {
            return eTraceType.API;
        }

        public override TraceView GetTraceView()
        {
            return traceView;
        }

        /// <summary>
        /// Runs when another view selects a trace call by sample id. An id with no linked
        /// APITraceTimelineItem is ignored.
        /// </summary>
        protected override void OnTraceCall_Changed(ulong inSampleId)
        {
            var item = GetItemBySampleId(inSampleId) as APITraceTimelineItem;
            if (item != null)
            {
                // Items of nested rows sit in sub-branches built without a tab, so the tab name
                // comes from FindBranchWithTab rather than from the item's own branch.
                traceView.SelectApiTraceCall(traceView.FindBranchWithTab(item).Text, item.APIIndex);
            }
        }

        public override bool UpdateUIFromServer(out string errorMessage)
        {
            Dictionary<long, IList<TraceDataBase.TraceCallEntry>> calls;
            // Returns before Clear on failure, so the previous trace stays on screen and GetCalls
            // has set errorMessage.
            if (!APITraceData.Instance.GetCalls(out calls, out errorMessage))
            {
                return false;
            }

            // Clear all exisiting trace data
            traceView.Clear();
            // Drops the sample-id links of the previous load before this load adds its own through
            // AddLinkedItem.
            ResetSampleIdLinks();

            // With no highlighter the list is empty and no row gets a draw-call number.
            string[] drawCalls = (apiHighlight != null) ? apiHighlight.GetDrawCalls() : new string[0];
            // Counts across all threads, not per tab: if the first thread's draws are numbered 1
            // to 3, the next thread's first draw is 4.
            int drawCallCount = 1;
            foreach (var threadCalls in calls)
            {
                string tabText = string.Format("Thread {0}", threadCalls.Key);

                // The rows, and for each row its call and the time its marker or call ends.
                var infos = new List<object>();
                var rowCalls = new List<APITraceData.APICallEntry>();
                var rowEndTimes = new List<long>();
                // Row indexes of Begin markers still waiting for their End, with the innermost on
                // top.
                var openMarkers = new Stack<int>();
                // Root of the tree. Rows outside any marker take it as their parent, and each
                // closed marker steps parentNode back up one level.
                TreeCellValueType parentNode = new TreeCellValueType();

                foreach (APITraceData.APICallEntry call in threadCalls.Value)
                {
                    // An End closes the open marker and ends its span; it has no row of its own.
                    if (PerfMarkerUtil.IsPerfMarkerCall(call.Call, ePerfMarkerType.End))
                    {
                        // An End with no open marker is dropped without moving parentNode, so a
                        // stray End cannot climb above the root.
                        if (openMarkers.Count > 0)
                        {
                            // The marker row ends where its End call ends: a Begin at 100 closed
                            // by an End ending at 510 gives a row spanning 100 to 510. A marker
                            // that is never closed keeps its own call's end time.
                            rowEndTimes[openMarkers.Pop()] = call.EndTime;
                            parentNode = parentNode.Parent;
                        }
                        continue;
                    }

                    // The row index given here is infos.Count, which is also the row's position in
                    // rowCalls and rowEndTimes, so the three lists stay parallel. Parameters drops
                    // the '+' link markers for display, while ParametersWithLinkMarkup keeps them
                    // for the handle search on selection.
                    var info = new APITraceItemInfo(infos.Count)
                    {
                        Interface = call.InterfaceName,
                        InterfaceName = call.InterfaceName,
                        Call = call.Call,
                        Parameters = call.Parameters.Replace("+", string.Empty),
                        ParametersWithLinkMarkup = call.Parameters,
                        Result = call.Result,
                        InfoType = APIInfoType.APIEntry,
                    };
                    // The node is attached to the current parent before the Begin test, so a
                    // marker row is itself a child of any enclosing marker.
                    info.Tree = new TreeCellValueType();
                    info.Tree.Parent = parentNode;

                    string key = GetColorKey(call);
                    // A match on either the bare call name or the full key counts, so draw lists
                    // written in either form work.
                    if (Array.IndexOf(drawCalls, call.Call) != -1 || Array.IndexOf(drawCalls, key) != -1)
                    {
                        info.DrawCallIndex = new APIIndex(drawCallCount++);
                    }

                    if (PerfMarkerUtil.IsPerfMarkerCall(call.Call, ePerfMarkerType.Begin))
                    {
                        // The marker name follows the colour: "0xFF00FF00, Shadow pass".
                        string[] paramList = call.Parameters.Split(new char[] { ',' }, 2);
                        // Splits at the first comma only, so a name that itself contains commas
                        // stays whole. With no comma at all, the whole parameter string becomes
                        // the name.
                        info.Tree.Text = paramList[paramList.Length - 1].Trim();
                        info.Tree.Expanded = true;
                        info.InfoType = APIInfoType.PerfMarkerEntry;
                        // infos.Count is the index this row takes when added below, and the
                        // matching End uses it to set the row's end time.
                        openMarkers.Push(infos.Count);
                        // Rows that follow become children of this marker until its End restores
                        // the parent.
                        parentNode = info.Tree;
                    }

                    infos.Add(info);
                    rowCalls.Add(call);
                    rowEndTimes.Add(call.EndTime);
                }

                // Timeline: the thread's branch holds the top level calls, and each deeper tree
                // level the first sub-branch of the level above, as TraceView expects.
                var threadBranch = new TimelineBranch(traceView.Timeline);
                threadBranch.Text = tabText;
                var levelBranches = new List<TimelineBranch>() { threadBranch };
                // Second pass: a marker's end time is known only after its End call, so timeline
                // items are built once all rows exist.
                for (int i = 0; i < infos.Count; i++)
                {
                    var info = (APITraceItemInfo)infos[i];
                    var call = rowCalls[i];
                    int level = info.Tree.Level;
                    // Sub-branches are made on demand, each under the deepest one so far, and are
                    // reused for the rest of the thread. A first row at level 2 creates levels 1
                    // and 2 at once.
                    while (levelBranches.Count <= level)
                    {
                        var subBranch = new TimelineBranch(levelBranches[levelBranches.Count - 1]);
                        subBranch.HasCorrespondingTab = false;
                        levelBranches[levelBranches.Count - 1].AddSubBranch(subBranch);
                        levelBranches.Add(subBranch);
                    }

                    // An end earlier than the start is raised to the start, so the duration is
                    // never negative.
                    long endTime = Math.Max(rowEndTimes[i], call.StartTime);
                    // The time difference is divided by 1,000,000 and printed to six places, so
                    // 2,500,000 becomes "2.500000".
                    info.Duration = ((endTime - call.StartTime) / 1000000.0).ToString("F6");

                    // i is the row index, read back as item.APIIndex when another view selects
                    // this call.
                    var item = new APITraceTimelineItem(this, levelBranches[level], i, (ulong)call.StartTime, (ulong)endTime, call.SampleId);
                    // Marker rows show their marker name; all other rows show the call name.
                    item.Text = string.IsNullOrEmpty(info.Tree.Text) ? call.Call : info.Tree.Text;
                    if (apiHighlight != null)
                    {
                        item.BlockColor = apiHighlight.GetColor(GetColorKey(call));
                    }
                    // Links the item to its sample id so GetItemBySampleId can find it for
                    // OnTraceCall_Changed.
                    AddLinkedItem(call.SampleId, item);
                    levelBranches[level].AddTimelineItem(item);
                }

                traceView.Timeline.AddBranch(threadBranch);
                // The tab name must equal threadBranch.Text, because OnTraceCall_Changed picks the
                // tab by that text.
                traceView.AddAPITraceView(tabText, infos);
            }

            return true;
        }

        /// <summary>
        /// The highlighter key of a call, as TraceView_GetAPIColor builds it.
        /// </summary>
        private string GetColorKey(TraceDataBase.TraceCallEntry inCall)
        {
            string traceAPI = GetTraceDataAPI();
            // Mantle and Vulkan calls, and calls with no interface name, are keyed by the bare
            // call name. All other calls are keyed as Interface_Call, for example
            // ID3D11DeviceContext_Draw.
            if (traceAPI.Equals(APIType.Mantle) || traceAPI.Equals(APIType.Vulkan) || string.IsNullOrEmpty(inCall.InterfaceName))
            {
                return inCall.Call;
            }
            return inCall.InterfaceName + "_" + inCall.Call;
        }

        /// <summary>
        /// The object inspector follows the selected call: it shows the first object of the call
        /// that it knows.
        /// </summary>
        private void TraceView_SelectedAPIChanged(object sender, TraceViewSelectedAPIEventArgs e)
        {
            ObjectInspectorViewer inspector = GetObjectInspector();
            TraceItemInfo info = e.ItemEntry as TraceItemInfo;
            // Does nothing without a live inspector, for data loaded from a file, or when the row
            // has no parameter markup.
            if (inspector == null || inspector.IsDisposed || info == null || DatabaseInstance.DataLoadedFromFile || string.IsNullOrEmpty(info.ParametersWithLinkMarkup))
            {
                return;
            }

            // Handles carry a leading '+' in the markup, and group 1 takes the hex value without
            // it, so "+0x1A2B" yields "0x1A2B".
            foreach (Match handle in Regex.Matches(info.ParametersWithLinkMarkup, @"\+(0x[0-9a-fA-F]+)"))
            {
                // Only the first handle the inspector recognises is selected; later handles in the
                // same call are passed over.
                if (inspector.GetObjectInfoFromHandle(handle.Groups[1].Value) != null)
                {
                    inspector.SetSelectedObjectByHandle(handle.Groups[1].Value);
                    break;
                }
            }
        }

        private void InitializeComponent()
        {
            this.traceView = new LANLETRA.GDTControls.TraceView.TraceView();
            ((System.ComponentModel.ISupportInitialize)(this.traceView)).BeginInit();
            this.traceView.SuspendLayout();
            this.SuspendLayout();
            // 
            // traceView
            // 
            this.traceView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.traceView.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.traceView.Location = new System.Drawing.Point(0, 0);
            this.traceView.Name = "traceView";
            this.traceView.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.traceView.Size = new System.Drawing.Size(536, 262);
            this.traceView.TabIndex = 0;
            this.traceView.GetAPIColor += new LANLETRA.GDTControls.TraceView.TraceView.OnGetAPIColor(this.TraceView_GetAPIColor);
            // 
            // APITraceTimelineView
            // 
            this.ClientSize = new System.Drawing.Size(536, 262);
            this.Controls.Add(this.traceView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "APITrace";
            this.TabText = "API: Call Trace";
            this.Text = "API: Call Trace";
            ((System.ComponentModel.ISupportInitialize)(this.traceView)).EndInit();
            this.traceView.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
