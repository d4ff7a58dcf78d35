// Stand-in for a DockPanelSuite 3.x docking theme. DockPanelSuite 3.1.1 shows no content until
// DockPanel.Theme is set, and no served package holds a theme, so this plain one fills every factory
// of its Extender: document and tool-window tabs that show each content's TabText and switch on a
// click, tool-window captions with the pane's caption text, splitters, an outline while dragging and
// the dock indicators. Auto-hide strips stay zero-height.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace StubLibraries.DockingTheme
{
    public class StandInTheme : ThemeBase
    {
        public StandInTheme()
        {
            ColorPalette = new DockPanelColorPalette(new Palette());
            Factories factories = new Factories();
            Extender.DockPaneFactory = factories;
            Extender.DockPaneSplitterControlFactory = factories;
            Extender.WindowSplitterControlFactory = factories;
            Extender.FloatWindowFactory = factories;
            Extender.DockWindowFactory = factories;
            Extender.DockPaneCaptionFactory = factories;
            Extender.DockPaneStripFactory = factories;
            Extender.AutoHideStripFactory = factories;
            Extender.AutoHideWindowFactory = factories;
            Extender.PaneIndicatorFactory = factories;
            Extender.PanelIndicatorFactory = factories;
            Extender.DockOutlineFactory = factories;
            Extender.DockIndicatorFactory = factories;
        }

        /// <summary>
        /// The library's own parts may read the theme's palette: it holds the system colours that
        /// the parts below paint with.
        /// </summary>
        private class Palette : IPaletteFactory
        {
            public void Initialize(DockPanelColorPalette palette)
            {
                palette.MainWindowActive.Background = SystemColors.AppWorkspace;
                palette.ToolWindowCaptionActive.Background = SystemColors.ActiveCaption;
                palette.ToolWindowCaptionActive.Text = SystemColors.ActiveCaptionText;
                palette.ToolWindowCaptionInactive.Background = SystemColors.InactiveCaption;
                palette.ToolWindowCaptionInactive.Text = SystemColors.InactiveCaptionText;
                palette.TabSelectedActive.Background = SystemColors.Window;
                palette.TabSelectedActive.Text = SystemColors.WindowText;
                palette.TabUnselected.Background = SystemColors.Control;
                palette.TabUnselected.Text = SystemColors.ControlText;
            }
        }

        private class Factories : DockPanelExtender.IDockPaneFactory, DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IFloatWindowFactory,
            DockPanelExtender.IDockWindowFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IAutoHideStripFactory,
            DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory, DockPanelExtender.IDockOutlineFactory,
            DockPanelExtender.IDockIndicatorFactory
        {
            public DockPane CreateDockPane(IDockContent content, DockState visibleState, bool show)
            {
                return new Pane(content, visibleState, show);
            }

            public DockPane CreateDockPane(IDockContent content, FloatWindow floatWindow, bool show)
            {
                return new Pane(content, floatWindow, show);
            }

            public DockPane CreateDockPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show)
            {
                return new Pane(content, previousPane, alignment, proportion, show);
            }

            public DockPane CreateDockPane(IDockContent content, Rectangle floatWindowBounds, bool show)
            {
                return new Pane(content, floatWindowBounds, show);
            }

            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane)
            {
                return new DockPane.SplitterControlBase(pane);
            }

            public SplitterBase CreateSplitterControl(ISplitterHost host)
            {
                return new WindowSplitter(host);
            }

            public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
            {
                return new Float(dockPanel, pane);
            }

            public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
            {
                return new Float(dockPanel, pane, bounds);
            }

            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState)
            {
                return new Window(dockPanel, dockState);
            }

            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane)
            {
                return new Caption(pane);
            }

            public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
            {
                return new Strip(pane);
            }

            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                return new AutoHideStrip(panel);
            }

            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel)
            {
                return new DockPanel.AutoHideWindowControl(panel);
            }

            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme)
            {
                return new Indicator(DockStyle.Fill);
            }

            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme)
            {
                return new Indicator(style);
            }

            public DockOutlineBase CreateDockOutline()
            {
                return new Outline();
            }

            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler)
            {
                return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
            }
        }

        private class Pane : DockPane
        {
            public Pane(IDockContent content, DockState visibleState, bool show)
                : base(content, visibleState, show)
            {
            }

            public Pane(IDockContent content, FloatWindow floatWindow, bool show)
                : base(content, floatWindow, show)
            {
            }

            public Pane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show)
                : base(content, previousPane, alignment, proportion, show)
            {
            }

            public Pane(IDockContent content, Rectangle floatWindowBounds, bool show)
                : base(content, floatWindowBounds, show)
            {
            }
        }

        private class Float : FloatWindow
        {
            public Float(DockPanel dockPanel, DockPane pane)
                : base(dockPanel, pane)
            {
            }

            public Float(DockPanel dockPanel, DockPane pane, Rectangle bounds)
                : base(dockPanel, pane, bounds)
            {
            }
        }

        private class Window : DockWindow
        {
            public Window(DockPanel dockPanel, DockState dockState)
                : base(dockPanel, dockState)
            {
            }
        }

        /// <summary>
        /// The bar between a dock window and the document area; dragging it resizes the window.
        /// </summary>
        private class WindowSplitter : SplitterBase
        {
            private readonly ISplitterHost host;

            public WindowSplitter(ISplitterHost host)
            {
                this.host = host;
                BackColor = SystemColors.ControlDark;
            }

            protected override int SplitterSize
            {
                get { return host.DockPanel.Theme.Measures.SplitterSize; }
            }

            protected override void StartDrag()
            {
                host.DockPanel.BeginDrag(host, host.DragControl.RectangleToScreen(Bounds));
            }
        }

        /// <summary>
        /// Caption of a tool-window pane: the pane's caption text on the active or inactive colour.
        /// </summary>
        private class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane)
                : base(pane)
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            }

            protected override int MeasureHeight()
            {
                return Font.Height + 6;
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            /// <summary>
            /// Only the caption text is drawn: unlike the library's own captions, this one has no
            /// close, auto-hide or options buttons.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                bool active = DockPane.IsActivated;
                e.Graphics.Clear(active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle,
                    active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        /// <summary>
        /// One tab per content, left to right, each as wide as its TabText. A tool-window pane with a
        /// single content shows no tabs (its caption names it).
        /// </summary>
        private class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane)
                : base(pane)
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            }

            protected override int MeasureHeight()
            {
                if (Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1)
                {
                    return 0;
                }
                return Font.Height + 8;
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            /// <summary>
            /// This only repaints; the library's own strips scroll an off-screen tab into view or
            /// list it in an overflow menu, while here tabs past the right edge are clipped.
            /// </summary>
            protected override void EnsureTabVisible(IDockContent content)
            {
                Invalidate();
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                LayoutTabs();
                return tab.Rectangle ?? Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                LayoutTabs();
                for (int i = 0; i < Tabs.Count; i++)
                {
                    if (Tabs[i].Rectangle.HasValue && Tabs[i].Rectangle.Value.Contains(point))
                    {
                        return i;
                    }
                }
                return -1;
            }

            /// <summary>
            /// The pane and the tab at index, in screen coordinates: where a dragged content would go.
            /// </summary>
            public override GraphicsPath GetOutline(int index)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(DockPane.RectangleToScreen(DockPane.DisplayingRectangle));
                LayoutTabs();
                if (index >= 0 && index < Tabs.Count && Tabs[index].Rectangle.HasValue)
                {
                    path.AddRectangle(RectangleToScreen(Tabs[index].Rectangle.Value));
                }
                return path;
            }

            /// <summary>
            /// Tabs are drawn with text only and no close button, unlike the document tabs of the
            /// library's own themes.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                LayoutTabs();
                e.Graphics.Clear(SystemColors.ControlDark);
                foreach (Tab tab in Tabs)
                {
                    bool selected = tab.Content == DockPane.ActiveContent;
                    Rectangle bounds = tab.Rectangle.Value;
                    e.Graphics.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.Control, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, Font, bounds,
                        selected ? SystemColors.WindowText : SystemColors.ControlText,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
                }
            }

            private void LayoutTabs()
            {
                int x = 2;
                foreach (Tab tab in Tabs)
                {
                    int width = TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? string.Empty, Font).Width + 16;
                    tab.Rectangle = new Rectangle(x, 2, width, Height - 2);
                    x += width;
                }
            }
        }

        private class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel)
                : base(panel)
            {
            }

            protected override int MeasureHeight()
            {
                return 0;
            }

            /// <summary>
            /// The panel lays this strip over its whole area and hides the middle with an empty
            /// Region, which Mono does not honour; with no tabs to show the strip keeps no size.
            /// </summary>
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                base.SetBoundsCore(x, y, 0, 0, specified);
            }

            /// <summary>
            /// With no tabs, an auto-hidden content cannot be brought out by clicking the strip,
            /// unlike the library's own themes, whose strips show a tab per auto-hide content.
            /// </summary>
            protected override IDockContent HitTest(Point point)
            {
                return null;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// A square on a dock indicator: an arrow towards its side (a filled square for Fill). The pane
        /// indicator is one square for Fill with its four neighbours drawn around it.
        /// </summary>
        private class Indicator : Control, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator
        {
            private const int Cell = 32;
            private readonly DockStyle style;

            public Indicator(DockStyle style)
            {
                this.style = style;
                Size = style == DockStyle.Fill ? new Size(Cell * 3, Cell * 3) : new Size(Cell, Cell);
                BackColor = SystemColors.Control;
                if (style == DockStyle.Fill)
                {
                    Region = new Region(DisplayingGraphicsPath);
                }
            }

            public DockStyle Status { get; set; }

            public GraphicsPath DisplayingGraphicsPath
            {
                get
                {
                    GraphicsPath path = new GraphicsPath();
                    foreach (DockStyle cell in new[] { DockStyle.Fill, DockStyle.Left, DockStyle.Right, DockStyle.Top, DockStyle.Bottom })
                    {
                        path.AddRectangle(CellBounds(cell));
                    }
                    return path;
                }
            }

            public DockStyle HitTest(Point pt)
            {
                if (!Visible)
                {
                    return DockStyle.None;
                }
                Point client = PointToClient(pt);
                if (style != DockStyle.Fill)
                {
                    return ClientRectangle.Contains(client) ? style : DockStyle.None;
                }
                foreach (DockStyle cell in new[] { DockStyle.Fill, DockStyle.Left, DockStyle.Right, DockStyle.Top, DockStyle.Bottom })
                {
                    if (CellBounds(cell).Contains(client))
                    {
                        return cell;
                    }
                }
                return DockStyle.None;
            }

            private Rectangle CellBounds(DockStyle cell)
            {
                if (style != DockStyle.Fill)
                {
                    return new Rectangle(0, 0, Cell, Cell);
                }
                switch (cell)
                {
                    case DockStyle.Left: return new Rectangle(0, Cell, Cell, Cell);
                    case DockStyle.Right: return new Rectangle(Cell * 2, Cell, Cell, Cell);
                    case DockStyle.Top: return new Rectangle(Cell, 0, Cell, Cell);
                    case DockStyle.Bottom: return new Rectangle(Cell, Cell * 2, Cell, Cell);
                    default: return new Rectangle(Cell, Cell, Cell, Cell);
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                foreach (DockStyle cell in style == DockStyle.Fill
                    ? new[] { DockStyle.Fill, DockStyle.Left, DockStyle.Right, DockStyle.Top, DockStyle.Bottom }
                    : new[] { style })
                {
                    Rectangle bounds = CellBounds(cell);
                    e.Graphics.FillRectangle(cell == Status ? SystemBrushes.Highlight : SystemBrushes.Window, bounds);
                    e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    Point c = new Point(bounds.X + Cell / 2, bounds.Y + Cell / 2);
                    Rectangle glyph = new Rectangle(c.X - 8, c.Y - 8, 16, 16);
                    switch (cell)
                    {
                        case DockStyle.Left: glyph.Width = 6; break;
                        case DockStyle.Right: glyph.X += 10; glyph.Width = 6; break;
                        case DockStyle.Top: glyph.Height = 6; break;
                        case DockStyle.Bottom: glyph.Y += 10; glyph.Height = 6; break;
                    }
                    e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, glyph);
                }
            }
        }

        /// <summary>
        /// A translucent form over the place where the dragged content would land.
        /// </summary>
        private class Outline : DockOutlineBase
        {
            private OutlineForm form;

            protected override void OnShow()
            {
                Rectangle bounds;
                DockPane pane = DockTo as DockPane;
                DockPanel panel = DockTo as DockPanel;
                if (pane != null)
                {
                    bounds = Dock == DockStyle.Fill
                        ? Rectangle.Round(pane.TabStripControl.GetOutline(ContentIndex)?.GetBounds() ?? pane.RectangleToScreen(pane.ClientRectangle))
                        : Side(pane.RectangleToScreen(pane.ClientRectangle), Dock);
                }
                else if (panel != null)
                {
                    bounds = Side(panel.RectangleToScreen(FlagFullEdge ? panel.DockArea : panel.DocumentWindowBounds), Dock);
                }
                else
                {
                    bounds = FloatWindowBounds;
                }

                if (form == null)
                {
                    form = new OutlineForm();
                }
                form.Bounds = bounds;
                form.Show();
            }

            protected override void OnClose()
            {
                if (form != null)
                {
                    form.Dispose();
                    form = null;
                }
            }

            private static Rectangle Side(Rectangle area, DockStyle dock)
            {
                switch (dock)
                {
                    case DockStyle.Left: return new Rectangle(area.X, area.Y, area.Width / 2, area.Height);
                    case DockStyle.Right: return new Rectangle(area.X + area.Width / 2, area.Y, area.Width - area.Width / 2, area.Height);
                    case DockStyle.Top: return new Rectangle(area.X, area.Y, area.Width, area.Height / 2);
                    case DockStyle.Bottom: return new Rectangle(area.X, area.Y + area.Height / 2, area.Width, area.Height - area.Height / 2);
                    default: return area;
                }
            }
        }

        private class OutlineForm : Form
        {
            public OutlineForm()
            {
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.Manual;
                ShowInTaskbar = false;
                TopMost = true;
                BackColor = SystemColors.Highlight;
                Opacity = 0.5;
            }

            protected override bool ShowWithoutActivation
            {
                get { return true; }
            }
        }
    }
}
