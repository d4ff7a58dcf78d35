using LANLETRA.GDTControls.TraceView;

namespace Client
{
    /// <summary>
    /// One row of a trace view. The properties marked as columns are what the grid shows, in
    /// ColumnIndex order.
    /// </summary>
    public class TraceItemInfo
    {
        public TraceItemInfo(int index)
        {
            Index = new APIIndex(index);
        }

        /// <summary>
        /// The row's position in its tab.
        /// </summary>
        [TraceViewColumn(ColumnName = "Index", ColumnIndex = 10, ColumnFillWeight = 3)]
        public APIIndex Index { get; set; }

        [TraceViewColumn(ColumnName = "Interface", ColumnIndex = 30, ColumnFillWeight = 10)]
        public string Interface { get; set; }

        [TraceViewColumn(ColumnName = "Call", ColumnIndex = 40, ColumnFillWeight = 14)]
        public string Call { get; set; }

        [TraceViewColumn(ColumnName = "Parameters", ColumnIndex = 50, ColumnFillWeight = 30)]
        public string Parameters { get; set; }

        [TraceViewColumn(ColumnName = "Result", ColumnIndex = 55, ColumnFillWeight = 8)]
        public string Result { get; set; }

        [TraceViewColumn(ColumnName = "Duration (ms)", ColumnIndex = 58, ColumnFillWeight = 10)]
        public virtual string Duration { get; set; }

        public string InterfaceName { get; set; }

        /// <summary>
        /// The parameters with each object handle marked by a leading "+".
        /// </summary>
        public string ParametersWithLinkMarkup { get; set; }

        public APIInfoType InfoType { get; set; }
    }
}
