/*
 * Draws a horizontal bar in each grid cell, sized by the cell's numeric value relative to the
 * owning BarGraphDataGridViewColumn's MaxValue, then draws the formatted text right-aligned on top
 * of it. The column supplies the maximum and both brushes. The cell reads them again on every
 * paint, so a change to MaxValue only shows after the grid repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANLETRA.GDTControls.BarGraphDataGridView {
    public class BarGraphDataGridViewCell : DataGridViewTextBoxCell {
        /// <summary>
        /// Text is right-aligned, vertically centred and cut with an ellipsis when it does not fit;
        /// it is drawn over the bar.
        /// </summary>
        private const TextFormatFlags TEXTFORMATFLAGS =
            TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
        public BarGraphDataGridViewCell()
            : base() {
            this.ValueType = Type.GetType("System.Double");
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
                                    int rowIndex, DataGridViewElementStates cellState, object value,
                                    object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                    DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {

            // This will fill the background with background color
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                                        value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);

            // Selection decides both the bar brush and the text colour further down.
            bool selected = (cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;

            if ((paintParts & DataGridViewPaintParts.ContentBackground) == DataGridViewPaintParts.ContentBackground) {
                BarGraphDataGridViewColumn col = this.OwningColumn as BarGraphDataGridViewColumn;
                if (col != null && value != null) {
                    double max = col.MaxValue;
                    double cur;
                    
                    // The value is parsed from its string form, so a value that does not parse as
                    // a double gets no bar but still gets its text.
                    if(Double.TryParse(value.ToString(), out cur)) {
                        // A zero maximum, which is the column's default, would divide by zero, and
                        // a value above the maximum would overflow the cell, so both cases skip
                        // the bar.
                        if(max != 0 && cur <= max) {
                            double percentage = cur / max;
                            // calculate bar size
                            Rectangle barRect = cellBounds;
                            // Worked example: a 102x22 cell with max 200 and value 50 shrinks to
                            // 100x20. The width becomes 99, then (int)(99*0.25) = 24. The height
                            // becomes 19, then 57/4 = 14. Y = Top + 11 - 7 centres the bar
                            // vertically.
                            barRect.Inflate(-1, -1);
                            barRect.Width = barRect.Width - 1;  // bring up in line with the textbox
                            barRect.Width = (int)(barRect.Width * percentage);
                            barRect.Height = barRect.Height - 1; // bring up in line with the textbox
                            barRect.Height = (barRect.Height*3)/4;
                            barRect.Y = cellBounds.Top + (cellBounds.Height/2) - (barRect.Height/2);

                            if(selected) {
                                graphics.FillRectangle(col.SelectedBarBrush, barRect);
                            }
                            else {
                                graphics.FillRectangle(col.BarBrush, barRect);
                            }
                        }
                    }
                }
            }

            if ((paintParts & DataGridViewPaintParts.ContentBackground) == DataGridViewPaintParts.ContentBackground) {
                Color textColor;
                if (selected) {
                    textColor = SystemColors.HighlightText;
                }
                else {
                    textColor = cellStyle.ForeColor;
                }
                // The text is drawn with a transparent background so the bar stays visible behind
                // it.
                TextRenderer.DrawText(graphics, formattedValue as string, cellStyle.Font,
                    cellBounds, textColor, Color.Transparent, TEXTFORMATFLAGS);
            }
        }
    }
}
