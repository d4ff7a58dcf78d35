/*
 * Event argument types for the trace view. A selected-cell type adds a column index to the trace,
 * API and item data passed to its base. Types derived from it let handlers supply a tooltip text
 * or a cell value. A separate type lets handlers choose an item's colour. Handlers fill in the
 * settable result properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANLETRA.GDTControls.TraceView {
    public class TraceViewGetTooltipTextEventArgs : TraceViewSelectedCellEventArgs {
        private string tooltipText;

        public TraceViewGetTooltipTextEventArgs(int traceIndex, int apiIndex, int colIndex, object itemEntry)
            : base(traceIndex, apiIndex, colIndex, itemEntry) {            
        }

        public bool TooltipSet {
            get;
            private set;
        }

        public string TooltipText {
            get { return tooltipText; }
            // TooltipSet becomes true only when the text actually changes. Because the field
            // starts as null, assigning null to a new instance leaves TooltipSet false.
            set {
                if (value != tooltipText) {
                    tooltipText = value;
                    TooltipSet = true;
                }
            }
        }
    }

    public class TraceViewGetCellValueEventArgs : TraceViewSelectedCellEventArgs {
        public TraceViewGetCellValueEventArgs(int traceIndex, int apiIndex, int colIndex, object itemEntry)
            : base(traceIndex, apiIndex, colIndex, itemEntry) {            
        }

        public object Value { get; set; }
    }

    public class TraceViewGetAPIColorEventArgs : EventArgs {
        public TraceViewGetAPIColorEventArgs(object dataObject, Color defaultColor) {
            Object = dataObject;
            DefaultColor = defaultColor;
            // APIColor starts equal to DefaultColor, so a handler that changes nothing yields the
            // default colour.
            APIColor = defaultColor;
        }

        public object Object {
            get;
            private set;
        }

        public Color APIColor { get; set; }

        public Color DefaultColor {
            get;
            private set;
        }
    }

    public class TraceViewSelectedCellEventArgs : TraceViewSelectedAPIEventArgs {
        public TraceViewSelectedCellEventArgs(int traceIndex, int selectedAPIIndex, int columnIndex, object itemEntry) : base(traceIndex, selectedAPIIndex, itemEntry) {
            ColumnIndex = columnIndex;
        }

        public int ColumnIndex {
            get;
            private set;
        }
    }
}
