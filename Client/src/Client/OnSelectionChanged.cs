/*
 * Delegate type that takes one Windows Forms TreeNode and returns nothing.
 */
using System.Windows.Forms;

namespace Client
{
    public delegate void OnSelectionChanged(TreeNode node);
}
