/*
 * Delegate signatures for timeline events: clicks on a branch or an item, a branch's new start and
 * end, and an added sub-branch or item.
 */
namespace LANLETRA.GDTControls.Timeline
{
    public delegate void OnTimelineBranchClicked(object sender, TimelineBranch branch);
    public delegate void OnTimelineBranchRangeChanged(ulong newStart, ulong newEnd);
    public delegate void OnSubBranchAdded(TimelineBranch branch);
    public delegate void OnTimelineItemAdd(TimelineBranch branch, TimelineItem item);
    public delegate void OnTimelineItemClicked(object sender, TimelineItem item);
}
