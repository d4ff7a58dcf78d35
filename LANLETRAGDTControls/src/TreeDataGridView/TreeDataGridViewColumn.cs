using System.Windows.Forms;

namespace LANLETRA.GDTControls.TreeDataGridView
{
    /// <summary>
    /// Column whose cells draw the tree (TreeDataGridViewCell).
    /// </summary>
    public class TreeDataGridViewColumn : DataGridViewColumn
    {
        public TreeDataGridViewColumn()
            : base(new TreeDataGridViewCell())
        {
        }
    }
}
