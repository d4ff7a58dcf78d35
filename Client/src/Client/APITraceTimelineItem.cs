using LANLETRA.GDTControls.Timeline;

namespace Client
{
    /// <summary>
    /// The timeline item of one traced call. It knows its viewer, its row in the viewer's tab and
    /// the sample id that links it to the same call in the other trace of a linked capture.
    /// </summary>
    public class APITraceTimelineItem : TraceTimelineItem
    {
        public APITraceTimelineItem(TraceViewerBase inParentTraceViewer, TimelineBranch inParentBranch, int inApiIndex, ulong inStartTime, ulong inEndTime, ulong? inSampleId = null)
            : base(inParentBranch, inStartTime, inEndTime)
        {
            ParentTraceViewer = inParentTraceViewer;
            APIIndex = inApiIndex;
            SampleId = inSampleId;
        }

        public TraceViewerBase ParentTraceViewer { get; private set; }

        public int APIIndex { get; private set; }

        public ulong? SampleId { get; private set; }

        /// <summary>
        /// Where the linked item of this one runs.
        /// </summary>
        protected virtual string GetLinkedProcessorTypeString()
        {
            return "GPU";
        }

        public override void GetToolTipItems(TimelineItemToolTip tooltip)
        {
            base.GetToolTipItems(tooltip);
            if (SampleId.HasValue && TraceViewManager.Instance != null && TraceViewManager.Instance.IsCurrentDataLinked)
            {
                tooltip.Add(string.Format("Linked {0} item", GetLinkedProcessorTypeString()), SampleId.Value.ToString());
            }
        }
    }
}
