/*
 * InitializeView registers one string command for the feature's Url with the data manager.
 * UpdateView points the manager at the current draw call and asks it to refresh, and the manager
 * then calls DataManagerCallback, which rebuilds the list from that command's XML reply. Column
 * headers come from the first Slot's child element names. Each row keeps Path/Index in its Tag,
 * which the double-click handler turns into a feature path.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Client
{
    /// <summary>
    /// Lists the resources bound to a stage's slots for the current draw call (all or active
    /// textures, UAVs), one row per Slot element of the feature's XML, in the slot layout the
    /// Resources panel reads. A double click opens the slot's resource, found by the path
    /// &lt;feature Url without its last part&gt;/&lt;Path&gt;/&lt;Index&gt;, in a modal picture viewer.
    /// </summary>
    public class ShadersSlotViewer : FeatureViewer
    {
        private StringCommand slotListCommand;
        private ListView slotList;

        public ShadersSlotViewer()
        {
            InitializeComponent();
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            slotListCommand = m_DataManager.AddStringCommand(ServerFeature.Url, true, TabText, false);
            return true;
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();
            return true;
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            // A reply for any draw call but the current one is dropped, leaving the list as it
            // was.
            if (!DataIsFromCurrentDC())
            {
                return;
            }

            slotList.BeginUpdate();
            slotList.Items.Clear();
            // Columns are rebuilt from nothing because the loop below adds value columns only
            // while the list holds just the Slot column.
            slotList.Columns.Clear();
            slotList.Columns.Add("Slot", 60);
            XmlDocument document = new XmlDocument();
            try
            {
                // A failed command loads an empty string, which LoadXml rejects, so the catch
                // shows the command's ErrorString rather than the parse message.
                document.LoadXml(slotListCommand.Result ? slotListCommand.ReturnString : string.Empty);
                foreach (XmlNode slot in document.SelectNodes("//Slot"))
                {
                    // Only the first Slot names the columns; later slots fill subitems in their
                    // own child order, so they line up only when every Slot has the same children.
                    if (slotList.Columns.Count == 1)
                    {
                        foreach (XmlNode value in slot.ChildNodes)
                        {
                            slotList.Columns.Add(value.Name, 90);
                        }
                    }
                    ListViewItem item = new ListViewItem(slot.Attributes["Index"].Value);
                    foreach (XmlNode value in slot.ChildNodes)
                    {
                        item.SubItems.Add(value.InnerText);
                    }
                    // Path "PS/Textures" and Index "3" give the Tag "PS/Textures/3".
                    item.Tag = slot.Attributes["Path"].Value + "/" + slot.Attributes["Index"].Value;
                    slotList.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Rows added before the exception stay, with the message added as the last row.
                slotList.Items.Add(new ListViewItem(slotListCommand.Result ? ex.Message : slotListCommand.ErrorString));
            }
            slotList.EndUpdate();
        }

        private void SlotList_DoubleClick(object sender, EventArgs e)
        {
            FrameDebuggerForm frameDebugger = ParentWindow as FrameDebuggerForm;
            if (frameDebugger == null || slotList.SelectedItems.Count == 0 || slotList.SelectedItems[0].Tag == null)
            {
                return;
            }
            // The feature Url's last segment is swapped for the Tag: Url "/A/B/C" with Tag
            // "PS/Textures/3" gives "/A/B/PS/Textures/3".
            string path = ServerFeature.Url.Remove(ServerFeature.Url.LastIndexOf('/')) + "/" + slotList.SelectedItems[0].Tag;
            if (path.StartsWith("/FD"))
            {
                path = path.Substring(3);
            }
            ServerFeature slotFeature = frameDebugger.GetServerFeatureFromPath(path);
            if (slotFeature == null)
            {
                MainForm.Instance.ReportError("No server feature", String.Empty);
                return;
            }
            // The modal viewer is opened on the slot feature's own gpuIndex, not this viewer's.
            frameDebugger.OpenModalAPV("AdvancedPictureViewerModal", slotFeature, null, slotFeature.gpuIndex);
        }

        private void InitializeComponent()
        {
            this.slotList = new ListView();
            this.SuspendLayout();
            // 
            // slotList
            // 
            this.slotList.Dock = DockStyle.Fill;
            this.slotList.FullRowSelect = true;
            this.slotList.Name = "slotList";
            this.slotList.View = View.Details;
            this.slotList.DoubleClick += new EventHandler(this.SlotList_DoubleClick);
            // 
            // ShadersSlotViewer
            // 
            this.ClientSize = new System.Drawing.Size(500, 300);
            this.Controls.Add(this.slotList);
            this.Name = "ShadersSlotViewer";
            this.ResumeLayout(false);
        }
    }
}
