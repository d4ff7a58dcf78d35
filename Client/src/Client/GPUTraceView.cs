/*
 * Defines the grid row type and the timeline item types that draw GPU trace calls, which the
 * designer half of this class builds in PopulateItemsWithStacking and CreateItem. GPUTraceItemInfo
 * carries the grid's duration columns and points back to its drawn item. MultibranchTimelineItem
 * lets one call be split into chunks on several branches, joined as a doubly linked list that
 * shares one outline state, call entry and row info. It also holds static overlap queries over a
 * queue's entries and builds tooltips. Per-API subclasses then pick how a block is drawn: DX12
 * items as one block, Mantle and Vulkan items as a two-tone bar split at MiddleTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using static Client.TraceDataBase;
using Client.Controls;
using Client.API.Mantle;
using Client.API.DX12;
using Client.API.Vulkan;

using LANLETRA.GDTControls.Timeline;
using LANLETRA.GDTControls.TraceView;

namespace Client
{
    public partial class GPUTraceView : TraceViewerBase
    {
        private const int TimeUnitDivisor = 1000000;
        /// <summary>
        /// Assigned in the constructor and handed to traceView.APITraceTab, so the trace view opens
        /// its API call tabs through this object.
        /// </summary>
        APITraceWeifenLuoTabsImpl tabsImpl;

        /// <summary>
        /// Pairs a timeline branch with a signed end time value.
        /// </summary>
        private class TimelineBranchEndInfo
        {
            public TimelineBranch mBranch;
            public long mEndTime;
            public TimelineBranchEndInfo(TimelineBranch inBranch, long inEndTime)
            {
                this.mBranch = inBranch;
                this.mEndTime = inEndTime;
            }
        }

        /// <summary>
        /// One row of the API trace grid; CreateItemInfo fills the call fields, and
        /// PopulateItemsWithStacking later fills the duration strings and TimelineItem.
        /// </summary>
        public class GPUTraceItemInfo : TraceItemInfo
        {
            public GPUTraceItemInfo(int index)
                : base(index)
            {
            }

            /// <summary>
            /// Set only for Vulkan, as (endTime - preBeginTime) / 1,000,000 with six decimals; DX12
            /// and Mantle rows get "N/A".
            /// </summary>
            [TraceViewColumn(ColumnName = "Top-Bottom Duration (ms)", ColumnIndex = 60, ColumnFillWeight = 14 )]
            public string TopBotDuration
            {
                get;
                set;
            }

            /// <summary>
            /// Filled as (end - start) / 1,000,000 with six decimals, e.g. a 2,500,000 span shows
            /// "2.500000".
            /// </summary>
            [TraceViewColumn(ColumnName = "Bottom-Bottom Duration (ms)", ColumnIndex = 61, ColumnFillWeight = 14)]
            public override string Duration
            {
                get;
                set;
            }

            /// <summary>
            /// Back-link from the grid row to the block drawn for it, set after the item is
            /// created.
            /// </summary>
            public MultibranchTimelineItem TimelineItem
            {
                get;
                set;
            }
        }

        /// <summary>
        /// A call drawn as one or more chunks, each a separate item on its own branch. Chunks link
        /// through mPreviousChunk and mNextChunk, and every chunk created by CascadeToLowerBranches
        /// gets the same CallEntry and TraceItemInfo as the one it was split from.
        /// </summary>
        public class MultibranchTimelineItem : APITraceTimelineItem
        {
            /// <summary>
            /// Null on the first chunk; mNextChunk is null on the last.
            /// </summary>
            protected MultibranchTimelineItem mPreviousChunk;
            protected MultibranchTimelineItem mNextChunk;

            public GPUTraceData.GPUCallEntry CallEntry
            {
                get;
                set;
            }

            public GPUTraceItemInfo TraceItemInfo
            {
                get;
                set;
            }

            public MultibranchTimelineItem(TraceViewerBase inParentTraceViewer, TimelineBranch inParentBranch, int inApiIndex, ulong inStartTime, ulong inEndTime, ulong? inSampleId = null)
               : base(inParentTraceViewer, inParentBranch, inApiIndex, inStartTime, inEndTime, inSampleId)
            {
                OutlineColor = System.Drawing.Color.Yellow;
            }

            /// <summary>
            /// Routes outline state through the whole chunk chain, so highlighting any chunk
            /// highlights the full call and reading it reports whether any chunk is outlined.
            /// </summary>
            public override bool DrawOutline
            {
                get
                {
                    return GetDrawOutline();
                }
                set
                {
                    SetDrawOutline(value);
                }
            }

            /// <summary>
            /// Walks back to the first chunk, then forward, so the list is in chain order and
            /// always contains this item.
            /// </summary>
            public List<MultibranchTimelineItem> GetAllItemChunks()
            {
                MultibranchTimelineItem startItem = this;
                while (startItem != null && startItem.mPreviousChunk != null)
                {
                    startItem = startItem.mPreviousChunk;
                }

                List<MultibranchTimelineItem> returnList = new List<MultibranchTimelineItem>();
                while (startItem != null)
                {
                    returnList.Add(startItem);
                    startItem = startItem.mNextChunk;
                }
                return returnList;
            }

            public bool GetDrawOutline()
            {
                // True if at least one chunk in the chain has its own mDrawOutline flag set.
                return GetAllItemChunks().Where(item => item.mDrawOutline).ToList().Count > 0;
            }

            public void SetDrawOutline(bool inbDrawOutline)
            {
                // Writes the same flag into every chunk so the chain never shows a partial
                // highlight.
                GetAllItemChunks().ForEach(item => item.mDrawOutline = inbDrawOutline);
            }


            /// <summary>
            /// Lower list indices are lower branches; index 0 is the bottom row. If the last item
            /// on the branch just below ends before this item, this item is cut to end there and
            /// the rest becomes a new chunk further down. Each branch it looks at must already hold
            /// an item, since Last() throws on an empty sequence. Example: this spans 100..300 on
            /// branch 2 and branch 1 ends at 200, so this becomes 100..200 and a 200..300 chunk is
            /// placed lower, then cascaded again.
            /// </summary>
            public virtual void CascadeToLowerBranches(List<TimelineBranch> inBranches)
            {
                GPUCallEntryMantle entry_mantle = CallEntry as GPUCallEntryMantle;
                GPUCallEntryDX12 entry_dx12 = CallEntry as GPUCallEntryDX12;
                GPUCallEntryVulkan entry_vulkan = CallEntry as GPUCallEntryVulkan;

                var currentIndexInBranches = inBranches.IndexOf(Parent);
                if (currentIndexInBranches > 0)
                {
                    var branchIndex = currentIndexInBranches - 1;
                    var branchBelow = inBranches[branchIndex];
                    var lastItemBelow = branchBelow.TimelineItems.Last();

                    if (lastItemBelow.EndTime < this.EndTime)
                    {
                        var endTime = this.EndTime;
                        // The full end time is kept in endTime so the next chunk can cover the
                        // cut-off part.
                        this.EndTime = lastItemBelow.EndTime;

                        // If the time span of this item is 0, then remove it.
                        if (this.EndTime - this.StartTime == 0)
                        {
                            // A zero-length chunk is taken off its branch but stays linked in the
                            // chain.
                            this.Parent.TimelineItems.Remove(this);
                        }

                        var nextBelowBranch = branchBelow;
                        var i = branchIndex;
                        for (; i > 0; i--)
                        {
                            branchBelow = inBranches[i - 1];
                            lastItemBelow = branchBelow.TimelineItems.Last();

                            // The call's begin time: startTime for DX12, preBeginTime for Mantle
                            // and Vulkan; -1 only if the entry is none of these.
                            var compareVal = -1L;
                            if (entry_dx12 != null) compareVal = entry_dx12.startTime;
                            else if (entry_mantle != null) compareVal = entry_mantle.preBeginTime;
                            else if (entry_vulkan != null) compareVal = entry_vulkan.preBeginTime;

                            // Keeps stepping down while the branch below ends at or before the
                            // call's begin; the chunk lands on inBranches[i], the lowest branch
                            // reached, or index 0.
                            if ((long)(lastItemBelow.EndTime) > compareVal)
                            {
                                break;
                            }
                        }

                        nextBelowBranch = inBranches[i];

                        // Create chunk on next branch
                        MultibranchTimelineItem nextItem = null;
                        // For Mantle and Vulkan the middle time equals the start, so the new chunk
                        // has no top part and is drawn as the bottom segment only.
                        if (entry_mantle != null) nextItem = new MantleGPUTraceTimelineItem(ParentTraceViewer, nextBelowBranch, APIIndex, this.EndTime, this.EndTime, endTime, CallEntry.SampleId);
                        else if (entry_dx12 != null) nextItem = new DX12GPUTraceTimelineItem(ParentTraceViewer, nextBelowBranch, APIIndex, this.EndTime, endTime, CallEntry.SampleId);
                        else if (entry_vulkan != null) nextItem = new VulkanGPUTraceTimelineItem(ParentTraceViewer, nextBelowBranch, APIIndex, this.EndTime, this.EndTime, endTime, CallEntry.SampleId);

                        // Connect the linked list
                        nextItem.mPreviousChunk = this;
                        // Linking here makes GetAllItemChunks, the outline sync and
                        // GetFinalEndTime see the new chunk.
                        this.mNextChunk = nextItem;

                        // Copy properties
                        nextItem.BlockColor = this.BlockColor;
                        nextItem.Text = this.Text;
                        nextItem.TraceItemInfo = this.TraceItemInfo;
                        nextItem.CallEntry = CallEntry;

                        // Add to next branch (this is necessary in order to calculate other items properly, so it should be before CascadeToLowerBranches)
                        nextBelowBranch.TimelineItems.Add(nextItem);

                        // Cascade new item
                        nextItem.CascadeToLowerBranches(inBranches);
                    }
                    else
                    {
                        //Don't split this chunk up. There isn't enough space for a new chunk in the lower branch.
                        System.Console.WriteLine( "Don't split this chunk up. There isn't enough space for a new chunk in the lower branch." );
                    }
                }
                else
                {
                    System.Console.WriteLine("Not going to split this item. It's already on the bottom-most row.");
                }
            }

            /// <summary>
            /// Largest overlap count over all entries in the queue; 0 for an empty list.
            /// </summary>
            public static int GetMaxBranchesForQueue(IList<TraceDataBase.TraceCallEntry> inEntries)
            {
                int toReturn = 0;
                for (int i = 0; i < inEntries.Count; i++)
                {
                    int branchResult = GetBranchHeightIndex(inEntries[i] as GPUTraceData.GPUCallEntry, inEntries);
                    if (branchResult > toReturn)
                    {
                        toReturn = branchResult;
                    }
                }
                return toReturn;
            }

            /// <summary>
            /// Counts the entries whose span contains this entry's begin time, so an entry whose
            /// end is not before its begin counts itself.
            /// </summary>
            public static int GetBranchHeightIndex(GPUTraceData.GPUCallEntry inTargetEntry, IList<TraceDataBase.TraceCallEntry> inEntries)
            {
                return GetItemsUnderneathInputItem(inTargetEntry, inEntries).Count;
            }

            /// <summary>
            /// Returns entries among the first inStopIndex whose begin is at or before the target's
            /// begin and whose end is at or after it. Both bounds are inclusive: for a target
            /// beginning at 150, spans 100..200 and 50..150 match but 160..300 does not. Every
            /// scanned entry must be of the target's API type, since the cast result is
            /// dereferenced directly; a target of none of the three types returns null.
            /// </summary>
            public static IList<TraceDataBase.TraceCallEntry> GetItemsUnderneathInputItem(GPUTraceData.GPUCallEntry inTargetEntry, IList<TraceDataBase.TraceCallEntry> inEntries, int inStopIndex = -1)
            {
                GPUCallEntryMantle entry_mantle = inTargetEntry as GPUCallEntryMantle;
                GPUCallEntryDX12 entry_dx12 = inTargetEntry as GPUCallEntryDX12;
                GPUCallEntryVulkan entry_vulkan = inTargetEntry as GPUCallEntryVulkan;

                // -1 means scan the whole list.
                if (inStopIndex == -1)
                {
                    inStopIndex = inEntries.Count;
                }
                IList<TraceDataBase.TraceCallEntry> arrayOfEntriesFound = null;

                if (entry_mantle != null)
                {
                    GPUCallEntryMantle compareEntry = null;
                    arrayOfEntriesFound = new List<TraceDataBase.TraceCallEntry>();
                    for (var i = 0; i < inStopIndex; i++)
                    {
                        compareEntry = inEntries[i] as GPUCallEntryMantle;

                        // If it's a candidate, then add it to the list to return.
                        if (compareEntry.preBeginTime <= entry_mantle.preBeginTime && compareEntry.endTime >= entry_mantle.preBeginTime)
                            arrayOfEntriesFound.Add(compareEntry);
                    }
                }
                else if (entry_vulkan != null)
                {
                    GPUCallEntryVulkan compareEntry = null;
                    arrayOfEntriesFound = new List<TraceDataBase.TraceCallEntry>();
                    for (int i = 0; i < inStopIndex; i++)
                    {
                        compareEntry = inEntries[i] as GPUCallEntryVulkan;

                        // If it's a candidate, then add it to the list to return.
                        if (compareEntry.preBeginTime <= entry_vulkan.preBeginTime && compareEntry.endTime >= entry_vulkan.preBeginTime)
                            arrayOfEntriesFound.Add(compareEntry);
                    }
                }
                else if (entry_dx12 != null)
                {
                    GPUCallEntryDX12 compareEntry = null;
                    arrayOfEntriesFound = new List<TraceDataBase.TraceCallEntry>();
                    for (int i = 0; i < inStopIndex; i++)
                    {
                        compareEntry = inEntries[i] as GPUCallEntryDX12;

                        // If it's a candidate, then add it to the list to return.
                        if (compareEntry.startTime <= entry_dx12.startTime && compareEntry.endTime >= entry_dx12.startTime)
                            arrayOfEntriesFound.Add(compareEntry);
                    }
                }
                return arrayOfEntriesFound;
            }

            /// <summary>
            /// Start of the first chunk, which is the start of the whole call before any split.
            /// </summary>
            private ulong GetBeginStartTime()
            {
                var startItem = this;
                while (startItem != null && startItem.mPreviousChunk != null)
                {
                    startItem = startItem.mPreviousChunk;
                }
                return startItem.StartTime;
            }

            /// <summary>
            /// End of the last chunk, which is the whole call's end even after this chunk was cut
            /// short.
            /// </summary>
            private ulong GetFinalEndTime()
            {
                var endItem = this;
                while (endItem != null && endItem.mNextChunk != null)
                {
                    endItem = endItem.mNextChunk;
                }
                return endItem.EndTime;
            }

            /// <summary>
            /// Times are shown relative to ParentControl.StartTime and divided by 1,000,000 with
            /// six decimals; e.g. preBeginTime 5,000,000 with control start 2,000,000 shows
            /// "3.000000 ms". Only Vulkan and DX12 entries add rows, so a Mantle item gets none
            /// from this override.
            /// </summary>
            public override void GetToolTipItems(TimelineItemToolTip tooltip)
            {
                GPUCallEntryVulkan vulkanCallEntry = CallEntry as GPUCallEntryVulkan;
                if (vulkanCallEntry != null)
                {
                    tooltip.Add("Name", this.Text);
                    tooltip.Add("CmdBuf", "0x" + vulkanCallEntry.CommandBufferHandle.ToString("X4"));

                    // Whole-command-buffer items are shown with index 0 in place of their
                    // APIIndex.
                    if (this.Text.Contains("WholeCmdBuf"))
                        tooltip.Add("Index", "0");
                    else
                        tooltip.Add("Index", APIIndex.ToString());

                    ulong tempPreBeginTime = (ulong)vulkanCallEntry.preBeginTime;
                    ulong startBottomClkTime = tempPreBeginTime - ParentControl.StartTime;
                    double microsecondsTemp = startBottomClkTime / 1000000.0;
                    tooltip.Add("PreCall Time (Top)", string.Format("{0} ms", microsecondsTemp.ToString("F6")));

                    ulong tempStartTime = (ulong)vulkanCallEntry.startTime;
                    ulong startClkTime = tempStartTime - ParentControl.StartTime;
                    microsecondsTemp = startClkTime / 1000000.0;
                    tooltip.Add("PreCall Time (Bottom)", string.Format("{0} ms", microsecondsTemp.ToString("F6")));

                    long tempEndTime = vulkanCallEntry.endTime;
                    // endTime is a long, so the subtraction is done signed and then cast to ulong.
                    ulong endTimeFromStart = (ulong)(tempEndTime - (long)ParentControl.StartTime);
                    microsecondsTemp = endTimeFromStart / 1000000.0;
                    tooltip.Add("PostCall Time (Bottom)", string.Format("{0} ms", microsecondsTemp.ToString("F6")));

                    // Item bot bot duration.
                    ulong BotTime = (ulong)(tempEndTime - (long)tempStartTime);
                    microsecondsTemp = BotTime / 1000000.0;
                    tooltip.Add("Bottom-Bottom Duration", string.Format("{0} ms", microsecondsTemp.ToString("F6")));

                    // Item top - bottom time.
                    ulong TopTime = (ulong)(tempEndTime - (long)tempPreBeginTime);
                    microsecondsTemp = TopTime / 1000000.0;
                    tooltip.Add("Top-Bottom Duration", string.Format("{0} ms", microsecondsTemp.ToString("F6")));
                }

                GPUCallEntryDX12 dx12CallEntry = CallEntry as GPUCallEntryDX12;
                if (dx12CallEntry != null)
                {
                    tooltip.Add("Name", this.Text);
                    tooltip.Add("CmdList", "0x" + dx12CallEntry.CommandListHandle.ToString("X4"));
                    tooltip.Add("Index", APIIndex.ToString());

                    ulong tempStartTime = (ulong)dx12CallEntry.startTime;
                    ulong startClkTime = tempStartTime - ParentControl.StartTime;
                    double microsecondsTemp = startClkTime / 1000000.0;
                    tooltip.Add("PreCall Time (Bottom)", string.Format("{0} ms", microsecondsTemp.ToString("F6")));

                    long tempEndTime = dx12CallEntry.endTime;
                    ulong endTimeFromStart = (ulong)(tempEndTime - (long)ParentControl.StartTime);
                    microsecondsTemp = endTimeFromStart / 1000000.0;
                    tooltip.Add("PostCall Time (Bottom)", string.Format("{0} ms", microsecondsTemp.ToString("F6")));

                    ulong BotTime = (ulong)(tempEndTime - (long)tempStartTime);
                    microsecondsTemp = BotTime / 1000000.0;
                    tooltip.Add("Bottom-Bottom Duration", string.Format("{0} ms", microsecondsTemp.ToString("F6")));
                }
            }
        }
            #region GPUTraceTimelineItem

        /// <summary>
        /// Shared base of the per-API items; its row index comes from TraceItemInfo, so that must
        /// be set before ComputeTraceViewItemIndex is called, as PopulateItemsWithStacking does
        /// right after creating each item.
        /// </summary>
        public class GPUTraceTimelineItem : MultibranchTimelineItem
        {
            public GPUTraceTimelineItem(TraceViewerBase inParentTraceViewer, TimelineBranch inParentBranch, int inApiIndex, ulong inStartTime, ulong inEndTime, ulong? inSampleId = null)
                : base(inParentTraceViewer, inParentBranch, inApiIndex, inStartTime, inEndTime, inSampleId)
            {
            }

            protected override string GetLinkedProcessorTypeString()
            {
                // Names the processor type this item's samples link to.
                return "CPU";
            }

            public override int ComputeTraceViewItemIndex()
            {
                var apiType = GPUTraceData.Instance.GetDataAPI();
                return TraceItemInfo.Index.Index;
            }
        }
        #endregion GPUTraceTimelineItem

        #region DX12GPUTraceTimelineItem

        /// <summary>
        /// Has only start and end times and adds no drawing of its own.
        /// </summary>
        public class DX12GPUTraceTimelineItem : GPUTraceTimelineItem
        {
            public DX12GPUTraceTimelineItem(TraceViewerBase inParentTraceViewer, TimelineBranch inParentBranch, int inApiIndex, ulong inStartTime, ulong inEndTime, ulong inSampleId)
               : base(inParentTraceViewer, inParentBranch, inApiIndex, inStartTime, inEndTime, inSampleId)
            {
            }
        }

        #endregion DX12GPUTraceTimelineItem

        #region MantleGPUTraceTimelineItem

        /// <summary>
        /// CreateItem passes preBeginTime as start, startTime as MiddleTime and endTime as end, so
        /// start to middle is the top part and middle to end the bottom part.
        /// </summary>
        public class MantleGPUTraceTimelineItem : GPUTraceTimelineItem
        {
            public ulong MiddleTime { get; private set; }

            public MantleGPUTraceTimelineItem(TraceViewerBase inParentTraceViewer, TimelineBranch inParentBranch, int inApiIndex, ulong inStartTime, ulong inMiddleTime, ulong inEndTime, ulong inSampleId)
               : base(inParentTraceViewer, inParentBranch, inApiIndex, inStartTime, inEndTime, inSampleId)
            {
                MiddleTime = inMiddleTime;
            }

            /// <summary>
            /// Subtracts 255 × inAmount from each colour channel, clamped at 0, keeping alpha; with
            /// 0.35 a red of 200 becomes (int)110.75 = 110.
            /// </summary>
            private Color Darken(Color inColor, double inAmount)
            {
                return Color.FromArgb(inColor.A, (int)Math.Max(0, inColor.R - (255 * inAmount)),
                        (int)Math.Max(0, inColor.G - (255 * inAmount)),
                        (int)Math.Max(0, inColor.B - (255 * inAmount)));
            }

            /// <summary>
            /// Top part in BlockColor, bottom part darkened. If either part would be under 4 pixels
            /// wide the item is one full-width piece, darkened when the top is thin. Example: start
            /// 0, middle 30, end 100, 100 px wide gives pieces 0.3 and 0.7.
            /// </summary>
            protected override int GetSubChunksInfo(out Color[] outChunkColors, out float[] outPercentages)
            {
                outChunkColors = null;

                // Clamped because CascadeToLowerBranches can cut EndTime below MiddleTime, and the
                // unsigned subtraction for botBarWidth would otherwise wrap.
                var middleTime = Math.Min(MiddleTime, EndTime);
                var totalWidth = EndTime - StartTime;
                var topBarWidth = middleTime - StartTime;
                var botBarWidth = EndTime - middleTime;
                var topBarPercentage = (float)topBarWidth / (float)totalWidth;
                var botBarPercentage = (float)botBarWidth / (float)totalWidth;

                var length = GetDrawRectangle().Width;

                var topIsThin = length * topBarPercentage < 4;
                var botIsThin = length * botBarPercentage < 4;

                int pieces = topIsThin || botIsThin ? 1 : 2;

                outPercentages = new float[pieces];
                outChunkColors = new Color[pieces];

                if (pieces == 1)
                {
                    outPercentages[0] = 1;
                    if (topIsThin)
                    {
                        outChunkColors[0] = Darken(BlockColor, .35);
                    }
                    else
                    {
                        outChunkColors[0] = BlockColor;
                    }
                }
                else
                {
                    outPercentages[0] = (float)topBarWidth / (float)totalWidth;
                    outChunkColors[0] = BlockColor;
                    outPercentages[1] = 1f - outPercentages[0];
                    outChunkColors[1] = Darken(BlockColor, .35);
                }

                return pieces;
            }
        }

        #endregion MantleGPUTraceTimelineItem

        #region VulkanGPUTraceTimelineItem

        public class VulkanGPUTraceTimelineItem : GPUTraceTimelineItem
        {
            public ulong MiddleTime { get; private set; }

            /// <summary>
            /// Same start, middle and end mapping as the Mantle item, from preBeginTime, startTime
            /// and endTime.
            /// </summary>
            public VulkanGPUTraceTimelineItem(TraceViewerBase inParentTraceViewer, TimelineBranch inParentBranch, int inApiIndex, ulong inStartTime, ulong inMiddleTime, ulong inEndTime, ulong inSampleId)
               : base(inParentTraceViewer, inParentBranch, inApiIndex, inStartTime, inEndTime, inSampleId)
            {
                MiddleTime = inMiddleTime;
            }

            private Color Darken(Color inColor, double inAmount)
            {
                return Color.FromArgb(inColor.A, (int)Math.Max(0, inColor.R - (255 * inAmount)),
                        (int)Math.Max(0, inColor.G - (255 * inAmount)),
                        (int)Math.Max(0, inColor.B - (255 * inAmount)));
            }

            /// <summary>
            /// Same split and 4-pixel rule as the Mantle item but with the colours reversed: the
            /// top part is darkened and the bottom is BlockColor, and a single piece stays
            /// BlockColor when the top is thin.
            /// </summary>
            protected override int GetSubChunksInfo(out Color[] outChunkColors, out float[] outPercentages)
            {
                outChunkColors = null;

                var middleTime = Math.Min(MiddleTime, EndTime);
                var totalWidth = EndTime - StartTime;
                var topBarWidth = middleTime - StartTime;
                var botBarWidth = EndTime - middleTime;
                var topBarPercentage = (float)topBarWidth / (float)totalWidth;
                var botBarPercentage = (float)botBarWidth / (float)totalWidth;

                var length = GetDrawRectangle().Width;

                var topIsThin = length * topBarPercentage < 4;
                var botIsThin = length * botBarPercentage < 4;

                int pieces = topIsThin || botIsThin ? 1 : 2;

                outPercentages = new float[pieces];
                outChunkColors = new Color[pieces];

                if (pieces == 1)
                {
                    outPercentages[0] = 1;
                    if (topIsThin)
                    {
                        outChunkColors[0] = BlockColor;
                    }
                    else
                    {
                        outChunkColors[0] = Darken(BlockColor, .35);
                    }
                }
                else
                {
                    outPercentages[0] = (float)topBarWidth / (float)totalWidth;
                    outChunkColors[0] = Darken(BlockColor, .35);
                    outPercentages[1] = 1f - outPercentages[0];
                    outChunkColors[1] = BlockColor;
                }

                return pieces;
            }
        }

        #endregion VulkanGPUTraceTimelineItem
        /// <summary>
        /// Exposes the designer-created control so shared viewer code can reach the timeline and
        /// grid.
        /// </summary>
        public override LANLETRA.GDTControls.TraceView.TraceView GetTraceView()
        {
            return traceView;
        }
    }
}
