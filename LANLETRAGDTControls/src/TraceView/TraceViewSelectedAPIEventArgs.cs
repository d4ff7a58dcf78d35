/*
 * Event data for a trace view selection, carrying a trace index, a selected API index and an
 * untyped item entry, all set once in the constructor.
 */
using System;

namespace LANLETRA.GDTControls.TraceView
{
    public class TraceViewSelectedAPIEventArgs : EventArgs
    {
        public TraceViewSelectedAPIEventArgs(int traceIndex, int selectedAPIIndex, Object itemEntry)
        {
            TraceIndex = traceIndex;
            SelectedAPIIndex = selectedAPIIndex;
            ItemEntry = itemEntry;
        }

        public int TraceIndex { get; private set; }
        public int SelectedAPIIndex { get; private set; }
        public Object ItemEntry { get; private set; }
    }
}
