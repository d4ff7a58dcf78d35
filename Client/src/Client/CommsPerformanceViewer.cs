/*
 * Shows the comms timing records as one list row per command. Every UpdateView rebuilds the whole
 * list from CommsPerformanceSystem, and both toolbar buttons call it after their own action.
 */
using System;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Lists the timing CommsPerformanceSystem keeps for every command sent to the server: the
    /// URL, the window that sent it, the round trip, the client-side work and callback times and
    /// what the server reported about it. Refresh reads the list again; Clear empties it.
    /// </summary>
    public class CommsPerformanceViewer : FeatureViewer
    {
        private ToolStrip toolStrip;
        private ToolStripButton refreshButton;
        private ToolStripButton clearButton;
        private ListView timingList;

        public CommsPerformanceViewer()
        {
            InitializeComponent();
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // BeginUpdate and EndUpdate hold off repainting while every row is replaced.
            timingList.BeginUpdate();
            timingList.Items.Clear();
            for (int i = 0; i < CommsPerformanceSystem.Instance.GetTimingCount(); ++i)
            {
                CommandTiming timing = CommsPerformanceSystem.Instance.GetTiming(i);
                ListViewItem item = new ListViewItem(timing.m_strCommand);
                item.SubItems.Add(timing.m_strSourceWindowName);
                item.SubItems.Add(Milliseconds(timing.m_SentToServer, timing.m_ReturnedFromServer));
                item.SubItems.Add(Milliseconds(timing.m_InternalMessageWorkStart, timing.m_InternalMessageWorkEnd));
                item.SubItems.Add(Milliseconds(timing.m_CallbackStartTime, timing.m_CallbackEndTime));
                item.SubItems.Add(timing.m_nDataManagerID.ToString());
                // The server-side columns stay blank when m_bFound is false for the record.
                item.SubItems.Add(timing.m_bFound ? timing.m_nRequestID.ToString() : string.Empty);
                item.SubItems.Add(timing.m_bFound ? timing.m_uResponseSize.ToString() : string.Empty);
                // Transfer time is shown to three decimals, while the other times are shown to
                // one.
                item.SubItems.Add(timing.m_bFound ? timing.m_fSharedMemoryTransferTime.ToString("F3") : string.Empty);
                item.SubItems.Add(timing.m_bFound ? timing.m_nServerLoading.ToString() : string.Empty);
                timingList.Items.Add(item);
            }
            timingList.EndUpdate();
            return true;
        }

        /// <summary>
        /// An interval that has not both ended and started is shown empty.
        /// </summary>
        private static string Milliseconds(DateTime start, DateTime end)
        {
            // An unset end (DateTime.MinValue) falls below any set start and so also yields blank.
            // Otherwise a 250 ms gap reads "250.0".
            if (start == DateTime.MinValue || end < start)
            {
                return string.Empty;
            }
            return (end - start).TotalMilliseconds.ToString("F1");
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            string errorMessage;
            UpdateView(out errorMessage);
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            // The store is emptied first so that the refreshed list comes back empty.
            CommsPerformanceSystem.Instance.ClearAllTimingCommands();
            string errorMessage;
            UpdateView(out errorMessage);
        }

        private void InitializeComponent()
        {
            this.toolStrip = new ToolStrip();
            this.refreshButton = new ToolStripButton();
            this.clearButton = new ToolStripButton();
            this.timingList = new ListView();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.refreshButton, this.clearButton });
            this.toolStrip.Name = "toolStrip";
            // 
            // refreshButton
            // 
            this.refreshButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Text = "Refresh";
            this.refreshButton.Click += new EventHandler(this.RefreshButton_Click);
            // 
            // clearButton
            // 
            this.clearButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.clearButton.Name = "clearButton";
            this.clearButton.Text = "Clear";
            this.clearButton.Click += new EventHandler(this.ClearButton_Click);
            // 
            // timingList
            // 
            this.timingList.Columns.Add("Command", 300);
            this.timingList.Columns.Add("Window", 120);
            this.timingList.Columns.Add("Round Trip (ms)", 90);
            this.timingList.Columns.Add("Processing (ms)", 90);
            this.timingList.Columns.Add("Callback (ms)", 80);
            this.timingList.Columns.Add("Data Manager", 80);
            this.timingList.Columns.Add("Request ID", 70);
            this.timingList.Columns.Add("Response Size", 80);
            this.timingList.Columns.Add("Transfer (ms)", 80);
            this.timingList.Columns.Add("Server Loading", 80);
            this.timingList.Dock = DockStyle.Fill;
            this.timingList.FullRowSelect = true;
            this.timingList.Name = "timingList";
            this.timingList.View = View.Details;
            // 
            // CommsPerformanceViewer
            // 
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.timingList);
            this.Controls.Add(this.toolStrip);
            this.Name = "CommsPerformanceViewer";
            this.TabText = "Comms Performance";
            this.Text = "Comms Performance";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
