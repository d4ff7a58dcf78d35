using System;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// The main tool strip and its menu items: connect and disconnect, the application's time
    /// (play, pause, slower, faster) and the viewers that ClientWindowManager opens. Each command
    /// has a button and a menu item that are enabled together.
    /// </summary>
    public class MainToolStripAndMenuItems
    {
        private ToolStrip toolStrip = new ToolStrip();
        private ToolStripMenuItem connectionMenu = new ToolStripMenuItem("&Connection");
        private ToolStripMenuItem timeMenu = new ToolStripMenuItem("&Time");
        private ToolStripMenuItem viewersMenu = new ToolStripMenuItem("&Viewers");
        private ToolStripTextBox searchBox = new ToolStripTextBox();
        private ToolStripLabel speedLabel = new ToolStripLabel();

        // Each command's button and menu item.
        private ToolStripItem[] connectItems;
        private ToolStripItem[] disconnectItems;
        private ToolStripItem[] playItems;
        private ToolStripItem[] pauseItems;
        private ToolStripItem[] slowerItems;
        private ToolStripItem[] fasterItems;

        // The viewers' buttons and menu items, usable while the application is paused.
        private List<ToolStripItem> viewerItems = new List<ToolStripItem>();

        public MainToolStripAndMenuItems(ClientWindowManager owner)
        {
            Instance = this;
            toolStrip.Name = "MainToolStrip";
            // Rows instead of an overflow list, which Mono lays out over the strip's first items.
            toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            connectItems = AddCommand(connectionMenu, "&Connect...", null, Connect_Click);
            disconnectItems = AddCommand(connectionMenu, "&Disconnect", null, Disconnect_Click);
            toolStrip.Items.Add(new ToolStripSeparator());
            playItems = AddCommand(timeMenu, "&Play", Properties.Resources.Play_blue_24, Play_Click);
            pauseItems = AddCommand(timeMenu, "P&ause", Properties.Resources.Pause_blue_24, Pause_Click);
            slowerItems = AddCommand(timeMenu, "&Slower", Properties.Resources.Rewind_blue_24, Slower_Click);
            fasterItems = AddCommand(timeMenu, "&Faster", Properties.Resources.Forward_blue_24, Faster_Click);
            toolStrip.Items.Add(speedLabel);
            toolStrip.Items.Add(new ToolStripSeparator());
            viewerItems.AddRange(AddCommand(viewersMenu, "Frame &Capture", Properties.Resources.FrameCapture_blue_24, (sender, e) => owner.OpenFrameCaptureWindow()));
            viewerItems.AddRange(AddCommand(viewersMenu, "Frame &Debugger", Properties.Resources.Magnify_blue_24, (sender, e) => owner.OpenDebuggerWindow()));
            viewerItems.AddRange(AddCommand(viewersMenu, "Frame &Profiler", Properties.Resources.Graph_blue_24, (sender, e) => owner.Profile()));
            viewerItems.AddRange(AddCommand(viewersMenu, "&API Trace", Properties.Resources.CPU_blue_24, (sender, e) => owner.OpenTraceView(eTraceType.API, false)));
            viewerItems.AddRange(AddCommand(viewersMenu, "&GPU Trace", Properties.Resources.Database_blue_24, (sender, e) => owner.OpenTraceView(eTraceType.GPU, false)));
            viewerItems.AddRange(AddCommand(viewersMenu, "&Linked Trace", Properties.Resources.LinkedTrace_blue_24, (sender, e) => owner.OpenTraceView(eTraceType.Linked, false)));
            viewerItems.AddRange(AddCommand(viewersMenu, "Trace from &Server...", Properties.Resources.DocumentImport, (sender, e) => owner.OpenTraceView(eTraceType.Linked, true)));
            viewerItems.Add(viewersMenu.DropDownItems.Add("A&uto-captured Trace", null, (sender, e) => owner.OpenTraceView(eTraceType.AutoCapture, false)));
            viewerItems.AddRange(AddCommand(viewersMenu, "T&hread Trace", Properties.Resources.Art_blue_24, (sender, e) => owner.OpenThreadVisualizationWindow()));
            // The shader analyzer compiles on this machine, and the comms list is the client's own.
            AddCommand(viewersMenu, "Shader A&nalyzer", Properties.Resources.ShaderAnalyzer, (sender, e) => owner.OpenShaderAnalyzerWindow());
            AddCommand(viewersMenu, "C&omms Performance", Properties.Resources.Gear_blue_24, (sender, e) => owner.OpenCommsPerformanceWindow());
            // Searches every open trace view.
            searchBox.ToolTipText = "Search the traces";
            // Mono lays a tool strip text box out at its text box's preferred width, which is 0 there.
            searchBox.TextBox.MinimumSize = new Size(100, 0);
            searchBox.KeyDown += SearchBox_KeyDown;
            toolStrip.Items.Add(searchBox);

            Enable(false, string.Empty);
            SetConnected(false);
            OnPause(new PauseEventArgs(TimeControlStateValue.Disabled, TimeControlStateValue.Disabled));
        }

        /// <summary>
        /// The main window's tool strip and menu items.
        /// </summary>
        public static MainToolStripAndMenuItems Instance { get; private set; }

        public ToolStrip GetToolStrip()
        {
            return toolStrip;
        }

        public ToolStripMenuItem[] GetMenuItems()
        {
            return new ToolStripMenuItem[] { connectionMenu, timeMenu, viewersMenu };
        }

        /// <summary>
        /// Enables the viewers' commands, which need a paused application.
        /// </summary>
        public void Enable(bool enabled, string api)
        {
            foreach (ToolStripItem item in viewerItems)
            {
                item.Enabled = enabled;
            }
        }

        public void SetConnected(bool connected)
        {
            SetEnabled(connectItems, !connected);
            SetEnabled(disconnectItems, connected);
        }

        /// <summary>
        /// Follows the time control state: Play while paused; Pause, slower and faster while
        /// playing; none of them otherwise.
        /// </summary>
        public void OnPause(PauseEventArgs e)
        {
            bool playing = e.NewState == TimeControlStateValue.Playing;
            SetEnabled(playItems, e.NewState == TimeControlStateValue.Paused);
            SetEnabled(pauseItems, playing);
            SetEnabled(slowerItems, playing);
            SetEnabled(fasterItems, playing);
            ShowSpeed(TimeControlManager.Instance.Speed);
        }

        /// <summary>
        /// Disables Pause while the application steps to its next capture.
        /// </summary>
        public void DisablePauseButton()
        {
            SetEnabled(pauseItems, false);
        }

        /// <summary>
        /// Adds a command as a button and as an item of the menu.
        /// </summary>
        private ToolStripItem[] AddCommand(ToolStripMenuItem menu, string text, Image image, EventHandler onClick)
        {
            ToolStripButton button = new ToolStripButton(text.Replace("&", string.Empty), image, onClick);
            button.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            toolStrip.Items.Add(button);
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text, image, onClick);
            menu.DropDownItems.Add(menuItem);
            return new ToolStripItem[] { button, menuItem };
        }

        private void SetEnabled(ToolStripItem[] items, bool enabled)
        {
            foreach (ToolStripItem item in items)
            {
                item.Enabled = enabled;
            }
        }

        private void ShowSpeed(float speed)
        {
            speedLabel.Text = "Speed: " + speed.ToString(CultureInfo.InvariantCulture) + "x";
        }

        private void Connect_Click(object sender, EventArgs e)
        {
            using (ConnectionDialog dialog = new ConnectionDialog())
            {
                if (dialog.ShowDialog(MainForm.Instance) == DialogResult.OK)
                {
                    ConnectionManager.Instance.Connect();
                }
            }
        }

        private void Disconnect_Click(object sender, EventArgs e)
        {
            ConnectionManager.Instance.Disconnect();
        }

        private void Play_Click(object sender, EventArgs e)
        {
            TimeControlManager.Instance.Play();
        }

        private void Pause_Click(object sender, EventArgs e)
        {
            TimeControlManager.Instance.Pause();
        }

        private void Slower_Click(object sender, EventArgs e)
        {
            ShowSpeed(TimeControlManager.Instance.DecrementSpeed());
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                TraceViewManager.Instance.SearchTraces(searchBox.Text);
            }
        }

        private void Faster_Click(object sender, EventArgs e)
        {
            ShowSpeed(TimeControlManager.Instance.IncrementSpeed());
        }
    }
}
