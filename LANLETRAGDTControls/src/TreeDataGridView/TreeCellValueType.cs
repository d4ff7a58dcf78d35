using System.Collections.Generic;
using System.Drawing;

namespace LANLETRA.GDTControls.TreeDataGridView
{
    /// <summary>
    /// One node of the tree drawn by TreeDataGridViewCell. The trees are held under a root node that
    /// is never shown as a row: the root's children are the top rows, so the root's
    /// TotalChildren(true) is the grid's row count.
    /// </summary>
    public class TreeCellValueType
    {
        private TreeCellValueType parent;

        public TreeCellValueType()
        {
            Text = string.Empty;
            TextColor = SystemColors.WindowText;
            Visible = true;
            Expanded = false;
            Children = new List<TreeCellValueType>();
        }

        public string Text { get; set; }

        /// <summary>
        /// SystemColors.WindowText means the row's own fore colour is used.
        /// </summary>
        public Color TextColor { get; set; }

        public bool Expanded { get; set; }

        /// <summary>
        /// A node that is not visible gets no row, and neither do its children.
        /// </summary>
        public bool Visible { get; set; }

        public List<TreeCellValueType> Children { get; private set; }

        /// <summary>
        /// Setting the parent moves the node from the old parent's Children to the end of the new
        /// parent's Children.
        /// </summary>
        public TreeCellValueType Parent
        {
            get { return parent; }
            set
            {
                if (parent != null)
                {
                    parent.Children.Remove(this);
                }
                parent = value;
                if (parent != null)
                {
                    parent.Children.Add(this);
                }
            }
        }

        /// <summary>
        /// The indent level of the row: the root's children (and a node with no parent) are at
        /// level 0, their children at level 1, and so on.
        /// </summary>
        public int Level
        {
            get
            {
                if (parent == null || parent.parent == null)
                {
                    return 0;
                }
                return parent.Level + 1;
            }
        }

        public bool HasVisibleChildren
        {
            get
            {
                foreach (TreeCellValueType child in Children)
                {
                    if (child.Visible)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// With visibleOnly false, counts every descendant. With visibleOnly true, counts the
        /// descendants that have a row: visible ones whose ancestors below this node are all
        /// expanded (this node's own Expanded state is not looked at).
        /// </summary>
        public int TotalChildren(bool visibleOnly)
        {
            int total = 0;
            foreach (TreeCellValueType child in Children)
            {
                if (!visibleOnly)
                {
                    total += 1 + child.TotalChildren(false);
                }
                else if (child.Visible)
                {
                    total += 1 + (child.Expanded ? child.TotalChildren(true) : 0);
                }
            }
            return total;
        }

        public void ExpandAllParents()
        {
            for (TreeCellValueType node = parent; node != null; node = node.parent)
            {
                node.Expanded = true;
            }
        }

        /// <summary>
        /// The node's text, which search and export read through ToString.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
