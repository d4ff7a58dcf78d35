using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Client.Controls;
using Client.API.Mantle;
using Client.API.DX12;
using Client.API.Vulkan;
using LANLETRA.GDTControls.Timeline;
using LANLETRA.GDTControls.TraceView;
namespace Client
{
    partial class GPUTraceView
    {
        LANLETRA.GDTControls.TraceView.TraceView traceView;
        private System.ComponentModel.IContainer components = null;

        public GPUTraceView()
            : base(GPUTraceData.Instance)
        {
                InitializeComponent();

                  tabsImpl = new APITraceWeifenLuoTabsImpl();

                 traceView.APITraceTab = tabsImpl;

            // Sync the timelines by default
            traceView.AutoSyncTimeline = TimelineAutoSyncMode.SyncOne;

            //*** GRID

            // Set the grid units
            traceView.Timeline.TimeGrid.Text = "Milliseconds (GPU Time)";

            // Set the grid hint label format
            traceView.Timeline.TimeGrid.DurationHintLabel = "{0} ms";

            // Format the timeline markers
            traceView.Timeline.TimeGrid.TimelineNumberMarkerFormatString = "F6";

            //*** END GRID

            // Large the highlight outline
            var tl = traceView.Timeline;
            tl.ItemOutlinePen = new Pen(tl.ItemOutlinePen.Color, 3);

            // We don't want to allow nested sub-branch items
            traceView.Timeline.HasNestedSubbranchItems = false;

            traceView.Timeline.TimelineItemDoubleClickedEvent +=
                    new OnTimelineItemClicked(OnGPUTimelineItem_DoubleClicked);

            traceView.RowDoubleClicked += new TraceView.OnDataRowDoubleClicked(TraceViewDataGridView_RowDoubleClicked);

            // set up trace view context menus
            traceView.ApiTraceItemContextMenu = base.TraceViewContextMenu;

	        // Add support for exporting and saving files
	        SupportedSaveFileFormats.Add("gtr");
	        SupportedExportFileFormats.Add("csv");
	        SupportedExportFileFormats.Add("txt");

            m_clientWindowHelp = new CHMHelp(this, "GPUTraceRoot.html");

            MainForm.Instance.SetFocus(this);
        }

        private void TraceViewDataGridView_RowDoubleClicked(object sender, TimelineItem e)
        {
            var item = e as GPUTraceTimelineItem;
            OnGPUTimelineItem_DoubleClicked(null, item);
        }

        public override eTraceType GetTraceType()
        {
            return eTraceType.GPU;
        }

        protected override void OnTraceCall_Changed(ulong inSampleId)
        {
            var item = GetItemBySampleId(inSampleId) as GPUTraceTimelineItem;
            if (item != null)
            {
                var multibranchItem = item as MultibranchTimelineItem;
                if (multibranchItem != null)
                {
                    string elementString = multibranchItem.CallEntry.GenerateTabTextString();
                    traceView.SelectApiTraceCall(elementString, item.APIIndex);
                }
            }
        }


        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        public override bool UpdateUIFromServer(out string errorMessage)
        {
            Dictionary< long, IList<TraceDataBase.TraceCallEntry> > calls;

            if (GPUTraceData.Instance.GetCalls(out calls, out errorMessage))
            {
                // Clear all exisiting trace data
                traceView.Clear();

                ResetSampleIdLinks();

                PopulateItemsWithStacking( calls );

                errorMessage = string.Empty;

                return true;
            }
                    

            return false;
        }

        public static GPUTraceItemInfo CreateItemInfo(int inIndex, GPUTraceData.GPUCallEntry inCallEntry)
        {
            var infoObject = new GPUTraceItemInfo(inIndex)
            {
                Interface = inCallEntry.InterfaceName,
                InterfaceName = inCallEntry.InterfaceName,
                Call = inCallEntry.Call,
                Parameters = inCallEntry.Parameters.Replace("+",string.Empty),
                ParametersWithLinkMarkup = inCallEntry.Parameters,
                Result = inCallEntry.Result,
                InfoType = APIInfoType.APIEntry,
            };
            return infoObject;
        }

