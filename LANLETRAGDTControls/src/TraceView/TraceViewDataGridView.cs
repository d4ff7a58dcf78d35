/*
 * Trace view grid that adds nothing beyond the tree grid it inherits from.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LANLETRA.GDTControls.TreeDataGridView;

namespace LANLETRA.GDTControls.TraceView {
    public class TraceViewDataGridView : TreeDataGridView.TreeDataGridView {
        public TraceViewDataGridView() :base() {
        }
    }
}
