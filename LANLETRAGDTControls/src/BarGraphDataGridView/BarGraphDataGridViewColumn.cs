/*
 * Column type that makes its cells bar-graph cells and holds the scale and brushes they paint
 * with. MaxValue starts at 0, and at 0 the cells draw no bar, so it has to be set before any bars
 * appear.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LANLETRA.GDTControls.BarGraphDataGridView {
    public class BarGraphDataGridViewColumn : DataGridViewTextBoxColumn {
        public BarGraphDataGridViewColumn(Color barColor, Color selectedBarColor) {
            this.CellTemplate = new BarGraphDataGridViewCell();
            BarBrush = new SolidBrush(barColor);
            SelectedBarBrush = new SolidBrush(selectedBarColor);
            MaxValue = 0;
            MinValue = 0;
        }

        /// <summary>
        /// Used when the column is cloned; Clone then copies the original's brushes.
        /// </summary>
        public BarGraphDataGridViewColumn() : this(Color.Empty, Color.Empty) {
        }

        /// <summary>
        /// Each cell divides its value by this number; a value above it, or a maximum of 0,
        /// suppresses the bar.
        /// </summary>
        public double MaxValue {
            get;
            set;
        }

        public double MinValue {
            get;
            set;
        }

        public SolidBrush BarBrush {
            get;
            private set;
        }

        public SolidBrush SelectedBarBrush {
            get;
            private set;
        }

        /// <summary>
        /// Carries the scale values and brushes over to the clone, replacing the Color.Empty
        /// brushes made by the parameterless constructor.
        /// </summary>
        public override object Clone() {
            BarGraphDataGridViewColumn result = (BarGraphDataGridViewColumn)base.Clone();
            result.MaxValue = MaxValue;
            result.MinValue = MinValue;
            result.BarBrush = (SolidBrush)BarBrush.Clone();
            result.SelectedBarBrush = SelectedBarBrush;
            return result;
        }
    }
}
