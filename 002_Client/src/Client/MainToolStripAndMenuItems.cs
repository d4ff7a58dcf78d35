using System;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// The main tool strip and its menu items: connect and disconnect, and the application's time
    /// (play, pause, slower, faster). Each command has a button and a menu item that are enabled
    /// together.
    /// </summary>
    public class MainToolStripAndMenuItems
    {
        private ToolStrip toolStrip = new ToolStrip();
        private ToolStripMenuItem connectionMenu = new ToolStripMenuItem("&Connection");
        private ToolStripMenuItem timeMenu = new ToolStripMenuItem("&Time");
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

        public MainToolStripAndMenuItems()
        {
            Instance = this;
            toolStrip.Name = "MainToolStrip";
            connectItems = AddCommand(connectionMenu, "&Connect...", null, Connect_Click);
            disconnectItems = AddCommand(connectionMenu, "&Disconnect", null, Disconnect_Click);
            toolStrip.Items.Add(new ToolStripSeparator());
            playItems = AddCommand(timeMenu, "&Play", Properties.Resources.Play_blue_24, Play_Click);
            pauseItems = AddCommand(timeMenu, "P&ause", Properties.Resources.Pause_blue_24, Pause_Click);
            slowerItems = AddCommand(timeMenu, "&Slower", Properties.Resources.Rewind_blue_24, Slower_Click);
            fasterItems = AddCommand(timeMenu, "&Faster", Properties.Resources.Forward_blue_24, Faster_Click);
            toolStrip.Items.Add(speedLabel);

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
            return new ToolStripMenuItem[] { connectionMenu, timeMenu };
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

        private void Faster_Click(object sender, EventArgs e)
        {
            ShowSpeed(TimeControlManager.Instance.IncrementSpeed());
        }
    }
}
