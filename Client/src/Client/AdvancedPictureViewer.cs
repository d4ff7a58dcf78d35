/*
 * Fetches one server-side image resource of the current draw call and displays it, either as a
 * ready bitmap or as DDS data decoded by a worker. AddImageCommand registers exactly one command
 * with the data manager, and UpdateView asks the manager to fetch for the current draw call.
 * DataManagerCallback then shows the bitmap directly or hands the DDS bytes to the DDSWorker. The
 * worker reports back through WorkerCompleted, which fills the mip and slice lists and renders.
 * From then on the dds field decides whether view changes and the mouse readout go through the
 * decoded DDS or the plain bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Client.Controls;

namespace Client
{
    /// <summary>
    /// Shows a texture, render target, depth or stencil buffer of the current draw call. By
    /// default it asks for the image as a PNG (&lt;feature Url&gt;/image.png); with DDS usage on it
    /// asks for the raw data (&lt;feature Url&gt;/rawdata.dds), decodes it on a DDSWorker and offers
    /// the mip levels and slices, and the status line reads out the texel under the mouse. A
    /// double click opens the same feature in a modal viewer.
    /// </summary>
    public class AdvancedPictureViewer : FeatureViewer
    {
        private bool useDDS = false;
        /// <summary>
        /// At most one of the two commands is set at a time, because AddImageCommand clears both
        /// before choosing one by useDDS.
        /// </summary>
        private BitmapCommand bitmapCommand;
        private BinaryCommand ddsCommand;
        private DDSWorker ddsWorker = new DDSWorker();
        /// <summary>
        /// Set only when the worker delivers decoded data, and cleared whenever a bitmap or an
        /// error replaces it. RenderDDS and Picture_MouseMove test it to choose the DDS path.
        /// </summary>
        private DDS dds;

        private PictureUIControl pictureUI;
        private FlowLayoutPanel flowPanel;
        private Label mipLabel;
        private ComboBox mipComboBox;
        private Label sliceLabel;
        private ComboBox sliceComboBox;
        private CheckBox autoRangeCheckBox;
        private Picture picture;
        private Label statusLabel;

        public AdvancedPictureViewer()
        {
            InitializeComponent();
            // "0" adds no query to the request URL.
            GpuIndex = "0";
            pictureUI.BindPicture(picture);
            // The mip, slice and auto-range controls stay hidden until SetDDSUsage(true).
            SetFlowPanelLayoutVisible(false);
        }

        /// <summary>
        /// The GPU whose copy of the resource is shown, on a multi-GPU machine.
        /// </summary>
        public string GpuIndex { get; set; }

        public override bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            // With no feature or no URL this leaves both commands null, and UpdateView then only
            // clears the picture.
            AddImageCommand();
            return true;
        }

        public override bool UpdateView(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (bitmapCommand == null && ddsCommand == null)
            {
                ClearImageAndDisableUIControls();
                return true;
            }
            // Stamps the request with the current draw call. DataManagerCallback drops any reply
            // for which DataIsFromCurrentDC fails.
            m_DataManager.CurrentDrawCall = GetCurrentDC();
            m_DataManager.UpdateData();
            return true;
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            if (!DataIsFromCurrentDC(callingPD))
            {
                return;
            }

            if (ddsCommand != null)
            {
                string errorMessage = ddsCommand.ErrorString;
                bool formatSupported;
                // A failure comes back as "Error: ..." text in place of the DDS.
                byte[] blob = ddsCommand.DataBlob ?? new byte[0];
                // The checks run in order and stop at the first failure: the command result, then
                // error text in at most the first 1024 bytes (fewer for a short blob), then Load.
                // On success nothing is shown yet; the decoded image arrives later through
                // WorkerCompleted on this viewer.
                if (!ddsCommand.Result || ServerComms.Instance.CheckForError(System.Text.Encoding.ASCII.GetString(blob, 0, Math.Min(blob.Length, 1024)), ref errorMessage)
                    || !ddsWorker.Load(blob, string.Empty, TabText, out errorMessage, out formatSupported, IsGL(), this))
                {
                    ClearImageAndDisableUIControls();
                    // Set after the clear, which empties the status line.
                    statusLabel.Text = errorMessage;
                }
            }
            else if (bitmapCommand != null)
            {
                if (bitmapCommand.Result && bitmapCommand.ReturnBitmap != null)
                {
                    // Clearing dds makes the mouse readout take pixels from the bitmap.
                    dds = null;
                    ShowImage(bitmapCommand.ReturnBitmap);
                }
                else
                {
                    ClearImageAndDisableUIControls();
                    statusLabel.Text = bitmapCommand.ErrorString;
                }
            }
        }

        /// <summary>
        /// Takes the view settings of the viewer this one was opened from, if any.
        /// </summary>
        public void BindAPV(AdvancedPictureViewer apv)
        {
            if (apv != null)
            {
                picture.RedDisplayed = apv.picture.RedDisplayed;
                picture.GreenDisplayed = apv.picture.GreenDisplayed;
                picture.BlueDisplayed = apv.picture.BlueDisplayed;
                picture.AlphaDisplayed = apv.picture.AlphaDisplayed;
                picture.GammaCorrect = apv.picture.GammaCorrect;
                // Mip level and array index are copied too, and WorkerCompleted uses them as its
                // starting selection, clamped to the new texture.
                picture.ArrayIndex = apv.picture.ArrayIndex;
                picture.MipMapLevel = apv.picture.MipMapLevel;
                pictureUI.UpdateControls();
            }
        }

        public void ClearDataManagers()
        {
            m_DataManager.Cancel();
            m_DataManager.RemoveCommands();
            // With both commands null, UpdateView only clears the picture until AddImageCommand
            // runs again.
            bitmapCommand = null;
            ddsCommand = null;
        }

        public void ClearImageAndDisableUIControls()
        {
            dds = null;
            picture.Image = null;
            statusLabel.Text = string.Empty;
            pictureUI.Enabled = false;
            flowPanel.Enabled = false;
        }

        public void SetDDSUsage(bool useDDS)
        {
            this.useDDS = useDDS;
            SetFlowPanelLayoutVisible(useDDS);
            // The command is swapped at once, so the next UpdateView fetches in the new form.
            AddImageCommand();
        }

        public void SetFlowPanelLayoutVisible(bool visible)
        {
            flowPanel.Visible = visible;
        }

        /// <summary>
        /// Called by the DDSWorker on the UI thread once the data is decoded.
        /// </summary>
        public void WorkerCompleted(DDSWorkerArgs args)
        {
            if (args.TheDDS == null)
            {
                ClearImageAndDisableUIControls();
                statusLabel.Text = args.ErrorString;
                return;
            }

            dds = args.TheDDS;
            DDSHeader header = dds.GetHeader();
            // A cube gives one entry, a volume one per depth slice of mip 0, and anything else one
            // per array element, with at least one.
            int sliceCount = header.IsTextureCube() ? 1 : header.IsVolume() ? (int)header.GetVolumeDepth() : Math.Max(1, (int)dds.GetArraySize());

            mipComboBox.Items.Clear();
            // A mip count of 0 still offers mip 0.
            for (int mip = 0; mip < Math.Max(1, (int)header.MipCount); ++mip)
            {
                mipComboBox.Items.Add(mip.ToString());
            }
            sliceComboBox.Items.Clear();
            for (int slice = 0; slice < sliceCount; ++slice)
            {
                sliceComboBox.Items.Add(slice.ToString());
            }
            // Items.Clear left both boxes with no selection, so each assignment fires
            // ViewSetting_Changed, and RenderDDS returns early until both are set. The old choice
            // is kept where it fits: mip 5 on a 3-mip texture becomes mip 2.
            mipComboBox.SelectedIndex = Math.Min(picture.MipMapLevel, mipComboBox.Items.Count - 1);
            sliceComboBox.SelectedIndex = Math.Min(picture.ArrayIndex, sliceComboBox.Items.Count - 1);
            RenderDDS();
        }

        public void WorkerCancelled(DDSWorkerArgs args)
        {
            statusLabel.Text = args.ErrorString;
        }

        /// <summary>
        /// Opens this feature in a modal viewer with DDS support.
        /// </summary>
        protected virtual void PictureMouseDoubleClick(object sender, EventArgs e)
        {
            FrameDebuggerForm frameDebugger = ParentWindow as FrameDebuggerForm;
            if (frameDebugger != null && ServerFeature != null)
            {
                // Only when hosted in a FrameDebuggerForm with a feature set. This viewer and its
                // GPU index are passed along with the feature.
                frameDebugger.OpenModalAPV("AdvancedPictureViewerModal", ServerFeature, this, GpuIndex);
            }
        }

        private void AddImageCommand()
        {
            ClearDataManagers();
            if (ServerFeature == null || ServerFeature.Url == null)
            {
                return;
            }
            // For GPU 1 the request is Url + "/image.png?GPU=1" (or rawdata.dds), while GPU 0 adds
            // nothing.
            string query = (GpuIndex == "0") ? string.Empty : "?GPU=" + GpuIndex;
            if (useDDS)
            {
                ddsCommand = m_DataManager.AddDDSCommand(ServerFeature.Url + "/rawdata.dds" + query, true, TabText, false);
            }
            else
            {
                bitmapCommand = m_DataManager.AddBitmapCommand(ServerFeature.Url + "/image.png" + query, true, TabText, false);
            }
        }

        private bool IsGL()
        {
            // Without process info the data counts as non-OpenGL. The flag goes to the DDS loader,
            // the renderer and the texel readout.
            return ConnectionManager.Instance.ProcessInfo != null && ConnectionManager.Instance.ProcessInfo.API.StartsWith("OpenGL");
        }

        private void ShowImage(Image image)
        {
            picture.Image = image;
            picture.ImageEnabled = true;
            pictureUI.Enabled = true;
            flowPanel.Enabled = true;
            // Shows the size only, for example "256 x 128", until a mouse move replaces it with a
            // pixel readout.
            statusLabel.Text = string.Format("{0} x {1}", image.Width, image.Height);
        }

        /// <summary>
        /// Renders the chosen mip and slice (array element or volume depth) into the picture; a
        /// cube always shows its six faces as a cross.
        /// </summary>
        private void RenderDDS()
        {
            if (dds == null || mipComboBox.SelectedIndex < 0 || sliceComboBox.SelectedIndex < 0)
            {
                return;
            }
            picture.MipMapLevel = mipComboBox.SelectedIndex;
            // A volume's smaller mips hold fewer depth slices; past the last one the last is shown.
            int sliceCount = dds.GetHeader().IsVolume() ? Math.Max(1, (int)dds.GetHeader().GetVolumeDepth() >> picture.MipMapLevel) : sliceComboBox.Items.Count;
            picture.ArrayIndex = Math.Min(sliceComboBox.SelectedIndex, sliceCount - 1);
            dds.RenderBitmap(picture.ArrayIndex, picture.MipMapLevel, 1.0f, 0.0f, string.Empty, IsGL(), picture, autoRangeCheckBox.Checked);
            pictureUI.Enabled = true;
            flowPanel.Enabled = true;
            // The status line names the texture's DXGI format until the mouse moves over the
            // picture.
            statusLabel.Text = dds.GetDXGIFormatName();
        }

        private void ViewSetting_Changed(object sender, EventArgs e)
        {
            RenderDDS();
        }

        private void Picture_MouseMove(object sender, MouseEventArgs e)
        {
            int x;
            int y;
            // Nothing is shown while no image is loaded or the point does not map to a texel.
            if (picture.Image == null || !picture.GetPixelXY(e.X, e.Y, out x, out y))
            {
                return;
            }
            if (dds != null)
            {
                List<string> values = new List<string>();
                // The DDS supplies the text for the texel at the shown mip and slice.
                statusLabel.Text = dds.GetValue(x, y, picture.MipMapLevel, picture.ArrayIndex, IsGL(), ref values);
            }
            else
            {
                // Without DDS data the value comes straight from the bitmap's pixel.
                Color color = ((Bitmap)picture.Image).GetPixel(x, y);
                statusLabel.Text = string.Format("X: {0} Y: {1} (R: {2} G: {3} B: {4} A: {5})", x, y, color.R, color.G, color.B, color.A);
            }
        }

        private void Picture_DoubleClick(object sender, EventArgs e)
        {
            // Goes through the virtual method so a derived viewer can replace the double-click
            // handling.
            PictureMouseDoubleClick(sender, e);
        }

        private void InitializeComponent()
        {
            this.pictureUI = new PictureUIControl();
            this.flowPanel = new FlowLayoutPanel();
            this.mipLabel = new Label();
            this.mipComboBox = new ComboBox();
            this.sliceLabel = new Label();
            this.sliceComboBox = new ComboBox();
            this.autoRangeCheckBox = new CheckBox();
            this.picture = new Picture();
            this.statusLabel = new Label();
            this.flowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureUI
            // 
            this.pictureUI.Dock = DockStyle.Top;
            this.pictureUI.Name = "pictureUI";
            this.pictureUI.Size = new Size(597, 28);
            // 
            // flowPanel
            // 
            this.flowPanel.AutoSize = true;
            this.flowPanel.Controls.Add(this.mipLabel);
            this.flowPanel.Controls.Add(this.mipComboBox);
            this.flowPanel.Controls.Add(this.sliceLabel);
            this.flowPanel.Controls.Add(this.sliceComboBox);
            this.flowPanel.Controls.Add(this.autoRangeCheckBox);
            this.flowPanel.Dock = DockStyle.Top;
            this.flowPanel.Name = "flowPanel";
            // 
            // mipLabel
            // 
            this.mipLabel.Anchor = AnchorStyles.Left;
            this.mipLabel.AutoSize = true;
            this.mipLabel.Name = "mipLabel";
            this.mipLabel.Text = "Mip:";
            // 
            // mipComboBox
            // 
            this.mipComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mipComboBox.Name = "mipComboBox";
            this.mipComboBox.Size = new Size(60, 21);
            this.mipComboBox.SelectedIndexChanged += new EventHandler(this.ViewSetting_Changed);
            // 
            // sliceLabel
            // 
            this.sliceLabel.Anchor = AnchorStyles.Left;
            this.sliceLabel.AutoSize = true;
            this.sliceLabel.Name = "sliceLabel";
            this.sliceLabel.Text = "Slice:";
            // 
            // sliceComboBox
            // 
            this.sliceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.sliceComboBox.Name = "sliceComboBox";
            this.sliceComboBox.Size = new Size(60, 21);
            this.sliceComboBox.SelectedIndexChanged += new EventHandler(this.ViewSetting_Changed);
            // 
            // autoRangeCheckBox
            // 
            this.autoRangeCheckBox.AutoSize = true;
            this.autoRangeCheckBox.Name = "autoRangeCheckBox";
            this.autoRangeCheckBox.Text = "Auto range";
            this.autoRangeCheckBox.CheckedChanged += new EventHandler(this.ViewSetting_Changed);
            // 
            // picture
            // 
            this.picture.Dock = DockStyle.Fill;
            this.picture.Name = "picture";
            this.picture.MouseMove += new MouseEventHandler(this.Picture_MouseMove);
            this.picture.DoubleClick += new EventHandler(this.Picture_DoubleClick);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoEllipsis = true;
            this.statusLabel.Dock = DockStyle.Bottom;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(597, 18);
            // 
            // AdvancedPictureViewer
            // 
            this.ClientSize = new Size(597, 396);
            this.Controls.Add(this.picture);
            this.Controls.Add(this.flowPanel);
            this.Controls.Add(this.pictureUI);
            this.Controls.Add(this.statusLabel);
            this.Name = "AdvancedPictureViewer";
            this.TabText = "Picture Viewer";
            this.Text = "Picture Viewer";
            this.flowPanel.ResumeLayout(false);
            this.flowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
