/*
 * Exercises the tree grid, timeline and trace view controls by showing each one on a real form and
 * feeding it synthetic mouse input or public calls, then asserting on row counts, cell values,
 * draw rectangles, visible time ranges and raised events. Small helpers build fixtures: a node
 * tree, virtual-mode grids, a three-row timeline and attribute-described trace rows. Every test
 * body is handed to UiThread.Run. Layout-dependent asserts run only after Show has sized and
 * refreshed the control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LANLETRA.GDTControls.Timeline;
using LANLETRA.GDTControls.TraceView;
using LANLETRA.GDTControls.TreeDataGridView;
using Xunit;

namespace Client.Tests
{
    public class ControlsLibraryTests
    {
        // A trace row as the client declares them: columns come from the attributes.
        public class Call
        {
            /// <summary>
            /// Column indexes 0, 10 and 20 leave gaps, yet the header test expects the order Tree,
            /// Index, Result. Hidden is marked hidden and NotAColumn has no attribute, so neither
            /// gets a column.
            /// </summary>
            [TraceViewColumn(ColumnFillWeight = 3, IsTreeColumn = true, ColumnIndex = 0)]
            public TreeCellValueType Tree { get; set; }

            [TraceViewColumn(ColumnName = "Result", ColumnFillWeight = 1, ColumnIndex = 20)]
            public string Result { get; set; }

            [TraceViewColumn(ColumnFillWeight = 1, ColumnIndex = 10)]
            public int Index { get; set; }

            [TraceViewColumn(ColumnFillWeight = 1, ColumnIndex = 5, IsHiddenInDataGrid = true)]
            public string Hidden { get; set; }

            public string NotAColumn { get; set; }
        }

        /// <summary>
        /// Has no tree column, so its rows form a flat list; the selection and timeline-sync tests
        /// use it.
        /// </summary>
        public class FlatCall
        {
            [TraceViewColumn(ColumnFillWeight = 1, ColumnIndex = 0)]
            public string Name { get; set; }
        }

        /// <summary>
        /// Declares two tree columns so that AddAPITraceView can be shown to throw.
        /// </summary>
        public class TwoTrees
        {
            [TraceViewColumn(ColumnFillWeight = 1, IsTreeColumn = true)]
            public TreeCellValueType A { get; set; }

            [TraceViewColumn(ColumnFillWeight = 1, IsTreeColumn = true)]
            public TreeCellValueType B { get; set; }
        }

        class ClickableTreeGrid : TreeDataGridView
        {
            /// <summary>
            /// Exposes the protected click handler so a test can click a cell at a point relative
            /// to that cell, without real input.
            /// </summary>
            public void LeftClick(int column, int row, int x, int y)
            {
                // The cell-relative x and y travel in the cell event args; the inner
                // MouseEventArgs only supplies the left button and a click count of 1.
                OnCellMouseClick(new DataGridViewCellMouseEventArgs(column, row, x, y, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            }
        }

        class MouseTimeline : TimelineControl
        {
            public void Drag(Point from, Point to)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                // When both points are equal no move is sent, so the sequence is a plain click
                // rather than a drag selection.
                if (from != to)
                {
                    OnMouseMove(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
                }
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }

            public void Wheel(int x, int delta)
            {
                // The y of 50 is fixed; the tests only vary x and the delta, where a negative
                // delta zooms out.
                OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, x, 50, delta));
            }
        }

        /// <summary>
        /// The form is 700x300 with the control filling it, so widths such as RowWidth come from a
        /// known size. Show plus Refresh lays out and paints before any assert reads draw
        /// rectangles. Callers dispose the returned form, which also disposes the control.
        /// </summary>
        static Form Show(Control control)
        {
            Form form = new Form();
            form.ClientSize = new Size(700, 300);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            control.Refresh();
            return form;
        }

        /// <summary>
        /// Only Parent is assigned here, so the tests depend on that assignment to put the node in
        /// its parent's Children.
        /// </summary>
        static TreeCellValueType Node(string text, TreeCellValueType parent)
        {
            TreeCellValueType node = new TreeCellValueType();
            node.Text = text;
            node.Parent = parent;
            return node;
        }

        // The rows shown for a tree: each node after its parent, children only under expanded nodes.
        static void VisibleRows(TreeCellValueType node, List<TreeCellValueType> rows)
        {
            // The start node itself is never added. Example: root with collapsed Marker {Draw,
            // Clear} and Present yields [Marker, Present].
            foreach (TreeCellValueType child in node.Children)
            {
                rows.Add(child);
                if (child.Expanded)
                {
                    VisibleRows(child, rows);
                }
            }
        }

        /// <summary>
        /// The grid runs in virtual mode and keeps no rows of its own; the closures share the rows
        /// list and serve cells from it. Events are logged so tests can check the order of
        /// state-change notifications.
        /// </summary>
        static TreeDataGridView TreeGrid(TreeDataGridView grid, TreeCellValueType root, List<string> events)
        {
            List<TreeCellValueType> rows = new List<TreeCellValueType>();
            VisibleRows(root, rows);
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = false;
            grid.TreeColumnIndex = 0;
            grid.Columns.Add(new TreeDataGridViewColumn());
            // The cell value is the node object, and tests read its text back through ToString.
            grid.CellValueNeeded += (s, e) => e.Value = rows[e.RowIndex];
            grid.NodeStateChanging += (s, e) => events.Add("changing " + e.Node.Text);
            grid.NodeStateChanged += (s, e) =>
            {
                // RowCount is logged before the list is rebuilt; the expected "changed Marker 4"
                // shows the grid has already adjusted RowCount when NodeStateChanged fires.
                events.Add("changed " + e.Node.Text + " " + grid.RowCount);
                // Rebuilding after the change keeps rows in step with the new RowCount, so
                // CellValueNeeded never indexes past the list.
                rows.Clear();
                VisibleRows(root, rows);
            };
            // The initial count has to agree with rows; for a collapsed tree the test expects 2.
            grid.RowCount = root.TotalChildren(true);
            return grid;
        }

        [Fact]
        public void TreeGrid_ClickOnExpandBox_ExpandsAndCollapsesNode_RowsFollowTree() => UiThread.Run(() =>
        {
            TreeCellValueType root = new TreeCellValueType();
            TreeCellValueType marker = Node("Marker", root);
            Node("Draw", marker);
            Node("Clear", marker);
            Node("Present", root);
            List<string> events = new List<string>();
            ClickableTreeGrid grid = new ClickableTreeGrid();
            TreeGrid(grid, root, events);

            using (Show(grid))
            {
                Assert.Equal(2, grid.RowCount);
                TreeDataGridViewCell cell = (TreeDataGridViewCell)grid[0, 0];
                Rectangle cellRect = grid.GetCellDisplayRectangle(0, 0, false);
                // TreeMarkRect is offset by the cell's display rectangle to turn it into a
                // cell-relative point, then moved 4 pixels inward so the click lands inside the
                // expand box.
                Point inBox = new Point(cell.TreeMarkRect.X + 4 - cellRect.X, cell.TreeMarkRect.Y + 4 - cellRect.Y);

                grid.LeftClick(0, 0, inBox.X, inBox.Y);
                Assert.True(marker.Expanded);
                // Expanding Marker gives Marker, Draw, Clear, Present, so Clear sits at row 2 and
                // Present at row 3.
                Assert.Equal(4, grid.RowCount);
                Assert.Equal("Clear", grid[0, 2].Value.ToString());
                Assert.Equal("Present", grid[0, 3].Value.ToString());

                grid.LeftClick(0, 0, inBox.X, inBox.Y);
                Assert.False(marker.Expanded);
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("Present", grid[0, 1].Value.ToString());
                // Each click produces one changing/changed pair, with changing first; the counts 4
                // and 2 are the rows after each toggle.
                Assert.Equal(new[] { "changing Marker", "changed Marker 4", "changing Marker", "changed Marker 2" }, events);

                // A click on the text beside the box changes nothing.
                grid.LeftClick(0, 0, inBox.X + 40, inBox.Y);
                // Still 2 rows: moving 40 pixels right of the box leaves the tree untouched.
                Assert.Equal(2, grid.RowCount);
            }
        });

        [Fact]
        public void TreeGrid_ExpandCollapseAll_OpensEveryLevel() => UiThread.Run(() =>
        {
            TreeCellValueType root = new TreeCellValueType();
            TreeCellValueType marker = Node("Marker", root);
            TreeCellValueType inner = Node("Inner", marker);
            Node("Draw", inner);
            Node("Present", root);
            List<string> events = new List<string>();
            TreeDataGridView grid = TreeGrid(new TreeDataGridView(), root, events);

            grid.ExpandCollapseAllCells(TreeDataGridView.CellExpandCollapseType.Expand);
            // Expand opens every level, including Inner under Marker: Marker, Inner, Draw,
            // Present.
            Assert.Equal(4, grid.RowCount);
            Assert.Equal("Draw", grid[0, 2].Value.ToString());

            grid.ExpandCollapseAllCells(TreeDataGridView.CellExpandCollapseType.Collapse);
            Assert.Equal(2, grid.RowCount);
            Assert.False(inner.Expanded);
            // Each call raises one pair for a node with no text, like the untitled root, rather
            // than one pair per opened node.
            Assert.Equal(new[] { "changing ", "changed  4", "changing ", "changed  2" }, events);
        });

        // Thread 1 [1000..2000], its sub-branch [3000..5000], Thread 2 [4000..11000].
        static MouseTimeline Timeline(out TimelineItem first, out TimelineItem nested, out TimelineItem last)
        {
            MouseTimeline timeline = new MouseTimeline();
            TimelineBranch thread1 = new TimelineBranch(timeline);
            thread1.Text = "Thread 1";
            // The sub-branch is built with thread1 as owner and then attached by AddSubBranch
            // below; the layout test expects it to take its own row between the two threads.
            TimelineBranch sub = new TimelineBranch(thread1);
            TimelineBranch thread2 = new TimelineBranch(timeline);
            thread2.Text = "Thread 2";
            first = Item(thread1, 1000, 2000);
            nested = Item(sub, 3000, 5000);
            last = Item(thread2, 4000, 11000);
            thread1.AddSubBranch(sub);
            timeline.AddBranch(thread1);
            timeline.AddBranch(thread2);
            return timeline;
        }

        /// <summary>
        /// Gives the item fixed text and registers it with its branch, which the layout and click
        /// tests rely on.
        /// </summary>
        static TimelineItem Item(TimelineBranch branch, ulong start, ulong end)
        {
            TimelineItem item = new TimelineItem(branch, start, end);
            item.Text = "call";
            branch.AddTimelineItem(item);
            return item;
        }

        [Fact]
        public void Timeline_LaysOutBranchesAndItemsByTime() => UiThread.Run(() =>
        {
            TimelineItem first, nested, last;
            TimelineControl timeline = Timeline(out first, out nested, out last);
            using (Show(timeline))
            {
                // StartTime is the earliest item start, 1000, and VisibleRange spans up to the
                // latest end: 11000 - 1000 = 10000.
                Assert.Equal(1000UL, timeline.StartTime);
                Assert.Equal(10000UL, timeline.VisibleRange);
                int rowStart = timeline.TitleWidth;
                double pixelsPerTick = timeline.RowWidth / 10000.0;

                // first starts at StartTime, so its offset is zero and it begins right at the
                // title column edge.
                Assert.Equal(rowStart, first.GetDrawRectangle().X);
                // nested starts 3000 - 1000 = 2000 ticks in; the ±1 pixel band absorbs rounding.
                Assert.InRange(nested.GetDrawRectangle().X, rowStart + (int)(2000 * pixelsPerTick) - 1, rowStart + (int)(2000 * pixelsPerTick) + 1);
                // last lasts 11000 - 4000 = 7000 ticks, so its width is about 7000 *
                // pixelsPerTick.
                Assert.InRange(last.GetDrawRectangle().Width, (int)(7000 * pixelsPerTick) - 1, (int)(7000 * pixelsPerTick) + 1);

                // Rows top to bottom: Thread 1, its sub-branch, Thread 2.
                Assert.True(first.Parent.Y < nested.Parent.Y && nested.Parent.Y < last.Parent.Y);
                // An item is drawn at the top of its branch's row.
                Assert.Equal(nested.Parent.Y, nested.GetDrawRectangle().Y);
                Assert.True(first.Parent.Y >= timeline.TimelineSectionTopSpace);
            }
        });

        [Fact]
        public void Timeline_DragZoomsToTheDraggedRange() => UiThread.Run(() =>
        {
            TimelineItem first, nested, last;
            MouseTimeline timeline = Timeline(out first, out nested, out last);
            using (Show(timeline))
            {
                // Drag from 30% to 50% of the row: 4000..6000.
                int x0 = timeline.TitleWidth + (int)(timeline.RowWidth * 0.3);
                int x1 = timeline.TitleWidth + (int)(timeline.RowWidth * 0.5);
                timeline.Drag(new Point(x0, 80), new Point(x1, 80));

                // The ±40 tick tolerance covers truncating the pixel positions to int.
                Assert.InRange((long)timeline.VisibleRangeStartTime, 3960, 4040);
                Assert.InRange((long)timeline.VisibleRange, 1960, 2040);
                // A selection pivot of -1 after mouse-up shows the drag selection was cleared once
                // the zoom applied.
                Assert.Equal(-1, timeline.EndSelectionPivot);
                timeline.Refresh();
                // first ends at 2000, before the new start of 4000, so once repainted it is not
                // visible.
                Assert.False(first.IsVisible);
                // last starts at 4000, the new left edge, so it is drawn at most a few pixels into
                // the row.
                Assert.InRange(last.GetDrawRectangle().X, timeline.TitleWidth, timeline.TitleWidth + 4);
            }
        });

        [Fact]
        public void Timeline_ClickOnItemRaisesItemClicked_ClickOnTitleRaisesBranchClicked() => UiThread.Run(() =>
        {
            TimelineItem first, nested, last;
            MouseTimeline timeline = Timeline(out first, out nested, out last);
            TimelineItem clicked = null;
            TimelineBranch branchClicked = null;
            timeline.TimelineItemClickedEvent += (s, item) => clicked = item;
            timeline.TimelineBranchClickedEvent += (s, branch) => branchClicked = branch;
            using (Show(timeline))
            {
                Rectangle rect = nested.GetDrawRectangle();
                Point middle = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                // Equal points make this a click in the middle of the item.
                timeline.Drag(middle, middle);
                Assert.Same(nested, clicked);
                Assert.True(nested.DrawOutline);

                // x of 10 targets the title column, and Y + 5 falls inside Thread 2's row, so the
                // click should hit that branch rather than an item.
                timeline.Drag(new Point(10, last.Parent.Y + 5), new Point(10, last.Parent.Y + 5));
                Assert.Same(last.Parent, branchClicked);
            }
        });

        [Fact]
        public void Timeline_ZoomStaysInsideTheFullRange() => UiThread.Run(() =>
        {
            TimelineItem first, nested, last;
            MouseTimeline timeline = Timeline(out first, out nested, out last);
            // A zero-length item at the very end of the trace, 11000, is the hardest case for
            // keeping the zoom window inside the range.
            TimelineItem instant = Item(last.Parent, 11000, 11000);
            using (Show(timeline))
            {
                // Zooming to a zero-length item at the end stops at the zoom limit, inside the range.
                timeline.ZoomIn(instant);
                // The window cannot shrink below 1 tick, and it is moved back to start at 10999 so
                // it ends at 11000 instead of running past the trace.
                Assert.Equal(1UL, timeline.VisibleRange);
                Assert.Equal(10999UL, timeline.VisibleRangeStartTime);

                // Zooming out past the whole trace stops at the full range.
                for (int i = 0; i < 80; i++)
                {
                    // Eighty wheel steps are far more than needed to reach full zoom-out, so the
                    // asserts check clamping, not a precise step size.
                    timeline.Wheel(timeline.TitleWidth + 5, -120);
                }
                Assert.Equal(1000UL, timeline.VisibleRangeStartTime);
                Assert.Equal(10000UL, timeline.VisibleRange);
            }
        });

        [Fact]
        public void Timeline_ItemOnPixelsAlreadyDrawnInItsRowIsSkipped() => UiThread.Run(() =>
        {
            TimelineControl timeline = new TimelineControl();
            TimelineBranch branch = new TimelineBranch(timeline);
            // At this range the 700-pixel form gives 10..20 far less than one pixel, so under
            // falls on pixels wide already covers.
            TimelineItem wide = Item(branch, 0, 1000000);
            TimelineItem under = Item(branch, 10, 20);
            // beside has the same times but its own sub-branch, and so its own row.
            TimelineItem beside = Item(new TimelineBranch(branch), 10, 20);
            branch.AddSubBranch(beside.Parent);
            timeline.AddBranch(branch);
            using (Show(timeline))
            {
                Assert.True(wide.IsVisible);
                // Same row and already-drawn pixels: under is skipped, while beside in the other
                // row is still drawn.
                Assert.False(under.IsVisible);
                Assert.True(beside.IsVisible);
            }
        });

        /// <summary>
        /// Hands back the tab implementation so tests can reach the generated grid through
        /// GetTabControl.
        /// </summary>
        static TraceView TraceViewWith(string tab, List<object> calls, out TraceViewDefaultTabImpl tabs)
        {
            TraceView view = new TraceView();
            tabs = new TraceViewDefaultTabImpl();
            view.APITraceTab = tabs;
            view.AddAPITraceView(tab, calls);
            return view;
        }

        // Frame (collapsed, with Draw under it and Clear under Draw), then Present.
        static List<object> TreeCalls()
        {
            TreeCellValueType root = new TreeCellValueType();
            TreeCellValueType frame = Node("Frame", root);
            List<object> calls = new List<object>();
            calls.Add(new Call { Tree = frame, Index = 0, Result = "S_OK" });
            TreeCellValueType draw = Node("Draw", frame);
            calls.Add(new Call { Tree = draw, Index = 1, Result = "S_OK" });
            calls.Add(new Call { Tree = Node("Clear", draw), Index = 2, Result = "S_OK" });
            // Present is the only call with E_FAIL, so reading that value proves the right row and
            // column were found.
            calls.Add(new Call { Tree = Node("Present", root), Index = 3, Result = "E_FAIL" });
            return calls;
        }

        [Fact]
        public void TraceView_BuildsColumnsAndRowsFromAttributes() => UiThread.Run(() =>
        {
            TraceViewDefaultTabImpl tabs;
            TraceView view = TraceViewWith("Thread 1", TreeCalls(), out tabs);
            using (Show(view))
            {
                // Tab 0 is the one added by TraceViewWith; its control is the grid built from the
                // Call attributes.
                TraceViewDataGridView grid = (TraceViewDataGridView)tabs.GetTabControl(0);
                Assert.Equal("Thread 1", tabs.GetTabText(0));

                // The tree column first, then by ColumnIndex; hidden and plain properties get none.
                List<string> headers = new List<string>();
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    headers.Add(column.HeaderText);
                }
                Assert.Equal(new[] { "Tree", "Index", "Result" }, headers);
                Assert.IsType<TreeDataGridViewColumn>(grid.Columns[0]);
                Assert.Equal(0, grid.TreeColumnIndex);

                // The collapsed Frame hides its two calls.
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("Present", grid[0, 1].Value.ToString());
                // Column 2 is Result, because Index sits between it and the tree column.
                Assert.Equal("E_FAIL", grid[2, 1].Value);
            }
        });

        [Fact]
        public void TraceView_SearchFindsCallInsideCollapsedNode() => UiThread.Run(() =>
        {
            TraceViewDefaultTabImpl tabs;
            List<object> calls = TreeCalls();
            TraceView view = TraceViewWith("Thread 1", calls, out tabs);
            using (Show(view))
            {
                // The search text box has to be laid out with a width before a search is run.
                Assert.True(view.Panel2.Controls.OfType<ToolStrip>().Single().Items["toolStripTextBox"].Width > 0);
                // The lower-case query still has to find Clear.
                view.StartSearch("clear");

                TraceViewDataGridView grid = (TraceViewDataGridView)tabs.GetTabControl(0);
                // calls[2] is the Clear call, two levels below Frame.
                Assert.Same(calls[2], view.SelectedAPITraceObject);
                Assert.True(((Call)calls[0]).Tree.Expanded);
                // Showing Clear means opening both Frame and Draw, so the rows become Frame, Draw,
                // Clear, Present and the selected row is 2.
                Assert.Equal(4, grid.RowCount);
                Assert.Equal(2, grid.SelectedRows[0].Index);
            }
        });

        [Fact]
        public void TraceView_SelectingRowRaisesSelectedApiChanged() => UiThread.Run(() =>
        {
            TraceViewDefaultTabImpl tabs;
            List<object> calls = new List<object> { new FlatCall { Name = "Draw" }, new FlatCall { Name = "Present" } };
            TraceView view = TraceViewWith("Thread 1", calls, out tabs);
            TraceViewSelectedAPIEventArgs selected = null;
            view.SelectedAPIChanged += (s, e) => selected = e;
            using (Show(view))
            {
                // Selects the second row of the tab named Thread 1; the event should report tab
                // index 0, row 1 and that row's object.
                view.SelectApiTraceCall("Thread 1", 1);

                Assert.NotNull(selected);
                Assert.Equal(0, selected.TraceIndex);
                Assert.Equal(1, selected.SelectedAPIIndex);
                Assert.Same(calls[1], selected.ItemEntry);
            }
        });

        [Fact]
        public void TraceView_SelectedRowZoomsTimelineToItsItem() => UiThread.Run(() =>
        {
            TraceViewDefaultTabImpl tabs;
            List<object> calls = new List<object> { new FlatCall { Name = "Clear" }, new FlatCall { Name = "Draw" }, new FlatCall { Name = "Present" } };
            TraceView view = new TraceView();
            view.AutoSyncTimeline = TimelineAutoSyncMode.ZoomTimelineItem;
            TimelineBranch thread = new TimelineBranch(view.Timeline);
            thread.Text = "Thread 1";
            TimelineBranch calls0 = new TimelineBranch(thread);
            for (int i = 0; i < calls.Count; i++)
            {
                // Call i becomes an item spanning [i*1000, i*1000+1000]; Tag links the item to its
                // row object so the view can find the item from a selected row.
                Item(calls0, (ulong)(i * 1000), (ulong)(i * 1000 + 1000)).Tag = calls[i];
            }
            thread.AddSubBranch(calls0);
            view.Timeline.AddBranch(thread);
            tabs = new TraceViewDefaultTabImpl();
            view.APITraceTab = tabs;
            view.AddAPITraceView("Thread 1", calls);
            using (Show(view))
            {
                // Row 1 maps to the item 1000..2000.
                view.SelectApiTraceCall("Thread 1", 1);

                // The zoomed window adds a 10% margin on each side of the 1000-tick item: 1000 -
                // 100 = 900, 1000 + 2 * 100 = 1200.
                Assert.Equal(900UL, view.Timeline.VisibleRangeStartTime);
                Assert.Equal(1200UL, view.Timeline.VisibleRange);
                Assert.True(calls0.TimelineItems[1].DrawOutline);
            }
        });

        [Fact]
        public void TraceView_SecondTreeColumnIsRefused() => UiThread.Run(() =>
        {
            TraceView view = new TraceView();
            // AddAPITraceView throws a plain Exception before any view is shown, which is why the
            // form is never created here.
            System.Exception error = Assert.Throws<System.Exception>(() => view.AddAPITraceView("t", new List<object> { new TwoTrees() }));
            Assert.Contains("Only one tree view column", error.Message);
        });
    }
}
