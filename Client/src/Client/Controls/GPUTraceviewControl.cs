namespace Client.Controls
{
    /// <summary>
    /// Trace view control that displays GPU trace items
    /// </summary>
    public class GPUTraceviewControl : LANLETRA.GDTControls.TraceView.TraceView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GPUTraceviewControl"/> class.
        /// </summary>
        public GPUTraceviewControl()
        {
        }

        /// <summary>
        /// Gets the timeline item that matches the selected row of the given grid
        /// </summary>
        /// <param name="dgv">Grid holding the selection</param>
        /// <returns>The selected timeline item, or null</returns>
        protected override LANLETRA.GDTControls.Timeline.TimelineItem GetSelectedTimelineItemFromDataGridViewSelection(LANLETRA.GDTControls.TraceView.TraceViewDataGridView dgv)
        {
            LANLETRA.GDTControls.Timeline.TimelineItem selectedItem = null;
            // The selection is empty while the grid clears it.
            if (dgv.SelectedRows.Count == 0)
            {
                return null;
            }
            int rowIndex = dgv.SelectedRows[0].Index;
            int tabIndex = tabImpl.IndexOf(dgv);

            // A grid not held in tabImpl gives -1 here, and the method then returns null.
            if (tabIndex >= 0 && tabIndex < tabImpl.Count)
            {
                int gridIndex = dataGridViewList.IndexOf(dgv);
                // The row index is translated to an infoMap position rather than used directly.
                int infoIndex = MapRowIndexToInfoIndex(gridIndex, rowIndex);
                // Entries in infoMap for this grid are expected to be GPUTraceItemInfo; any other
                // type makes the cast null.
                selectedItem = (infoMap[gridIndex][infoIndex] as GPUTraceView.GPUTraceItemInfo).TimelineItem;
            }

            return selectedItem;
        }

        /// <summary>
        /// Gets the trace index of the given timeline item
        /// </summary>
        /// <param name="inTimelineItem">The timeline item</param>
        /// <returns>The trace index, or -1 if the item is not a trace item</returns>
        public override int GetTraceIndexFromTimelineItem(LANLETRA.GDTControls.Timeline.TimelineItem inTimelineItem)
        {
            GPUTraceView.MultibranchTimelineItem traceItem = inTimelineItem as GPUTraceView.MultibranchTimelineItem;
            int traceIndex = -1;

            // Timeline items of any other type leave the index at -1.
            if (traceItem != null)
            {
                traceIndex = traceItem.TraceItemInfo.Index.Index;
            }

            return traceIndex;
        }

        /// <summary>
        /// Gets the tab text for the given timeline item
        /// </summary>
        /// <param name="item">The timeline item</param>
        /// <returns>The tab text</returns>
        protected override string GetTabTextFromItem(LANLETRA.GDTControls.Timeline.TimelineItem item)
        {
            // Only MultibranchTimelineItem instances are expected here; any other item makes the
            // cast null.
            return (item as GPUTraceView.MultibranchTimelineItem).CallEntry.GenerateTabTextString();
        }
    }
}
