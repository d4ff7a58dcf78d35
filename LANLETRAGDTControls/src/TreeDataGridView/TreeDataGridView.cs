using System.Drawing;
using System.Windows.Forms;

namespace LANLETRA.GDTControls.TreeDataGridView
{
    /// <summary>
    /// A virtual-mode grid whose tree column (TreeColumnIndex) holds TreeCellValueType nodes. A
    /// click on a node's expand box expands or collapses it: the grid raises NodeStateChanging,
    /// grows or shrinks RowCount by the node's visible descendants, then raises NodeStateChanged,
    /// on which the owner maps rows to its data again before the rows are asked for values.
    /// </summary>
    public class TreeDataGridView : DataGridView
    {
        public enum CellExpandCollapseType
        {
            Expand,
            Collapse,
        }

        public delegate void OnNodeStateChangeEventHandler(object sender, TreeDataGridViewNodeStateChangedEventArgs e);

        public event OnNodeStateChangeEventHandler NodeStateChanging;
        public event OnNodeStateChangeEventHandler NodeStateChanged;

        public TreeDataGridView()
            : base()
        {
            // -1 means no tree column yet.
            TreeColumnIndex = -1;
        }

        public int TreeColumnIndex { get; set; }

        /// <summary>
        /// Expands or collapses every node of the tree that the first row belongs to, and sets the
        /// row count to the rows of the expanded tree.
        /// </summary>
        public void ExpandCollapseAllCells(CellExpandCollapseType action)
        {
            if (TreeColumnIndex < 0 || RowCount == 0)
            {
                return;
            }

            TreeCellValueType root = this[TreeColumnIndex, 0].Value as TreeCellValueType;
            if (root == null)
            {
                return;
            }
            while (root.Parent != null)
            {
                root = root.Parent;
            }

            TreeDataGridViewNodeStateChangedEventArgs args = new TreeDataGridViewNodeStateChangedEventArgs(root);
            if (NodeStateChanging != null)
            {
                NodeStateChanging(this, args);
            }

            SetExpanded(root, action == CellExpandCollapseType.Expand);
            RowCount = root.TotalChildren(true);
            Invalidate();

            if (NodeStateChanged != null)
            {
                NodeStateChanged(this, args);
            }
        }

        /// <summary>
        /// A left click inside the expand box that the cell drew (TreeMarkRect, in grid
        /// coordinates) toggles the node.
        /// </summary>
        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);

            if (e.Button == MouseButtons.Left && e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.ColumnIndex == TreeColumnIndex)
            {
                TreeDataGridViewCell cell = this[e.ColumnIndex, e.RowIndex] as TreeDataGridViewCell;
                Rectangle cellRect = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                if (cell != null && cell.TreeMarkRect.Contains(cellRect.X + e.X, cellRect.Y + e.Y))
                {
                    ToggleNode(cell.Value as TreeCellValueType);
                }
            }
        }

        private void ToggleNode(TreeCellValueType node)
        {
            if (node == null || !node.HasVisibleChildren)
            {
                return;
            }

            TreeDataGridViewNodeStateChangedEventArgs args = new TreeDataGridViewNodeStateChangedEventArgs(node);
            if (NodeStateChanging != null)
            {
                NodeStateChanging(this, args);
            }

            // The node's rows are the same count whether it opens or closes.
            node.Expanded = !node.Expanded;
            int childRows = node.TotalChildren(true);
            RowCount = node.Expanded ? RowCount + childRows : RowCount - childRows;
            Invalidate();

            if (NodeStateChanged != null)
            {
                NodeStateChanged(this, args);
            }
        }

        private static void SetExpanded(TreeCellValueType node, bool expanded)
        {
            foreach (TreeCellValueType child in node.Children)
            {
                child.Expanded = expanded;
                SetExpanded(child, expanded);
            }
        }
    }
}