        public static MultibranchTimelineItem CreateItem(TraceViewerBase inTraceViewer, TimelineBranch inBranchToInsertInto, int inAPIIndex, 
                                        GPUTraceData.GPUCallEntry inEntry)
        {
            MultibranchTimelineItem item = null;
            GPUCallEntryMantle gpuEntry_mantle = inEntry as GPUCallEntryMantle;
            GPUCallEntryDX12 gpuEntry_dx12 = inEntry as GPUCallEntryDX12;
            GPUCallEntryVulkan gpuEntry_vulkan = inEntry as GPUCallEntryVulkan;
            if (gpuEntry_mantle != null)
            {
                item  = new MantleGPUTraceTimelineItem(inTraceViewer, inBranchToInsertInto, inAPIIndex, (ulong)gpuEntry_mantle.preBeginTime, (ulong)gpuEntry_mantle.startTime, (ulong)gpuEntry_mantle.endTime, gpuEntry_mantle.SampleId);
            }
            else if (gpuEntry_dx12 != null)
            {
                item  = new DX12GPUTraceTimelineItem(inTraceViewer, inBranchToInsertInto, inAPIIndex, (ulong)gpuEntry_dx12.startTime, (ulong)gpuEntry_dx12.endTime, gpuEntry_dx12.SampleId);
            }
            else if (gpuEntry_vulkan != null)
            {
                item  = new VulkanGPUTraceTimelineItem(inTraceViewer, inBranchToInsertInto, inAPIIndex, (ulong)gpuEntry_vulkan.preBeginTime, (ulong)gpuEntry_vulkan.startTime, (ulong)gpuEntry_vulkan.endTime, gpuEntry_vulkan.SampleId);
            }

            return item;
        }

