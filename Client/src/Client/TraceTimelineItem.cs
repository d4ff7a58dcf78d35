using LANLETRA.GDTControls.Timeline;

namespace Client
{
    /// <summary>
    /// A timeline item of a trace viewer, the kind a viewer links to its sample id.
    /// </summary>
    public class TraceTimelineItem : TimelineItem
    {
        public TraceTimelineItem(TimelineBranch inParentBranch, ulong inStartTime, ulong inEndTime)
            : base(inParentBranch, inStartTime, inEndTime)
        {
        }
    }
}
