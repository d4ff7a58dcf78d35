using System.Windows.Forms;

namespace LANLETRA.GDTControls.TraceView
{
    /// <summary>
    /// This abstracts a tabbed container for trace views so callers can add, find and select tabs
    /// by text or index without depending on the concrete tab control.
    /// </summary>
    public interface IAPITraceTabInterface
    {
        Control Control { get; }

        void Clear();

        Control SelectTab(string tabText);

        void Add(string tabText, Control tabContents);

        Control GetTabControl(int tabIndex);

        string GetTabText(int tabIndex);

        int Count { get; }

        int IndexOf(Control control);

        int SelectedTab { get; set; }
    }

    /// <summary>
    /// This sets how the timeline follows a selection: not at all, by bringing the item into view,
    /// or by zooming to it. NoAutoSync and NoSync are other names for None, and SyncOne (follow
    /// the one selected item) for ShowTimelineItem.
    /// </summary>
    public enum TimelineAutoSyncMode
    {
        None = 0,
        ShowTimelineItem = 1,
        ZoomTimelineItem = 2,
        NoAutoSync = None,
        NoSync = None,
        SyncOne = ShowTimelineItem,
    };
}
