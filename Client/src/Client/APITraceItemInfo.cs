using System.Runtime.CompilerServices;
using System.Security;
using LANLETRA.GDTControls.TraceView;
using LANLETRA.GDTControls.TreeDataGridView;

namespace Client
{
    /// <summary>
    /// Contains info about each trace item, i.e. API call
    /// </summary>
    public class APITraceItemInfo : TraceItemInfo
    {
        /// <summary>
        /// Every entry starts with DrawCallIndex set to -1. The column is only registered if the
        /// property is set here, in the constructor.
        /// </summary>
        public APITraceItemInfo(int index) 
            : base(index)
        {
            //only set the index in the constructor because the column will not be added to the TraceDataGridView if the column index set later 
            DrawCallIndex = new APIIndex(-1);
        }

        [TraceViewColumnAttribute(ColumnFillWeight = 3, IsTreeColumn = true, ColumnIndex = 0)]
        public virtual TreeCellValueType Tree { get; set; }

        [TraceViewColumnAttribute(ColumnFillWeight = 3, ColumnIndex = 20)]
        public virtual APIIndex DrawCallIndex { get; set; }

    }
}
