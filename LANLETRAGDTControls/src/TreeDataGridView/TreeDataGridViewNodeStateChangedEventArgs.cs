using System;

namespace LANLETRA.GDTControls.TreeDataGridView
{
    /// <summary>
    /// Names the node that expands or collapses.
    /// </summary>
    public class TreeDataGridViewNodeStateChangedEventArgs : EventArgs
    {
        public TreeDataGridViewNodeStateChangedEventArgs(TreeCellValueType node)
        {
            Node = node;
        }

        public TreeCellValueType Node { get; private set; }
    }
}
