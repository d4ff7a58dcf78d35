/*
 * Paints a grid cell as one row of a tree: dotted connector lines for each ancestor level, an 8x8
 * expand/collapse box when the node has visible children, and the node text indented by its level.
 * The cell's TreeCellValueType value drives the drawing through its Level, Parent, Children,
 * Visible, Expanded and TextColor. Paint stores the box and text rectangles in TreeMarkRect and
 * TextRect, so these hold the positions from the last paint of that cell. GetPreferredSize uses
 * the same indent, so auto-sizing fits the indented text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LANLETRA.GDTControls.TreeDataGridView {
    public class TreeDataGridViewCell : DataGridViewTextBoxCell {
        /// <summary>
        /// Each tree level shifts the lines, the marker and the text right by this many pixels.
        /// </summary>
        private const int INDENTLENGTH = 20;
        private const int TREEMARKOFFSET = 6;
        private const TextFormatFlags MEASURETEXTFORMATFLAGS =
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
        private const TextFormatFlags DRAWTEXTFORMATFLAGS =
                TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
        /// <summary>
        /// These pens and the brush are static and shared by every tree cell. Paint changes
        /// treemarkPen's colour before each use.
        /// </summary>
        private static Pen linePen;
        private static Pen treemarkPen;
        private static Brush treemarkBrush;

        static TreeDataGridViewCell() {
            linePen = new Pen(SystemBrushes.ControlDark, 1f);
            linePen.DashStyle = DashStyle.Dot;
            treemarkPen = new Pen(Color.Black);
            treemarkBrush = new SolidBrush(Color.White);
        }

        public TreeDataGridViewCell()
            : base() {
            this.ValueType = typeof(TreeCellValueType);
            TreeMarkRect = Rectangle.Empty;
        }

        public Rectangle TreeMarkRect {
            get;
            private set;
        }

        public Rectangle TextRect {
            get;
            private set;
        }


        public override object Clone() {
            TreeDataGridViewCell clone = (TreeDataGridViewCell)base.Clone();
            clone.TreeMarkRect = this.TreeMarkRect;
            clone.TextRect = TextRect;
            return clone;
        }

        protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, System.Drawing.Size constraintSize) {
            Size preferredSize = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);

            // The value is read from the grid's cell at rowIndex rather than from this instance.
            TreeDataGridViewCell cell = (TreeDataGridViewCell)this.DataGridView[ColumnIndex, rowIndex];
            if (cell != null) {
                TreeCellValueType value = (TreeCellValueType)cell.Value;
                if (value != null) {
                    // For a level-2 node whose text measures 50 pixels: (2+1)*20 + 50 + 6 = 116. A
                    // positive constraint width smaller than that caps the result.
                    int width = (value.Level + 1) * INDENTLENGTH +
                                TextRenderer.MeasureText(value.Text, cellStyle.Font, preferredSize, MEASURETEXTFORMATFLAGS).Width + TREEMARKOFFSET;
                    if (constraintSize.Width > 0 && width > constraintSize.Width) {
                        width = constraintSize.Width;
                    }
                    preferredSize.Width = width;
                }
            }

            return preferredSize;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
                                    int rowIndex, DataGridViewElementStates cellState, object value,
                                    object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
                                    DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {

            // This will fill the background with background color
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                                        value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);
            // A null value paints only what the base call drew; any other type fails the cast.
            TreeCellValueType cellVal = (TreeCellValueType)value;
            if (rowIndex >= 0 && cellVal != null) {
                if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background) {
                    TreeCellValueType child = cellVal;
                    TreeCellValueType parent = cellVal.Parent;
                    // paint tree lines
                    for (int level = cellVal.Level; level >= 0; level--) {
                        // The loop walks from the node's own level up to the root, with child and
                        // parent stepping up together. Each level's vertical line sits 10 pixels
                        // into its indent, so level 1 is at Left + 30.
                        int levelIndent = level * INDENTLENGTH;
                        int linePosition = cellBounds.Left + levelIndent + 10;

                        // draw a full line if there is no parent or it has children or the last child
                        if (parent == null || parent.HasVisibleChildren && LastVisibleChild(parent) != child) {
                            // A full-height line means more rows follow at this level: either
                            // there is no parent, or the node on this path is not its parent's
                            // last visible child. Note that && binds tighter than ||.
                            graphics.DrawLine(linePen, linePosition, cellBounds.Top, linePosition, cellBounds.Bottom);
                        }
                        // draw a half line for the last row
                        else if (level == cellVal.Level) {
                            // Only the node's own level gets the L-shaped end: a line from the top
                            // to the middle, then an 8-pixel stub toward the text.
                            int half = cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2;
                            graphics.DrawLine(linePen, linePosition, cellBounds.Top, linePosition, half);
                            graphics.DrawLine(linePen, linePosition, half, linePosition + 8, half);
                        }
                        // paint expand/collapse marker
                        if (level == cellVal.Level) {
                            if (cellVal.HasVisibleChildren) {
                                // The box is 8x8, placed 6 pixels into the level's indent and
                                // centred vertically, so its middle falls on that level's line at
                                // +10.
                                TreeMarkRect = new Rectangle(cellBounds.Left + TREEMARKOFFSET + levelIndent,
                                                                cellBounds.Top + (cellBounds.Bottom - cellBounds.Top) / 2 - 4,
                                                                8, 8);
                                // A box that lies outside the cell bounds is neither drawn nor
                                // kept; it is recorded as empty.
                                if (!TreeMarkRect.IntersectsWith(cellBounds)) {
                                    TreeMarkRect = Rectangle.Empty;
                                }
                                else {
                                    graphics.FillRectangle(treemarkBrush, TreeMarkRect);
                                    treemarkPen.Color = Color.FromArgb(145, 145, 145);
                                    graphics.DrawRectangle(treemarkPen, TreeMarkRect);
                                    // The horizontal bar is always drawn and the vertical bar only
                                    // when collapsed, giving a plus for a collapsed node and a
                                    // minus for an expanded one.
                                    if (!cellVal.Expanded) {
                                        treemarkPen.Color = Color.SlateBlue;
                                        graphics.DrawLine(treemarkPen, TreeMarkRect.Left + 4, TreeMarkRect.Top + 2, TreeMarkRect.Left + 4, TreeMarkRect.Bottom - 2);  // vertical
                                    }
                                    treemarkPen.Color = Color.RoyalBlue;
                                    graphics.DrawLine(treemarkPen, TreeMarkRect.Left + 2, TreeMarkRect.Top + 4, TreeMarkRect.Right - 2, TreeMarkRect.Top + 4);  // horizontal
                                }
                            }
                            else {
                                TreeMarkRect = Rectangle.Empty;
                            }
                        }
                        child = parent;
                        if (parent != null) {
                            parent = parent.Parent;
                        }

                        // paint text
                        if (!string.IsNullOrEmpty(cellVal.Text)) {
                            // Text starts one indent past the node's level, the same offset
                            // GetPreferredSize uses. Empty text leaves TextRect empty, which skips
                            // the text drawing below.
                            Rectangle textRect = cellBounds;
                            int indent = (cellVal.Level + 1) * INDENTLENGTH;
                            textRect.X = cellBounds.Left + indent;
                            textRect.Width = textRect.Width - indent;
                            TextRect = textRect;
                        }
                        else {
                            TextRect = Rectangle.Empty;
                        }
                    }
                }

                // textFormatFlags.EndEllipsis handles clipping
                if (rowIndex >= 0 && (paintParts & DataGridViewPaintParts.ContentForeground) == DataGridViewPaintParts.ContentForeground &&
                    TextRect != Rectangle.Empty) {

                    // The horizontal connector starts at the box's right edge, or at the level's
                    // line when there is no box. It runs at Top + 10 to where the text begins.
                    int gleft = 0;
                    if (TreeMarkRect != Rectangle.Empty) {
                        gleft = TreeMarkRect.Right;
                    }
                    else {
                        gleft = cellBounds.Left + (cellVal.Level * INDENTLENGTH) + 10;
                    }

                    // draw continue line
                    graphics.DrawLine(linePen, gleft, cellBounds.Top + 10, TextRect.X, cellBounds.Top + 10);

                    // draw extending line if the node is expanded
                    if (cellVal.HasVisibleChildren && cellVal.Expanded) {
                        // When the node is expanded, a 2-pixel stub at the children's line
                        // position joins this row to the first child's line below it.
                        int linePosition = cellBounds.Left + 10 + (cellVal.Level + 1) * INDENTLENGTH;
                        graphics.DrawLine(linePen, linePosition, cellBounds.Bottom - 2, linePosition, cellBounds.Bottom);
                    }

                    Color textColor;
                    Color backColor;
                    if ((cellState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected) {
                        textColor = SystemColors.HighlightText;
                        backColor = SystemColors.Highlight;
                    }
                    else {
                        // A TextColor of SystemColors.WindowText means no custom colour, so the
                        // cell style's fore colour is used instead.
                        if (cellVal.TextColor == SystemColors.WindowText) {    // use default
                            textColor = cellStyle.ForeColor;
                        }
                        else {
                            textColor = cellVal.TextColor;
                        }
                        backColor = OwningRow.DefaultCellStyle.BackColor;
                    }

                    TextRenderer.DrawText(graphics, cellVal.Text, cellStyle.Font,
                        TextRect, textColor, backColor, DRAWTEXTFORMATFLAGS);
                }
            }
        }

        /// <summary>
        /// Scans the children from the end and returns the last visible one, or null when none is
        /// visible; the tree-line test compares against this result.
        /// </summary>
        private TreeCellValueType LastVisibleChild(TreeCellValueType parent) {
            for (int i = parent.Children.Count - 1; i >= 0; i--) {
                if (parent.Children[i].Visible) {
                    return parent.Children[i];
                }
            }
            return null;
        }

    }
}
