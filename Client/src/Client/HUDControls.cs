/*
 * A feature viewer tab with HUD switches across the top, a checked list of HUD elements on the
 * left and a scaled preview filling the rest. Each switch is loaded from GlobalSettings, saved
 * back when it changes and pushed with UpdateHUD. InitializeView registers a string command with
 * the data manager; UpdateView sets the current draw call and asks for data; DataManagerCallback
 * then parses the returned XML into HUDElement objects. The elements list and the list box items
 * are filled in the same order, so a list index is an element index. Checking an item changes that
 * element's visibility, calls its UpdateHUD and repaints the preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Client
{
    /// <summary>
    /// The overlays the server draws over the game. Three switches (force clear, wireframe
    /// overlay, automatic render target) are kept in the settings and sent as the frame debugger
    /// sends them on every pause. The HUD layout feature lists the overlay panels per stage, as
    /// elements with index, name and path attributes; each can be shown or hidden, and the
    /// preview draws the shown panels where they sit on the screen.
    /// </summary>
    public class HUDControls : FeatureViewer
    {
        /// <summary>
        /// Columns: the label shown, the settings key, and the path passed to UpdateHUD; a row's
        /// index goes into its box's Tag.
        /// </summary>
        private static readonly string[,] switches =
        {
            { "Force Clear", "HUDForceClear", "/FD/forceclear" },
            { "Wireframe Overlay", "HUDWireFrameOverlay", "/FD/wireframeoverlay" },
            { "Auto Render Target", "HUDAutoRenderTarget", "/FD/autorendertarget" },
        };

        private StringCommand layoutCommand;
        /// <summary>
        /// Kept parallel to elementList.Items, index for index.
        /// </summary>
        private List<HUDElement> elements = new List<HUDElement>();
        private FlowLayoutPanel switchPanel;
        private CheckedListBox elementList;
        private Panel previewPanel;

        public HUDControls()
        {
            InitializeComponent();
            for (int i = 0; i < switches.GetLength(0); ++i)
            {
                bool value = false;
                string reason = string.Empty;
                GlobalSettings.Instance.GetBoolData(switches[i, 1], ref value, ref reason);
                CheckBox checkBox = new CheckBox();
                checkBox.AutoSize = true;
                checkBox.Text = switches[i, 0];
                checkBox.Checked = value;
                // The row index lets one handler serve every switch.
                checkBox.Tag = i;
                checkBox.CheckedChanged += new EventHandler(Switch_CheckedChanged);
                switchPanel.Controls.Add(checkBox);
            }
        }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The command must exist before DataManagerCallback reads its Result and ReturnString.
            layoutCommand = m_DataManager.AddStringCommand(ServerFeature.Url, true, TabText, false);
            return true;
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The draw call is set before UpdateData, so the data asked for belongs to it.
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();
            return true;
        }

        /// <summary>
        /// Each child of the reply's root is a stage holding that stage's panels.
        /// </summary>
        public override void DataManagerCallback(DataManager callingPD)
        {
            // Both are cleared together so they stay parallel; if parsing fails partway, the
            // elements read before the failure stay listed.
            elements.Clear();
            elementList.Items.Clear();
            XmlDocument document = new XmlDocument();
            try
            {
                // A failed command loads an empty string, which makes LoadXml throw, so the catch
                // shows the command's ErrorString instead of the parse message.
                document.LoadXml(layoutCommand.Result ? layoutCommand.ReturnString : string.Empty);
                foreach (XmlNode stage in document.DocumentElement.ChildNodes)
                {
                    // Only child elements carrying all three attributes become HUD elements; any
                    // other child of a stage is skipped.
                    foreach (XmlNode node in stage.SelectNodes("*[@index and @name and @path]"))
                    {
                        HUDElement element = new HUDElement();
                        element.InitializeFromXML(node, stage.Name, false);
                        elements.Add(element);
                        // The element is added before its item, so elements[index] exists for the
                        // matching list index.
                        elementList.Items.Add(element.Name, element.Visible);
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.Instance.StatusBarText = layoutCommand.Result ? ex.Message : layoutCommand.ErrorString;
            }
            // Repaints whether or not parsing succeeded, so a failure shows the partial or empty
            // list.
            previewPanel.Invalidate();
        }

        private void Switch_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            int i = (int)checkBox.Tag;
            // Saves only when SetAnyData reports true; UpdateHUD is called either way.
            if (GlobalSettings.Instance.SetAnyData(switches[i, 1], checkBox.Checked))
            {
                GlobalSettings.Instance.SerializeSettings();
            }
            GlobalSettings.Instance.UpdateHUD(switches[i, 2], checkBox.Checked, true);
        }

        private void ElementList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // NewValue is used because ItemCheck is raised before the item's check state changes.
            elements[e.Index].Visible = (e.NewValue == CheckState.Checked);
            elements[e.Index].UpdateHUD();
            previewPanel.Invalidate();
        }

        /// <summary>
        /// Scales the panels so that the lowest right edge of any of them fits the preview.
        /// </summary>
        private void PreviewPanel_Paint(object sender, PaintEventArgs e)
        {
            // Starting at 1 avoids dividing by zero when there are no elements; hidden elements
            // still count toward the size.
            int right = 1;
            int bottom = 1;
            foreach (HUDElement element in elements)
            {
                right = Math.Max(right, element.Rect.Right);
                bottom = Math.Max(bottom, element.Rect.Bottom);
            }
            // The smaller ratio makes both edges fit and keeps the aspect ratio, e.g. elements
            // reaching 1920 by 1080 in a 480 by 300 panel give min(0.25, 0.278) = 0.25.
            float scale = Math.Min((float)previewPanel.Width / right, (float)previewPanel.Height / bottom);
            // The transform also scales the outlines and the name text.
            e.Graphics.ScaleTransform(scale, scale);
            foreach (HUDElement element in elements)
            {
                if (element.Visible)
                {
                    e.Graphics.FillRectangle(element.FillBrush, element.Rect);
                    e.Graphics.DrawRectangle(Pens.Black, element.Rect);
                    e.Graphics.DrawString(element.Name, Font, element.Brush, element.Rect.Location);
                }
            }
        }

        /// <summary>
        /// Fill is added first and Top last, so the switch row spans the full width and the list
        /// and preview share the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.switchPanel = new FlowLayoutPanel();
            this.elementList = new CheckedListBox();
            this.previewPanel = new Panel();
            this.SuspendLayout();
            // 
            // switchPanel
            // 
            this.switchPanel.AutoSize = true;
            this.switchPanel.Dock = DockStyle.Top;
            this.switchPanel.Name = "switchPanel";
            // 
            // elementList
            // 
            this.elementList.CheckOnClick = true;
            this.elementList.Dock = DockStyle.Left;
            this.elementList.Name = "elementList";
            this.elementList.Size = new Size(180, 200);
            this.elementList.ItemCheck += new ItemCheckEventHandler(this.ElementList_ItemCheck);
            // 
            // previewPanel
            // 
            this.previewPanel.BackColor = Color.White;
            this.previewPanel.Dock = DockStyle.Fill;
            this.previewPanel.Name = "previewPanel";
            this.previewPanel.Paint += new PaintEventHandler(this.PreviewPanel_Paint);
            // 
            // HUDControls
            // 
            this.ClientSize = new Size(500, 260);
            this.Controls.Add(this.previewPanel);
            this.Controls.Add(this.elementList);
            this.Controls.Add(this.switchPanel);
            this.Name = "HUDControls";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
