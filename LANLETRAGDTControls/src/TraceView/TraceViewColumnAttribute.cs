/*
 * Attribute, allowed only on properties, that carries per-property column settings for the trace
 * view, such as name, fill weight, index and display flags.
 */
using System;

namespace LANLETRA.GDTControls.TraceView {
    [AttributeUsage(AttributeTargets.Property)]
    public class TraceViewColumnAttribute : Attribute {
        public string ColumnName { get; set; }
        public int ColumnFillWeight { get; set; }
        public bool IsTreeColumn { get; set; }
        public bool IsHiddenInDataGrid { get; set; }
        public int ColumnIndex { get; set; }
        public bool IsLinkColumn { get; set; }
        public bool CallbackForValue { get; set; }
    }
}