        private void PopulateItemsWithStacking(Dictionary<long, IList<TraceDataBase.TraceCallEntry>> inProfilerResults)
        {
            var timeline = traceView.Timeline;
            string api = GPUTraceData.Instance.GetDataAPI();
            bool isDX12 = api.Equals("DX12");
            bool isVulkan = api.Equals("Vulkan");

            foreach (var hQueue in inProfilerResults.Keys)
            {
                var mainSubmissionBranch = new TimelineBranch(timeline);
                mainSubmissionBranch.Text = string.Empty;
                
                var queueBranch = new TimelineBranch(timeline);
                queueBranch.HasCorrespondingTab = false;

                string queueTypeText = null;
                var entryList = SortQueueEntriesByStartTime(inProfilerResults[hQueue]);
                List<TimelineBranch> branchList = new List<TimelineBranch>();
                var traceViewInfoList = new Dictionary<string, List<object>>();
                var currentCmdBufIndex = new Dictionary<long, int>();

                //Each branch tracks the endTime of the latest item added to it, formatted as:( branch , endTime >
                var ItemsEndTime = new Dictionary<TimelineBranch, ulong>();

                var subBranchIndicatorStarted = false;

                for (int i = 0; i < entryList.Count; i++)
                {
                    var call = entryList[i] as GPUTraceData.GPUCallEntry;
                    var callText = call.Call;
                    ulong compareVal = 0;

                    int branchIndicator = 0;

                    if (isDX12)
                    {
                        var dx12Call = call as GPUCallEntryDX12;

                        if (string.IsNullOrEmpty(queueTypeText))
                        {
                            queueTypeText = dx12Call.CommandListType.ToString();
                        }

                        if (!currentCmdBufIndex.ContainsKey(dx12Call.CommandListHandle))
                        {
                            currentCmdBufIndex.Add(dx12Call.CommandListHandle, 0);
                            branchIndicator = currentCmdBufIndex[dx12Call.CommandListHandle];
                        }
                        else
                        {
                            branchIndicator = currentCmdBufIndex[dx12Call.CommandListHandle] + 1;
                            currentCmdBufIndex[dx12Call.CommandListHandle] = branchIndicator;
                        }

                        callText = string.Format("{0}_{1}", call.InterfaceName, call.Call);
                    }
                    else if (isVulkan)
                    {
                        var vulkanCall = call as GPUCallEntryVulkan;
                        compareVal = (ulong)vulkanCall.preBeginTime;

                        if (string.IsNullOrEmpty(queueTypeText))
                        {
                            queueTypeText = vulkanCall.QueueType.ToString();
                        }

                        if (!currentCmdBufIndex.ContainsKey(vulkanCall.CommandBufferHandle))
                        {
                            currentCmdBufIndex.Add(vulkanCall.CommandBufferHandle, 0);
                            branchIndicator = currentCmdBufIndex[vulkanCall.CommandBufferHandle];
                        }
                        else
                        {
                            branchIndicator = currentCmdBufIndex[vulkanCall.CommandBufferHandle] + 1;
                            currentCmdBufIndex[vulkanCall.CommandBufferHandle] = branchIndicator;
                        }
                    }
                    else
                    {
                        var mantleCall = call as GPUCallEntryMantle;
                        compareVal = (ulong)mantleCall.preBeginTime;
                        queueTypeText = queueTypeText ?? mantleCall.QueueType.ToString();
                        branchIndicator = currentCmdBufIndex.ContainsKey(mantleCall.CommandBufferHandle) ? currentCmdBufIndex[mantleCall.CommandBufferHandle] + 1 : 0;
                        currentCmdBufIndex[mantleCall.CommandBufferHandle] = branchIndicator;
                    }


                    if (compareVal == 0)
                        compareVal = (ulong)call.StartTime;

                    var traceViewObj = CreateItemInfo(branchIndicator, call);

                    // Check if tab exists AFTER the properties are assigned to the object.
                    var tabExistsTextString = call.GenerateTabTextString();
                    List<object> existingTraceViewInfoList = null;
                    if (traceViewInfoList.ContainsKey(tabExistsTextString))
                    {
                        existingTraceViewInfoList = traceViewInfoList[tabExistsTextString];
                    }
                    else
                    {
                        existingTraceViewInfoList = new List<object>();
                        traceViewInfoList.Add(tabExistsTextString, existingTraceViewInfoList);
                    }

                    existingTraceViewInfoList.Add(traceViewObj);

                    // Create new branch or get existing branch for the item to be added onto.
                    TimelineBranch bottomLevelBranchToAdd = null;
                    if (call.Call.StartsWith("WholeCmdBuf"))
                    {
                        bottomLevelBranchToAdd = mainSubmissionBranch;

                        // Properly set any potential end times
                        foreach (var branch in ItemsEndTime.Keys.ToList())
                            ItemsEndTime[branch] = compareVal;
                    }
                    else
                    {
                        if(branchList.Count == 0)
                        {
                            var tempBranch = new TimelineBranch(queueBranch);
                            tempBranch.HasCorrespondingTab = false;
                            tempBranch.Text = string.Empty;
                            bottomLevelBranchToAdd = tempBranch;
                            branchList.Add(tempBranch);
                            
                          // Make a new branch and add it to the list of branches for this queue.  
                        }
                        // We're not the first item added to the queue, search for an existing branch to add onto
                        else
                        {
                            TimelineBranch item = null;
                            var candidateBranchesList = new List<TimelineBranch>();
                            foreach (var keyItem in ItemsEndTime.Keys)
                            {
                                if(ItemsEndTime[keyItem] < compareVal)
                                {
                                    candidateBranchesList.Add(keyItem);
                                }
                            }

                            if(candidateBranchesList.Count > 0)
                            {
                            if(candidateBranchesList.Count == 1)
                            {
                                item = candidateBranchesList[0];
                            }
                            else
                            {
                                item = candidateBranchesList[0];
                            }
                         
                                if (item != null)
                                {
                                    bottomLevelBranchToAdd = item;
                                }
                            }

                            // No suitable item was found, create a new branch for this new long item.
                            if (bottomLevelBranchToAdd == null)
                            {
                                var tempBranch = new TimelineBranch(queueBranch);
                                tempBranch.HasCorrespondingTab = false;
                                tempBranch.Text = string.Empty;
                                bottomLevelBranchToAdd = tempBranch;
                                branchList.Add(tempBranch);
                            }
                        }
                        subBranchIndicatorStarted = true;
                    }

                    MultibranchTimelineItem item2 = CreateItem(this, bottomLevelBranchToAdd, branchIndicator, call);
                    
                    if (subBranchIndicatorStarted)
                    {
                        ItemsEndTime[bottomLevelBranchToAdd] = item2.EndTime;
                    }

                    AddLinkedItem(call.SampleId, item2);

                    if (isDX12)
                    {
                        double dur = (item2.EndTime - item2.StartTime) / 1000000.0;
                        traceViewObj.Duration = dur.ToString("F6");
                        traceViewObj.TopBotDuration = "N/A";
                    }

                    else if (isVulkan)
                    {
                        var vulcanCall = call as GPUCallEntryVulkan;

                        double botDur = (vulcanCall.endTime - vulcanCall.startTime) / 1000000.0;
                        double topDur = (vulcanCall.endTime - vulcanCall.preBeginTime) / 1000000.0;
                        traceViewObj.Duration = botDur.ToString("F6");
                        traceViewObj.TopBotDuration = topDur.ToString("F6");
                    }

                    else
                    {
                        double dur = (item2.EndTime - item2.StartTime) / 1000000.0;
                        traceViewObj.Duration = dur.ToString("F6");
                        traceViewObj.TopBotDuration = "N/A";
                    }

                    traceViewObj.TimelineItem = item2;

                    // Set up properties
                    item2.BlockColor = apiHighlight.GetColor(callText);
                    item2.Text = call.call;
                    item2.CallEntry = call;
                    item2.TraceItemInfo = traceViewObj;

                    bottomLevelBranchToAdd.AddTimelineItem(item2);
                }

                var tempQueueText = string.Format("{0} Queue {1}", queueTypeText, Util.WritePaddedHexAddress(hQueue));
                if (isVulkan)
                        tempQueueText = string.Format("Queue Family Index: {0}", hQueue);

                queueBranch.Text = tempQueueText;

                for (int i = branchList.Count - 1; i >= 0; i--)
                {
                    queueBranch.AddSubBranch(branchList[i]);
                }

                if(isVulkan)
                {
                    queueBranch.AddSubBranch(mainSubmissionBranch);
                }

                foreach (var tabName in traceViewInfoList.Keys)
                {
                    var traceViewInfos = traceViewInfoList[tabName];
                    traceView.AddAPITraceView(tabName, traceViewInfos);
                }

                timeline.AddBranch(queueBranch);
            }
        }

        private IList<TraceDataBase.TraceCallEntry> SortQueueEntriesByStartTime(IList<TraceDataBase.TraceCallEntry> inEntries)
        {
            if(inEntries.Count > 0)
            {
                if (inEntries[0] is GPUCallEntryDX12)
                {
                    var queryableList = inEntries.AsQueryable();
                    var entryParam = System.Linq.Expressions.Expression.Parameter(typeof(TraceDataBase.TraceCallEntry), "entry");
                    var sortExpression = System.Linq.Expressions.Expression.Lambda<Func<TraceDataBase.TraceCallEntry, long>>(
                                                    System.Linq.Expressions.Expression.Field(
                                                    System.Linq.Expressions.Expression.TypeAs(entryParam, typeof(GPUCallEntryDX12)), typeof(TraceDataBase.TraceCallEntry).GetField("startTime")),
                                                                            entryParam );
                    return queryableList.OrderBy(sortExpression).ToList();
                }
                else if (inEntries[0] is GPUCallEntryMantle)
                {
                    var queryableList = inEntries.AsQueryable();
                    var entryParam = System.Linq.Expressions.Expression.Parameter(typeof(TraceDataBase.TraceCallEntry), "entry");
                    var sortExpression = System.Linq.Expressions.Expression.Lambda<Func<TraceDataBase.TraceCallEntry, long>>(
                                                    System.Linq.Expressions.Expression.Field(
                                                    System.Linq.Expressions.Expression.TypeAs(entryParam, typeof(GPUCallEntryMantle)), typeof(GPUCallEntryMantle).GetField("preBeginTime")), 
                                                                            entryParam );
                    return queryableList.OrderBy(sortExpression).ToList();
                }
                else if (inEntries[0] is GPUCallEntryVulkan)
                {
                    var queryableList = inEntries.AsQueryable();
                    var entryParam = System.Linq.Expressions.Expression.Parameter(typeof(TraceDataBase.TraceCallEntry), "entry");
                    var sortExpression = System.Linq.Expressions.Expression.Lambda<Func<TraceDataBase.TraceCallEntry, long>>(
                                                    System.Linq.Expressions.Expression.Field(
                                                    System.Linq.Expressions.Expression.TypeAs(entryParam, typeof(GPUCallEntryVulkan)), typeof(GPUCallEntryVulkan).GetField("preBeginTime")), 
                                                                            entryParam );
                    return queryableList.OrderBy(sortExpression).ToList();
                }
            }
            return inEntries.ToList();
        }

        private void OnGPUTimelineItem_DoubleClicked(object sender, TimelineItem item)
        {
            if (TraceViewManager.Instance.IsCurrentDataLinked)
            {
                APITraceTimelineItem timelineItem = item as APITraceTimelineItem;
                if (timelineItem != null)
                {
                    ulong? sampleId = timelineItem.SampleId;
                    if (sampleId.HasValue)
                    {
                        var sampleIdVal = (sampleId.Value);
                        TraceViewManager.Instance.OnSelectedTraceCallChanged(sampleIdVal);
                    }
                }
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.traceView = new GPUTraceviewControl();
            ((System.ComponentModel.ISupportInitialize)(this.traceView)).BeginInit();
            this.traceView.SuspendLayout();
            this.SuspendLayout();
            // 
            // traceView
            // 
            this.traceView.ApiTraceItemContextMenu = null;
            this.traceView.AutoSyncTimeline = LANLETRA.GDTControls.TraceView.TimelineAutoSyncMode.NoSync;
            this.traceView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.traceView.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.traceView.Location = new System.Drawing.Point(0, 0);
            this.traceView.Name = "traceView";
            this.traceView.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.traceView.Size = new System.Drawing.Size(536, 262);
            this.traceView.SplitterDistance = 57;
            this.traceView.TabIndex = 0;
            this.traceView.GetAPIColor += new LANLETRA.GDTControls.TraceView.TraceView.OnGetAPIColor(this.TraceView_GetAPIColor);
            // 
            // GPUTraceView
            // 
            this.ClientSize = new System.Drawing.Size(536, 262);
            this.Controls.Add(this.traceView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "GPUSubmission";
            this.TabText = "GPU: Queue Submission";
            this.Text = "GPU: Queue Submission";
            ((System.ComponentModel.ISupportInitialize)(this.traceView)).EndInit();
            this.traceView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

	 
	}
}
