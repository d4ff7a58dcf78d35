namespace Client
{
    partial class ShaderAnalyzerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShaderAnalyzerForm));
            this.SplitCtrlFull = new System.Windows.Forms.SplitContainer();
            this.codeGrpBox = new System.Windows.Forms.GroupBox();
            this.SplitConTopMain = new System.Windows.Forms.SplitContainer();
            this.toolStrip1stPanel = new System.Windows.Forms.ToolStrip();
            this.lblCodeType1 = new System.Windows.Forms.ToolStripLabel();
            this.tsCBoxCodeType1 = new System.Windows.Forms.ToolStripComboBox();
            this.tsLblAsic1 = new System.Windows.Forms.ToolStripLabel();
            this.tsComboAsic1 = new System.Windows.Forms.ToolStripComboBox();
            this.splitCtrlTop2nd = new System.Windows.Forms.SplitContainer();
            this.toolStrip2ndPanel = new System.Windows.Forms.ToolStrip();
            this.lblCodeType2 = new System.Windows.Forms.ToolStripLabel();
            this.tsCBoxCodeType2 = new System.Windows.Forms.ToolStripComboBox();
            this.tsLblAsic2 = new System.Windows.Forms.ToolStripLabel();
            this.tsComboAsic2 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLblOutdated1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStrip3rdPanel = new System.Windows.Forms.ToolStrip();
            this.lblCodeType3 = new System.Windows.Forms.ToolStripLabel();
            this.tsCBoxCodeType3 = new System.Windows.Forms.ToolStripComboBox();
            this.tsLblAsic3 = new System.Windows.Forms.ToolStripLabel();
            this.tsComboAsic3 = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLblOutdated2 = new System.Windows.Forms.ToolStripLabel();
            this.tabControlBottom = new System.Windows.Forms.TabControl();
            this.tabOutputs = new System.Windows.Forms.TabPage();
            this.tabStatictics = new System.Windows.Forms.TabPage();
            this.StatsDataGrid = new System.Windows.Forms.DataGridView();
            this.devices = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Function1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Function2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Function3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabNewStats = new System.Windows.Forms.TabPage();
            this.WaveFullSplitContainer = new System.Windows.Forms.SplitContainer();
            this.dgvBottom = new System.Windows.Forms.DataGridView();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblSpacer3 = new System.Windows.Forms.Label();
            this.dgvEffectiveConstraint = new System.Windows.Forms.DataGridView();
            this.dgvLDSReminder = new System.Windows.Forms.DataGridView();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvTop = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblSpacer7 = new System.Windows.Forms.Label();
            this.AsicPanel = new System.Windows.Forms.Panel();
            this.cBoxStatsAsic = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxRefTable = new System.Windows.Forms.GroupBox();
            this.panelWaveInfo = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tbWaveInfo = new System.Windows.Forms.TextBox();
            this.WaveToolBarsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.labelLDS = new System.Windows.Forms.Label();
            this.lblSpacer4 = new System.Windows.Forms.Label();
            this.labelVGPRs = new System.Windows.Forms.Label();
            this.lblSpacer5 = new System.Windows.Forms.Label();
            this.labelSGPRs = new System.Windows.Forms.Label();
            this.lblSpacer6 = new System.Windows.Forms.Label();
            this.toolStripLDS = new System.Windows.Forms.ToolStrip();
            this.tsBtnLDS01 = new ToolStripPerfButton();
            this.tsBtnLDS02 = new ToolStripPerfButton();
            this.tsBtnLDS03 = new ToolStripPerfButton();
            this.tsBtnLDS04 = new ToolStripPerfButton();
            this.tsBtnLDS05 = new ToolStripPerfButton();
            this.tsBtnLDS06 = new ToolStripPerfButton();
            this.tsBtnLDS07 = new ToolStripPerfButton();
            this.tsBtnLDS08 = new ToolStripPerfButton();
            this.tsBtnLDS09 = new ToolStripPerfButton();
            this.tsBtnLDS10 = new ToolStripPerfButton();
            this.lblSpacer2 = new System.Windows.Forms.Label();
            this.toolStripVGPRs = new System.Windows.Forms.ToolStrip();
            this.tsBtnVGPRs01 = new ToolStripPerfButton();
            this.tsBtnVGPRs02 = new ToolStripPerfButton();
            this.tsBtnVGPRs03 = new ToolStripPerfButton();
            this.tsBtnVGPRs04 = new ToolStripPerfButton();
            this.tsBtnVGPRs05 = new ToolStripPerfButton();
            this.tsBtnVGPRs06 = new ToolStripPerfButton();
            this.tsBtnVGPRs07 = new ToolStripPerfButton();
            this.tsBtnVGPRs08 = new ToolStripPerfButton();
            this.tsBtnVGPRs09 = new ToolStripPerfButton();
            this.tsBtnVGPRs10 = new ToolStripPerfButton();
            this.lblSpacer1 = new System.Windows.Forms.Label();
            this.toolStripSGPRs = new System.Windows.Forms.ToolStrip();
            this.tsBtnSGPRs01 = new ToolStripPerfButton();
            this.tsBtnSGPRs02 = new ToolStripPerfButton();
            this.tsBtnSGPRs03 = new ToolStripPerfButton();
            this.tsBtnSGPRs04 = new ToolStripPerfButton();
            this.tsBtnSGPRs05 = new ToolStripPerfButton();
            this.tsBtnSGPRs06 = new ToolStripPerfButton();
            this.tsBtnSGPRs07 = new ToolStripPerfButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.toolStripSAnalyzer = new System.Windows.Forms.ToolStrip();
            this.tsBtnNew = new System.Windows.Forms.ToolStripButton();
            this.tsBtnLoad = new System.Windows.Forms.ToolStripButton();
            this.tsBtnSave = new System.Windows.Forms.ToolStripButton();
            this.tsBtnSaveAs = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsComboBoxSelectPanels = new System.Windows.Forms.ToolStripComboBox();
            this.lblTextPanels3 = new System.Windows.Forms.ToolStripLabel();
            this.tsCheckBoxSyncAsic = new ToolStripCheckBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripComboBoxEntryPoint = new System.Windows.Forms.ToolStripComboBox();
            this.tsLabelEntryPoint = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsCBoxTarget = new System.Windows.Forms.ToolStripComboBox();
            this.tsLabelTarget = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsCBoxShaderCodeFormat = new System.Windows.Forms.ToolStripComboBox();
            this.tsLabelShaderFormat = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsBtnCompileOptions = new System.Windows.Forms.ToolStripButton();
            this.tsBtnCompile = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.SplitCtrlFull)).BeginInit();
            this.SplitCtrlFull.Panel1.SuspendLayout();
            this.SplitCtrlFull.Panel2.SuspendLayout();
            this.SplitCtrlFull.SuspendLayout();
            this.codeGrpBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitConTopMain)).BeginInit();
            this.SplitConTopMain.Panel1.SuspendLayout();
            this.SplitConTopMain.Panel2.SuspendLayout();
            this.SplitConTopMain.SuspendLayout();
            this.toolStrip1stPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitCtrlTop2nd)).BeginInit();
            this.splitCtrlTop2nd.Panel1.SuspendLayout();
            this.splitCtrlTop2nd.Panel2.SuspendLayout();
            this.splitCtrlTop2nd.SuspendLayout();
            this.toolStrip2ndPanel.SuspendLayout();
            this.toolStrip3rdPanel.SuspendLayout();
            this.tabControlBottom.SuspendLayout();
            this.tabStatictics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.StatsDataGrid)).BeginInit();
            this.tabNewStats.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WaveFullSplitContainer)).BeginInit();
            this.WaveFullSplitContainer.Panel1.SuspendLayout();
            this.WaveFullSplitContainer.Panel2.SuspendLayout();
            this.WaveFullSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEffectiveConstraint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLDSReminder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTop)).BeginInit();
            this.AsicPanel.SuspendLayout();
            this.groupBoxRefTable.SuspendLayout();
            this.panelWaveInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WaveToolBarsSplitContainer)).BeginInit();
            this.WaveToolBarsSplitContainer.Panel1.SuspendLayout();
            this.WaveToolBarsSplitContainer.Panel2.SuspendLayout();
            this.WaveToolBarsSplitContainer.SuspendLayout();
            this.toolStripLDS.SuspendLayout();
            this.toolStripVGPRs.SuspendLayout();
            this.toolStripSGPRs.SuspendLayout();
            this.toolStripSAnalyzer.SuspendLayout();
            this.SuspendLayout();
            // 
            // SplitCtrlFull
            // 
            this.SplitCtrlFull.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitCtrlFull.Location = new System.Drawing.Point(0, 29);
            this.SplitCtrlFull.Margin = new System.Windows.Forms.Padding(2);
            this.SplitCtrlFull.Name = "SplitCtrlFull";
            this.SplitCtrlFull.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // SplitCtrlFull.Panel1
            // 
            this.SplitCtrlFull.Panel1.Controls.Add(this.codeGrpBox);
            // 
            // SplitCtrlFull.Panel2
            // 
            this.SplitCtrlFull.Panel2.Controls.Add(this.tabControlBottom);
            this.SplitCtrlFull.Size = new System.Drawing.Size(1283, 724);
            this.SplitCtrlFull.SplitterDistance = 365;
            this.SplitCtrlFull.SplitterWidth = 3;
            this.SplitCtrlFull.TabIndex = 8;
            // 
            // codeGrpBox
            // 
            this.codeGrpBox.Controls.Add(this.SplitConTopMain);
            this.codeGrpBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.codeGrpBox.Location = new System.Drawing.Point(0, 0);
            this.codeGrpBox.Margin = new System.Windows.Forms.Padding(1);
            this.codeGrpBox.Name = "codeGrpBox";
            this.codeGrpBox.Padding = new System.Windows.Forms.Padding(2);
            this.codeGrpBox.Size = new System.Drawing.Size(1283, 365);
            this.codeGrpBox.TabIndex = 2;
            this.codeGrpBox.TabStop = false;
            this.codeGrpBox.Text = "Code";
            // 
            // SplitConTopMain
            // 
            this.SplitConTopMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitConTopMain.Location = new System.Drawing.Point(2, 15);
            this.SplitConTopMain.Margin = new System.Windows.Forms.Padding(2);
            this.SplitConTopMain.Name = "SplitConTopMain";
            // 
            // SplitConTopMain.Panel1
            // 
            this.SplitConTopMain.Panel1.Controls.Add(this.toolStrip1stPanel);
            this.SplitConTopMain.Panel1MinSize = 0;
            // 
            // SplitConTopMain.Panel2
            // 
            this.SplitConTopMain.Panel2.Controls.Add(this.splitCtrlTop2nd);
            this.SplitConTopMain.Panel2MinSize = 0;
            this.SplitConTopMain.Size = new System.Drawing.Size(1279, 348);
            this.SplitConTopMain.SplitterDistance = 340;
            this.SplitConTopMain.SplitterWidth = 2;
            this.SplitConTopMain.TabIndex = 9;
            this.SplitConTopMain.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitConTopMain_SplitterMoved);
            // 
            // toolStrip1stPanel
            // 
            this.toolStrip1stPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1stPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCodeType1,
            this.tsCBoxCodeType1,
            this.tsLblAsic1,
            this.tsComboAsic1});
            this.toolStrip1stPanel.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1stPanel.Name = "toolStrip1stPanel";
            this.toolStrip1stPanel.Size = new System.Drawing.Size(340, 25);
            this.toolStrip1stPanel.TabIndex = 1;
            this.toolStrip1stPanel.Text = "toolStrip1";
            // 
            // lblCodeType1
            // 
            this.lblCodeType1.Name = "lblCodeType1";
            this.lblCodeType1.Size = new System.Drawing.Size(64, 22);
            this.lblCodeType1.Text = "Code Type";
            // 
            // tsCBoxCodeType1
            // 
            this.tsCBoxCodeType1.Name = "tsCBoxCodeType1";
            this.tsCBoxCodeType1.Size = new System.Drawing.Size(75, 25);
            this.tsCBoxCodeType1.ToolTipText = "Select code type";
            // 
            // tsLblAsic1
            // 
            this.tsLblAsic1.Name = "tsLblAsic1";
            this.tsLblAsic1.Size = new System.Drawing.Size(32, 22);
            this.tsLblAsic1.Text = "ASIC";
            this.tsLblAsic1.ToolTipText = "ASIC selection not available for HLSL or D3D Asm";
            // 
            // tsComboAsic1
            // 
            this.tsComboAsic1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsComboAsic1.Name = "tsComboAsic1";
            this.tsComboAsic1.Size = new System.Drawing.Size(75, 25);
            this.tsComboAsic1.ToolTipText = "Select Asic";
            this.tsComboAsic1.SelectedIndexChanged += new System.EventHandler(this.TSComboAsic1_SelectedIndexChanged);
            // 
            // splitCtrlTop2nd
            // 
            this.splitCtrlTop2nd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitCtrlTop2nd.Location = new System.Drawing.Point(0, 0);
            this.splitCtrlTop2nd.Margin = new System.Windows.Forms.Padding(2);
            this.splitCtrlTop2nd.Name = "splitCtrlTop2nd";
            // 
            // splitCtrlTop2nd.Panel1
            // 
            this.splitCtrlTop2nd.Panel1.Controls.Add(this.toolStrip2ndPanel);
            // 
            // splitCtrlTop2nd.Panel2
            // 
            this.splitCtrlTop2nd.Panel2.AccessibleRole = System.Windows.Forms.AccessibleRole.Cursor;
            this.splitCtrlTop2nd.Panel2.Controls.Add(this.toolStrip3rdPanel);
            this.splitCtrlTop2nd.Panel2MinSize = 0;
            this.splitCtrlTop2nd.Size = new System.Drawing.Size(937, 348);
            this.splitCtrlTop2nd.SplitterDistance = 465;
            this.splitCtrlTop2nd.SplitterWidth = 2;
            this.splitCtrlTop2nd.TabIndex = 2;
            this.splitCtrlTop2nd.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitCtrlTop2nd_SplitterMoved);
            // 
            // toolStrip2ndPanel
            // 
            this.toolStrip2ndPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2ndPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCodeType2,
            this.tsCBoxCodeType2,
            this.tsLblAsic2,
            this.tsComboAsic2,
            this.toolStripLblOutdated1});
            this.toolStrip2ndPanel.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2ndPanel.Name = "toolStrip2ndPanel";
            this.toolStrip2ndPanel.Size = new System.Drawing.Size(465, 25);
            this.toolStrip2ndPanel.TabIndex = 0;
            this.toolStrip2ndPanel.Text = "toolStrip2";
            // 
            // lblCodeType2
            // 
            this.lblCodeType2.Name = "lblCodeType2";
            this.lblCodeType2.Size = new System.Drawing.Size(64, 22);
            this.lblCodeType2.Text = "Code Type";
            // 
            // tsCBoxCodeType2
            // 
            this.tsCBoxCodeType2.Name = "tsCBoxCodeType2";
            this.tsCBoxCodeType2.Size = new System.Drawing.Size(75, 25);
            this.tsCBoxCodeType2.ToolTipText = "Select code type";
            // 
            // tsLblAsic2
            // 
            this.tsLblAsic2.Name = "tsLblAsic2";
            this.tsLblAsic2.Size = new System.Drawing.Size(32, 22);
            this.tsLblAsic2.Text = "ASIC";
            this.tsLblAsic2.ToolTipText = "ASIC selection not available for HLSL or D3D Asm";
            // 
            // tsComboAsic2
            // 
            this.tsComboAsic2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsComboAsic2.Name = "tsComboAsic2";
            this.tsComboAsic2.Size = new System.Drawing.Size(75, 25);
            this.tsComboAsic2.ToolTipText = "Select Asic";
            this.tsComboAsic2.SelectedIndexChanged += new System.EventHandler(this.TSComboAsic2_SelectedIndexChanged);
            // 
            // toolStripLblOutdated1
            // 
            this.toolStripLblOutdated1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLblOutdated1.Name = "toolStripLblOutdated1";
            this.toolStripLblOutdated1.Size = new System.Drawing.Size(88, 22);
            this.toolStripLblOutdated1.Text = "Not up to date";
            // 
            // toolStrip3rdPanel
            // 
            this.toolStrip3rdPanel.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip3rdPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblCodeType3,
            this.tsCBoxCodeType3,
            this.tsLblAsic3,
            this.tsComboAsic3,
            this.toolStripLblOutdated2});
            this.toolStrip3rdPanel.Location = new System.Drawing.Point(0, 0);
            this.toolStrip3rdPanel.Name = "toolStrip3rdPanel";
            this.toolStrip3rdPanel.Size = new System.Drawing.Size(470, 25);
            this.toolStrip3rdPanel.TabIndex = 1;
            this.toolStrip3rdPanel.Text = "toolStrip3";
            // 
            // lblCodeType3
            // 
            this.lblCodeType3.Name = "lblCodeType3";
            this.lblCodeType3.Size = new System.Drawing.Size(64, 22);
            this.lblCodeType3.Text = "Code Type";
            // 
            // tsCBoxCodeType3
            // 
            this.tsCBoxCodeType3.Name = "tsCBoxCodeType3";
            this.tsCBoxCodeType3.Size = new System.Drawing.Size(75, 25);
            this.tsCBoxCodeType3.ToolTipText = "Select code type";
            // 
            // tsLblAsic3
            // 
            this.tsLblAsic3.Name = "tsLblAsic3";
            this.tsLblAsic3.Size = new System.Drawing.Size(32, 22);
            this.tsLblAsic3.Text = "ASIC";
            this.tsLblAsic3.ToolTipText = "ASIC selection not available for HLSL or D3D Asm";
            // 
            // tsComboAsic3
            // 
            this.tsComboAsic3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsComboAsic3.Name = "tsComboAsic3";
            this.tsComboAsic3.Size = new System.Drawing.Size(75, 25);
            this.tsComboAsic3.ToolTipText = "Select Asic";
            this.tsComboAsic3.SelectedIndexChanged += new System.EventHandler(this.TSComboAsic3_SelectedIndexChanged);
            // 
            // toolStripLblOutdated2
            // 
            this.toolStripLblOutdated2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.toolStripLblOutdated2.Name = "toolStripLblOutdated2";
            this.toolStripLblOutdated2.Size = new System.Drawing.Size(88, 22);
            this.toolStripLblOutdated2.Text = "Not up to date";
            // 
            // tabControlBottom
            // 
            this.tabControlBottom.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControlBottom.Controls.Add(this.tabOutputs);
            this.tabControlBottom.Controls.Add(this.tabStatictics);
            this.tabControlBottom.Controls.Add(this.tabNewStats);
            this.tabControlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlBottom.Location = new System.Drawing.Point(0, 0);
            this.tabControlBottom.Margin = new System.Windows.Forms.Padding(2);
            this.tabControlBottom.Name = "tabControlBottom";
            this.tabControlBottom.SelectedIndex = 0;
            this.tabControlBottom.Size = new System.Drawing.Size(1283, 356);
            this.tabControlBottom.TabIndex = 0;
            this.tabControlBottom.SelectedIndexChanged += new System.EventHandler(this.tabControlBottom_SelectedIndexChanged);
            // 
            // tabOutputs
            // 
            this.tabOutputs.Location = new System.Drawing.Point(4, 4);
            this.tabOutputs.Margin = new System.Windows.Forms.Padding(2);
            this.tabOutputs.Name = "tabOutputs";
            this.tabOutputs.Padding = new System.Windows.Forms.Padding(2);
            this.tabOutputs.Size = new System.Drawing.Size(1275, 330);
            this.tabOutputs.TabIndex = 1;
            this.tabOutputs.Text = "Outputs";
            this.tabOutputs.UseVisualStyleBackColor = true;
            // 
            // tabStatictics
            // 
            this.tabStatictics.Controls.Add(this.StatsDataGrid);
            this.tabStatictics.Location = new System.Drawing.Point(4, 4);
            this.tabStatictics.Margin = new System.Windows.Forms.Padding(2);
            this.tabStatictics.Name = "tabStatictics";
            this.tabStatictics.Padding = new System.Windows.Forms.Padding(2);
            this.tabStatictics.Size = new System.Drawing.Size(1275, 330);
            this.tabStatictics.TabIndex = 0;
            this.tabStatictics.Text = "Statistics";
            this.tabStatictics.UseVisualStyleBackColor = true;
            // 
            // StatsDataGrid
            // 
            this.StatsDataGrid.AllowUserToAddRows = false;
            this.StatsDataGrid.AllowUserToDeleteRows = false;
            this.StatsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.StatsDataGrid.ColumnHeadersVisible = false;
            this.StatsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.devices,
            this.Function1,
            this.Function2,
            this.Function3});
            this.StatsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsDataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.StatsDataGrid.Location = new System.Drawing.Point(2, 2);
            this.StatsDataGrid.Margin = new System.Windows.Forms.Padding(2);
            this.StatsDataGrid.Name = "StatsDataGrid";
            this.StatsDataGrid.ReadOnly = true;
            this.StatsDataGrid.Size = new System.Drawing.Size(1271, 326);
            this.StatsDataGrid.TabIndex = 0;
            // 
            // devices
            // 
            this.devices.HeaderText = "devices";
            this.devices.Name = "devices";
            this.devices.ReadOnly = true;
            // 
            // Function1
            // 
            this.Function1.HeaderText = "Function1";
            this.Function1.Name = "Function1";
            this.Function1.ReadOnly = true;
            // 
            // Function2
            // 
            this.Function2.HeaderText = "Function2";
            this.Function2.Name = "Function2";
            this.Function2.ReadOnly = true;
            // 
            // Function3
            // 
            this.Function3.HeaderText = "Function3";
            this.Function3.Name = "Function3";
            this.Function3.ReadOnly = true;
            // 
            // tabNewStats
            // 
            this.tabNewStats.Controls.Add(this.WaveFullSplitContainer);
            this.tabNewStats.Location = new System.Drawing.Point(4, 4);
            this.tabNewStats.Margin = new System.Windows.Forms.Padding(2);
            this.tabNewStats.Name = "tabNewStats";
            this.tabNewStats.Padding = new System.Windows.Forms.Padding(2);
            this.tabNewStats.Size = new System.Drawing.Size(1275, 330);
            this.tabNewStats.TabIndex = 2;
            this.tabNewStats.Text = "PerfStats";
            this.tabNewStats.UseVisualStyleBackColor = true;
            // 
            // WaveFullSplitContainer
            // 
            this.WaveFullSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaveFullSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.WaveFullSplitContainer.Location = new System.Drawing.Point(2, 2);
            this.WaveFullSplitContainer.Margin = new System.Windows.Forms.Padding(2);
            this.WaveFullSplitContainer.Name = "WaveFullSplitContainer";
            // 
            // WaveFullSplitContainer.Panel1
            // 
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.dgvBottom);
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.lblSpacer3);
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.dgvEffectiveConstraint);
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.dgvLDSReminder);
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.dgvTop);
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.lblSpacer7);
            this.WaveFullSplitContainer.Panel1.Controls.Add(this.AsicPanel);
            // 
            // WaveFullSplitContainer.Panel2
            // 
            this.WaveFullSplitContainer.Panel2.Controls.Add(this.groupBoxRefTable);
            this.WaveFullSplitContainer.Size = new System.Drawing.Size(1271, 326);
            this.WaveFullSplitContainer.SplitterDistance = 365;
            this.WaveFullSplitContainer.SplitterWidth = 2;
            this.WaveFullSplitContainer.TabIndex = 0;
            // 
            // dgvBottom
            // 
            this.dgvBottom.AllowUserToAddRows = false;
            this.dgvBottom.AllowUserToDeleteRows = false;
            this.dgvBottom.AllowUserToResizeColumns = false;
            this.dgvBottom.AllowUserToResizeRows = false;
            this.dgvBottom.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgvBottom.BackgroundColor = System.Drawing.Color.White;
            this.dgvBottom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvBottom.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvBottom.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBottom.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column7});
            this.dgvBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvBottom.Location = new System.Drawing.Point(0, 168);
            this.dgvBottom.Margin = new System.Windows.Forms.Padding(2);
            this.dgvBottom.Name = "dgvBottom";
            this.dgvBottom.ReadOnly = true;
            this.dgvBottom.RowHeadersVisible = false;
            this.dgvBottom.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvBottom.Size = new System.Drawing.Size(365, 70);
            this.dgvBottom.TabIndex = 7;
            this.dgvBottom.SelectionChanged += new System.EventHandler(this.dataGridStatsBottom_SelectionChanged);
            this.dgvBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.dgvBottom_Paint);
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Resource";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "Recommended Usage";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "Usage";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "Performance Impact";
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            // 
            // lblSpacer3
            // 
            this.lblSpacer3.AutoSize = true;
            this.lblSpacer3.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer3.Font = new System.Drawing.Font("Microsoft Sans Serif", 2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer3.Location = new System.Drawing.Point(0, 164);
            this.lblSpacer3.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer3.Name = "lblSpacer3";
            this.lblSpacer3.Size = new System.Drawing.Size(37, 4);
            this.lblSpacer3.TabIndex = 6;
            this.lblSpacer3.Text = "                                  ";
            // 
            // dgvEffectiveConstraint
            // 
            this.dgvEffectiveConstraint.AllowUserToAddRows = false;
            this.dgvEffectiveConstraint.AllowUserToDeleteRows = false;
            this.dgvEffectiveConstraint.AllowUserToResizeColumns = false;
            this.dgvEffectiveConstraint.AllowUserToResizeRows = false;
            this.dgvEffectiveConstraint.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgvEffectiveConstraint.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgvEffectiveConstraint.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvEffectiveConstraint.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvEffectiveConstraint.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvEffectiveConstraint.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvEffectiveConstraint.ColumnHeadersVisible = false;
            this.dgvEffectiveConstraint.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvEffectiveConstraint.Location = new System.Drawing.Point(0, 145);
            this.dgvEffectiveConstraint.Margin = new System.Windows.Forms.Padding(2, 0, 2, 2);
            this.dgvEffectiveConstraint.Name = "dgvEffectiveConstraint";
            this.dgvEffectiveConstraint.ReadOnly = true;
            this.dgvEffectiveConstraint.RowHeadersVisible = false;
            this.dgvEffectiveConstraint.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvEffectiveConstraint.Size = new System.Drawing.Size(365, 19);
            this.dgvEffectiveConstraint.TabIndex = 9;
            this.dgvEffectiveConstraint.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridEffectiveConstraint_CellFormatting);
            this.dgvEffectiveConstraint.SelectionChanged += new System.EventHandler(this.dataGridEffectiveConstraint_SelectionChanged);
            // 
            // dgvLDSReminder
            // 
            this.dgvLDSReminder.AllowUserToAddRows = false;
            this.dgvLDSReminder.AllowUserToDeleteRows = false;
            this.dgvLDSReminder.AllowUserToResizeColumns = false;
            this.dgvLDSReminder.AllowUserToResizeRows = false;
            this.dgvLDSReminder.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgvLDSReminder.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dgvLDSReminder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvLDSReminder.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvLDSReminder.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLDSReminder.ColumnHeadersVisible = false;
            this.dgvLDSReminder.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column8});
            this.dgvLDSReminder.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvLDSReminder.Location = new System.Drawing.Point(0, 122);
            this.dgvLDSReminder.Margin = new System.Windows.Forms.Padding(2);
            this.dgvLDSReminder.Name = "dgvLDSReminder";
            this.dgvLDSReminder.ReadOnly = true;
            this.dgvLDSReminder.RowHeadersVisible = false;
            this.dgvLDSReminder.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvLDSReminder.Size = new System.Drawing.Size(365, 23);
            this.dgvLDSReminder.TabIndex = 8;
            this.dgvLDSReminder.SelectionChanged += new System.EventHandler(this.dataGridViewLDSReminder_SelectionChanged);
            // 
            // Column8
            // 
            this.Column8.DataPropertyName = "(none)dsafas";
            this.Column8.HeaderText = "Column8";
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            // 
            // dgvTop
            // 
            this.dgvTop.AllowUserToAddRows = false;
            this.dgvTop.AllowUserToDeleteRows = false;
            this.dgvTop.AllowUserToResizeColumns = false;
            this.dgvTop.AllowUserToResizeRows = false;
            this.dgvTop.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgvTop.BackgroundColor = System.Drawing.Color.White;
            this.dgvTop.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvTop.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvTop.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTop.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.dgvTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvTop.Location = new System.Drawing.Point(0, 25);
            this.dgvTop.Margin = new System.Windows.Forms.Padding(0);
            this.dgvTop.Name = "dgvTop";
            this.dgvTop.ReadOnly = true;
            this.dgvTop.RowHeadersVisible = false;
            this.dgvTop.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dgvTop.Size = new System.Drawing.Size(365, 97);
            this.dgvTop.TabIndex = 6;
            this.dgvTop.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridStatsTop_CellFormatting);
            this.dgvTop.SelectionChanged += new System.EventHandler(this.dataGridStatsTop_SelectionChanged);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Resource";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Usage";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Constraint on Max Waves per SIMD (1-10)";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // lblSpacer7
            // 
            this.lblSpacer7.AutoSize = true;
            this.lblSpacer7.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer7.Font = new System.Drawing.Font("Microsoft Sans Serif", 2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer7.Location = new System.Drawing.Point(0, 21);
            this.lblSpacer7.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer7.Name = "lblSpacer7";
            this.lblSpacer7.Size = new System.Drawing.Size(37, 4);
            this.lblSpacer7.TabIndex = 10;
            this.lblSpacer7.Text = "                                  ";
            // 
            // AsicPanel
            // 
            this.AsicPanel.Controls.Add(this.cBoxStatsAsic);
            this.AsicPanel.Controls.Add(this.label1);
            this.AsicPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.AsicPanel.Location = new System.Drawing.Point(0, 0);
            this.AsicPanel.Margin = new System.Windows.Forms.Padding(2);
            this.AsicPanel.Name = "AsicPanel";
            this.AsicPanel.Size = new System.Drawing.Size(365, 21);
            this.AsicPanel.TabIndex = 1;
            // 
            // cBoxStatsAsic
            // 
            this.cBoxStatsAsic.Dock = System.Windows.Forms.DockStyle.Right;
            this.cBoxStatsAsic.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cBoxStatsAsic.FormattingEnabled = true;
            this.cBoxStatsAsic.Location = new System.Drawing.Point(190, 0);
            this.cBoxStatsAsic.Margin = new System.Windows.Forms.Padding(1);
            this.cBoxStatsAsic.Name = "cBoxStatsAsic";
            this.cBoxStatsAsic.Size = new System.Drawing.Size(175, 21);
            this.cBoxStatsAsic.TabIndex = 5;
            this.cBoxStatsAsic.SelectedIndexChanged += new System.EventHandler(this.cBoxStatsAsic_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(1);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(1);
            this.label1.Size = new System.Drawing.Size(91, 19);
            this.label1.TabIndex = 3;
            this.label1.Text = "Statistics for:";
            // 
            // groupBoxRefTable
            // 
            this.groupBoxRefTable.AutoSize = true;
            this.groupBoxRefTable.Controls.Add(this.panelWaveInfo);
            this.groupBoxRefTable.Controls.Add(this.WaveToolBarsSplitContainer);
            this.groupBoxRefTable.Controls.Add(this.label3);
            this.groupBoxRefTable.Controls.Add(this.label2);
            this.groupBoxRefTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxRefTable.Location = new System.Drawing.Point(0, 0);
            this.groupBoxRefTable.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxRefTable.MinimumSize = new System.Drawing.Size(480, 201);
            this.groupBoxRefTable.Name = "groupBoxRefTable";
            this.groupBoxRefTable.Padding = new System.Windows.Forms.Padding(1);
            this.groupBoxRefTable.Size = new System.Drawing.Size(904, 326);
            this.groupBoxRefTable.TabIndex = 4;
            this.groupBoxRefTable.TabStop = false;
            this.groupBoxRefTable.Text = "Performance Reference Table";
            // 
            // panelWaveInfo
            // 
            this.panelWaveInfo.Controls.Add(this.tbWaveInfo);
            this.panelWaveInfo.Controls.Add(this.pictureBox1);
            this.panelWaveInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelWaveInfo.Location = new System.Drawing.Point(1, 160);
            this.panelWaveInfo.Margin = new System.Windows.Forms.Padding(0);
            this.panelWaveInfo.Name = "panelWaveInfo";
            this.panelWaveInfo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.panelWaveInfo.Size = new System.Drawing.Size(902, 80);
            this.panelWaveInfo.TabIndex = 12;
            // 
            // tbWaveInfo
            // 
            this.tbWaveInfo.BackColor = System.Drawing.SystemColors.Window;
            this.tbWaveInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbWaveInfo.Dock = System.Windows.Forms.DockStyle.Left;
            this.tbWaveInfo.Location = new System.Drawing.Point(23, 1);
            this.tbWaveInfo.Margin = new System.Windows.Forms.Padding(1);
            this.tbWaveInfo.Multiline = true;
            this.tbWaveInfo.Name = "tbWaveInfo";
            this.tbWaveInfo.ReadOnly = true;
            this.tbWaveInfo.Size = new System.Drawing.Size(840, 79);
            this.tbWaveInfo.TabIndex = 3;
            this.tbWaveInfo.Text = resources.GetString("tbWaveInfo.Text");
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 1);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Padding = new System.Windows.Forms.Padding(3, 27, 3, 0);
            this.pictureBox1.Size = new System.Drawing.Size(23, 79);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            // 
            // WaveToolBarsSplitContainer
            // 
            this.WaveToolBarsSplitContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.WaveToolBarsSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.WaveToolBarsSplitContainer.Location = new System.Drawing.Point(1, 43);
            this.WaveToolBarsSplitContainer.Margin = new System.Windows.Forms.Padding(2);
            this.WaveToolBarsSplitContainer.Name = "WaveToolBarsSplitContainer";
            // 
            // WaveToolBarsSplitContainer.Panel1
            // 
            this.WaveToolBarsSplitContainer.Panel1.Controls.Add(this.labelLDS);
            this.WaveToolBarsSplitContainer.Panel1.Controls.Add(this.lblSpacer4);
            this.WaveToolBarsSplitContainer.Panel1.Controls.Add(this.labelVGPRs);
            this.WaveToolBarsSplitContainer.Panel1.Controls.Add(this.lblSpacer5);
            this.WaveToolBarsSplitContainer.Panel1.Controls.Add(this.labelSGPRs);
            this.WaveToolBarsSplitContainer.Panel1.Controls.Add(this.lblSpacer6);
            this.WaveToolBarsSplitContainer.Panel1MinSize = 145;
            // 
            // WaveToolBarsSplitContainer.Panel2
            // 
            this.WaveToolBarsSplitContainer.Panel2.AutoScroll = true;
            this.WaveToolBarsSplitContainer.Panel2.Controls.Add(this.toolStripLDS);
            this.WaveToolBarsSplitContainer.Panel2.Controls.Add(this.lblSpacer2);
            this.WaveToolBarsSplitContainer.Panel2.Controls.Add(this.toolStripVGPRs);
            this.WaveToolBarsSplitContainer.Panel2.Controls.Add(this.lblSpacer1);
            this.WaveToolBarsSplitContainer.Panel2.Controls.Add(this.toolStripSGPRs);
            this.WaveToolBarsSplitContainer.Size = new System.Drawing.Size(902, 117);
            this.WaveToolBarsSplitContainer.SplitterDistance = 150;
            this.WaveToolBarsSplitContainer.SplitterWidth = 2;
            this.WaveToolBarsSplitContainer.TabIndex = 11;
            // 
            // labelLDS
            // 
            this.labelLDS.AutoSize = true;
            this.labelLDS.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelLDS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLDS.Location = new System.Drawing.Point(0, 66);
            this.labelLDS.Margin = new System.Windows.Forms.Padding(2);
            this.labelLDS.MinimumSize = new System.Drawing.Size(60, 0);
            this.labelLDS.Name = "labelLDS";
            this.labelLDS.Size = new System.Drawing.Size(142, 26);
            this.labelLDS.TabIndex = 1;
            this.labelLDS.Text = "Max waves/SIMD:\r\nAmount of LDS used (bytes):";
            // 
            // lblSpacer4
            // 
            this.lblSpacer4.AutoSize = true;
            this.lblSpacer4.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer4.Font = new System.Drawing.Font("Microsoft Sans Serif", 3F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer4.Location = new System.Drawing.Point(0, 61);
            this.lblSpacer4.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer4.Name = "lblSpacer4";
            this.lblSpacer4.Size = new System.Drawing.Size(37, 5);
            this.lblSpacer4.TabIndex = 8;
            this.lblSpacer4.Text = "                                  ";
            // 
            // labelVGPRs
            // 
            this.labelVGPRs.AutoSize = true;
            this.labelVGPRs.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelVGPRs.Location = new System.Drawing.Point(0, 35);
            this.labelVGPRs.Margin = new System.Windows.Forms.Padding(2);
            this.labelVGPRs.Name = "labelVGPRs";
            this.labelVGPRs.Size = new System.Drawing.Size(110, 26);
            this.labelVGPRs.TabIndex = 1;
            this.labelVGPRs.Text = "Max waves/SIMD:\r\nNum of VGPRs Used:";
            // 
            // lblSpacer5
            // 
            this.lblSpacer5.AutoSize = true;
            this.lblSpacer5.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer5.Font = new System.Drawing.Font("Microsoft Sans Serif", 3F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer5.Location = new System.Drawing.Point(0, 30);
            this.lblSpacer5.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer5.Name = "lblSpacer5";
            this.lblSpacer5.Size = new System.Drawing.Size(37, 5);
            this.lblSpacer5.TabIndex = 7;
            this.lblSpacer5.Text = "                                  ";
            // 
            // labelSGPRs
            // 
            this.labelSGPRs.AutoSize = true;
            this.labelSGPRs.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSGPRs.Location = new System.Drawing.Point(0, 4);
            this.labelSGPRs.Margin = new System.Windows.Forms.Padding(2);
            this.labelSGPRs.Name = "labelSGPRs";
            this.labelSGPRs.Size = new System.Drawing.Size(110, 26);
            this.labelSGPRs.TabIndex = 1;
            this.labelSGPRs.Text = "Max waves/SIMD:\r\nNum of SGPRs Used:";
            // 
            // lblSpacer6
            // 
            this.lblSpacer6.AutoSize = true;
            this.lblSpacer6.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer6.Font = new System.Drawing.Font("Microsoft Sans Serif", 2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer6.Location = new System.Drawing.Point(0, 0);
            this.lblSpacer6.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer6.Name = "lblSpacer6";
            this.lblSpacer6.Size = new System.Drawing.Size(37, 4);
            this.lblSpacer6.TabIndex = 10;
            this.lblSpacer6.Text = "                                  ";
            // 
            // toolStripLDS
            // 
            this.toolStripLDS.AllowMerge = false;
            this.toolStripLDS.AutoSize = false;
            this.toolStripLDS.BackColor = System.Drawing.Color.White;
            this.toolStripLDS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripLDS.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripLDS.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripLDS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnLDS01,
            this.tsBtnLDS02,
            this.tsBtnLDS03,
            this.tsBtnLDS04,
            this.tsBtnLDS05,
            this.tsBtnLDS06,
            this.tsBtnLDS07,
            this.tsBtnLDS08,
            this.tsBtnLDS09,
            this.tsBtnLDS10});
            this.toolStripLDS.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripLDS.Location = new System.Drawing.Point(0, 74);
            this.toolStripLDS.Name = "toolStripLDS";
            this.toolStripLDS.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripLDS.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripLDS.Size = new System.Drawing.Size(750, 35);
            this.toolStripLDS.TabIndex = 6;
            this.toolStripLDS.Text = "toolStripLDS";
            this.toolStripLDS.Resize += new System.EventHandler(this.toolStripLDS_Resize);
            // 
            // tsBtnLDS01
            // 
            this.tsBtnLDS01.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS01.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS01.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS01.Name = "tsBtnLDS01";
            this.tsBtnLDS01.Size = new System.Drawing.Size(55, 35);
            this.tsBtnLDS01.Text = "10\r\n<=1638";
            // 
            // tsBtnLDS02
            // 
            this.tsBtnLDS02.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS02.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS02.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS02.Name = "tsBtnLDS02";
            this.tsBtnLDS02.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS02.Text = "9\r\n1639-1820";
            // 
            // tsBtnLDS03
            // 
            this.tsBtnLDS03.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS03.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS03.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS03.Name = "tsBtnLDS03";
            this.tsBtnLDS03.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS03.Text = "8\r\n1821-2048";
            // 
            // tsBtnLDS04
            // 
            this.tsBtnLDS04.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS04.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS04.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS04.Name = "tsBtnLDS04";
            this.tsBtnLDS04.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS04.Text = "7\r\n2049-2340";
            // 
            // tsBtnLDS05
            // 
            this.tsBtnLDS05.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS05.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS05.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS05.Name = "tsBtnLDS05";
            this.tsBtnLDS05.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS05.Text = "6\r\n2341-2730";
            // 
            // tsBtnLDS06
            // 
            this.tsBtnLDS06.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS06.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS06.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS06.Name = "tsBtnLDS06";
            this.tsBtnLDS06.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS06.Text = "5\r\n2731-3276";
            // 
            // tsBtnLDS07
            // 
            this.tsBtnLDS07.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS07.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS07.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS07.Name = "tsBtnLDS07";
            this.tsBtnLDS07.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS07.Text = "4\r\n3277-4096";
            // 
            // tsBtnLDS08
            // 
            this.tsBtnLDS08.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS08.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS08.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS08.Name = "tsBtnLDS08";
            this.tsBtnLDS08.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS08.Text = "3\r\n4097-5461";
            // 
            // tsBtnLDS09
            // 
            this.tsBtnLDS09.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS09.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS09.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS09.Name = "tsBtnLDS09";
            this.tsBtnLDS09.Size = new System.Drawing.Size(70, 35);
            this.tsBtnLDS09.Text = "2\r\n5462-8192";
            // 
            // tsBtnLDS10
            // 
            this.tsBtnLDS10.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnLDS10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnLDS10.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnLDS10.Name = "tsBtnLDS10";
            this.tsBtnLDS10.Size = new System.Drawing.Size(51, 35);
            this.tsBtnLDS10.Text = "1\r\n8192<";
            // 
            // lblSpacer2
            // 
            this.lblSpacer2.AutoSize = true;
            this.lblSpacer2.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer2.Font = new System.Drawing.Font("Microsoft Sans Serif", 1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer2.Location = new System.Drawing.Point(0, 72);
            this.lblSpacer2.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer2.Name = "lblSpacer2";
            this.lblSpacer2.Size = new System.Drawing.Size(36, 2);
            this.lblSpacer2.TabIndex = 9;
            this.lblSpacer2.Text = "                                  ";
            // 
            // toolStripVGPRs
            // 
            this.toolStripVGPRs.AutoSize = false;
            this.toolStripVGPRs.BackColor = System.Drawing.Color.White;
            this.toolStripVGPRs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripVGPRs.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripVGPRs.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripVGPRs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnVGPRs01,
            this.tsBtnVGPRs02,
            this.tsBtnVGPRs03,
            this.tsBtnVGPRs04,
            this.tsBtnVGPRs05,
            this.tsBtnVGPRs06,
            this.tsBtnVGPRs07,
            this.tsBtnVGPRs08,
            this.tsBtnVGPRs09,
            this.tsBtnVGPRs10});
            this.toolStripVGPRs.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripVGPRs.Location = new System.Drawing.Point(0, 37);
            this.toolStripVGPRs.Name = "toolStripVGPRs";
            this.toolStripVGPRs.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripVGPRs.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripVGPRs.Size = new System.Drawing.Size(750, 35);
            this.toolStripVGPRs.TabIndex = 7;
            this.toolStripVGPRs.Text = "toolStripVGPRs";
            // 
            // tsBtnVGPRs01
            // 
            this.tsBtnVGPRs01.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs01.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs01.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs01.Name = "tsBtnVGPRs01";
            this.tsBtnVGPRs01.Size = new System.Drawing.Size(43, 35);
            this.tsBtnVGPRs01.Text = "10\r\n<=24";
            // 
            // tsBtnVGPRs02
            // 
            this.tsBtnVGPRs02.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs02.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs02.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs02.Name = "tsBtnVGPRs02";
            this.tsBtnVGPRs02.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs02.Text = "9\r\n25-28";
            // 
            // tsBtnVGPRs03
            // 
            this.tsBtnVGPRs03.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs03.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs03.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs03.Name = "tsBtnVGPRs03";
            this.tsBtnVGPRs03.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs03.Text = "8\r\n29-32";
            // 
            // tsBtnVGPRs04
            // 
            this.tsBtnVGPRs04.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs04.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs04.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs04.Name = "tsBtnVGPRs04";
            this.tsBtnVGPRs04.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs04.Text = "7\r\n33-36";
            // 
            // tsBtnVGPRs05
            // 
            this.tsBtnVGPRs05.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs05.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs05.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs05.Name = "tsBtnVGPRs05";
            this.tsBtnVGPRs05.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs05.Text = "6\r\n37-40";
            // 
            // tsBtnVGPRs06
            // 
            this.tsBtnVGPRs06.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs06.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs06.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs06.Name = "tsBtnVGPRs06";
            this.tsBtnVGPRs06.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs06.Text = "5\r\n41-48";
            // 
            // tsBtnVGPRs07
            // 
            this.tsBtnVGPRs07.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs07.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs07.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs07.Name = "tsBtnVGPRs07";
            this.tsBtnVGPRs07.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs07.Text = "4\r\n49-64";
            // 
            // tsBtnVGPRs08
            // 
            this.tsBtnVGPRs08.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs08.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs08.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs08.Name = "tsBtnVGPRs08";
            this.tsBtnVGPRs08.Size = new System.Drawing.Size(46, 35);
            this.tsBtnVGPRs08.Text = "3\r\n65-84";
            // 
            // tsBtnVGPRs09
            // 
            this.tsBtnVGPRs09.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs09.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs09.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs09.Name = "tsBtnVGPRs09";
            this.tsBtnVGPRs09.Size = new System.Drawing.Size(52, 35);
            this.tsBtnVGPRs09.Text = "2\r\n85-128";
            // 
            // tsBtnVGPRs10
            // 
            this.tsBtnVGPRs10.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnVGPRs10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnVGPRs10.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnVGPRs10.Name = "tsBtnVGPRs10";
            this.tsBtnVGPRs10.Size = new System.Drawing.Size(43, 35);
            this.tsBtnVGPRs10.Text = "1\r\n128<";
            // 
            // lblSpacer1
            // 
            this.lblSpacer1.AutoSize = true;
            this.lblSpacer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSpacer1.Font = new System.Drawing.Font("Microsoft Sans Serif", 1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSpacer1.Location = new System.Drawing.Point(0, 35);
            this.lblSpacer1.Margin = new System.Windows.Forms.Padding(2);
            this.lblSpacer1.Name = "lblSpacer1";
            this.lblSpacer1.Size = new System.Drawing.Size(36, 2);
            this.lblSpacer1.TabIndex = 8;
            this.lblSpacer1.Text = "                                  ";
            // 
            // toolStripSGPRs
            // 
            this.toolStripSGPRs.AutoSize = false;
            this.toolStripSGPRs.BackColor = System.Drawing.Color.White;
            this.toolStripSGPRs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripSGPRs.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripSGPRs.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSGPRs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnSGPRs01,
            this.tsBtnSGPRs02,
            this.tsBtnSGPRs03,
            this.tsBtnSGPRs04,
            this.tsBtnSGPRs05,
            this.tsBtnSGPRs06,
            this.tsBtnSGPRs07});
            this.toolStripSGPRs.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripSGPRs.Location = new System.Drawing.Point(0, 0);
            this.toolStripSGPRs.Name = "toolStripSGPRs";
            this.toolStripSGPRs.Padding = new System.Windows.Forms.Padding(0);
            this.toolStripSGPRs.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripSGPRs.Size = new System.Drawing.Size(750, 35);
            this.toolStripSGPRs.TabIndex = 5;
            this.toolStripSGPRs.Text = "toolStripSGPRs";
            // 
            // tsBtnSGPRs01
            // 
            this.tsBtnSGPRs01.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs01.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs01.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs01.Name = "tsBtnSGPRs01";
            this.tsBtnSGPRs01.Size = new System.Drawing.Size(43, 35);
            this.tsBtnSGPRs01.Text = "10\r\n<=48";
            // 
            // tsBtnSGPRs02
            // 
            this.tsBtnSGPRs02.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs02.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs02.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs02.Name = "tsBtnSGPRs02";
            this.tsBtnSGPRs02.Size = new System.Drawing.Size(46, 35);
            this.tsBtnSGPRs02.Text = "9\r\n49-56";
            // 
            // tsBtnSGPRs03
            // 
            this.tsBtnSGPRs03.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs03.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs03.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs03.Name = "tsBtnSGPRs03";
            this.tsBtnSGPRs03.Size = new System.Drawing.Size(46, 35);
            this.tsBtnSGPRs03.Text = "8\r\n57-64";
            // 
            // tsBtnSGPRs04
            // 
            this.tsBtnSGPRs04.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs04.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs04.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs04.Name = "tsBtnSGPRs04";
            this.tsBtnSGPRs04.Size = new System.Drawing.Size(46, 35);
            this.tsBtnSGPRs04.Text = "7\r\n65-72";
            // 
            // tsBtnSGPRs05
            // 
            this.tsBtnSGPRs05.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs05.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs05.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs05.Name = "tsBtnSGPRs05";
            this.tsBtnSGPRs05.Size = new System.Drawing.Size(46, 35);
            this.tsBtnSGPRs05.Text = "6\r\n73-80";
            // 
            // tsBtnSGPRs06
            // 
            this.tsBtnSGPRs06.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs06.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs06.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs06.Name = "tsBtnSGPRs06";
            this.tsBtnSGPRs06.Size = new System.Drawing.Size(46, 35);
            this.tsBtnSGPRs06.Text = "5\r\n81-96";
            // 
            // tsBtnSGPRs07
            // 
            this.tsBtnSGPRs07.BackColor = System.Drawing.SystemColors.Window;
            this.tsBtnSGPRs07.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tsBtnSGPRs07.Margin = new System.Windows.Forms.Padding(0);
            this.tsBtnSGPRs07.Name = "tsBtnSGPRs07";
            this.tsBtnSGPRs07.Size = new System.Drawing.Size(37, 35);
            this.tsBtnSGPRs07.Text = "4\r\n96<";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Top;
            this.label3.Location = new System.Drawing.Point(1, 28);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.label3.Size = new System.Drawing.Size(397, 15);
            this.label3.TabIndex = 13;
            this.label3.Text = "Applies to local workgroup dimensions of (4,4,4) and Dynamic LDS Usage (0 bytes)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(1, 14);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.label2.Size = new System.Drawing.Size(315, 14);
            this.label2.TabIndex = 0;
            this.label2.Text = "The effect of resource usage on the number of concurrent waves";
            // 
            // toolStripSAnalyzer
            // 
            this.toolStripSAnalyzer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripSAnalyzer.ImageScalingSize = new System.Drawing.Size(22, 22);
            this.toolStripSAnalyzer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnNew,
            this.tsBtnLoad,
            this.tsBtnSave,
            this.tsBtnSaveAs,
            this.toolStripSeparator3,
            this.tsComboBoxSelectPanels,
            this.lblTextPanels3,
            this.tsCheckBoxSyncAsic,
            this.toolStripSeparator5,
            this.toolStripComboBoxEntryPoint,
            this.tsLabelEntryPoint,
            this.toolStripSeparator4,
            this.tsCBoxTarget,
            this.tsLabelTarget,
            this.toolStripSeparator2,
            this.tsCBoxShaderCodeFormat,
            this.tsLabelShaderFormat,
            this.toolStripSeparator1,
            this.tsBtnCompileOptions,
            this.tsBtnCompile});
            this.toolStripSAnalyzer.Location = new System.Drawing.Point(0, 0);
            this.toolStripSAnalyzer.Name = "toolStripSAnalyzer";
            this.toolStripSAnalyzer.Size = new System.Drawing.Size(1283, 29);
            this.toolStripSAnalyzer.TabIndex = 9;
            this.toolStripSAnalyzer.Text = "toolStrip1";
            // 
            // tsBtnNew
            // 
            this.tsBtnNew.BackColor = System.Drawing.SystemColors.Control;
            this.tsBtnNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnNew.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnNew.Image")));
            this.tsBtnNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnNew.Name = "tsBtnNew";
            this.tsBtnNew.Size = new System.Drawing.Size(26, 26);
            this.tsBtnNew.Text = "New";
            this.tsBtnNew.ToolTipText = "Create New Source, Clear current contents";
            this.tsBtnNew.Click += new System.EventHandler(this.NewFile);
            // 
            // tsBtnLoad
            // 
            this.tsBtnLoad.BackColor = System.Drawing.SystemColors.Control;
            this.tsBtnLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnLoad.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnLoad.Image")));
            this.tsBtnLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnLoad.Name = "tsBtnLoad";
            this.tsBtnLoad.Size = new System.Drawing.Size(26, 26);
            this.tsBtnLoad.Text = "Load";
            this.tsBtnLoad.ToolTipText = "Load source code";
            this.tsBtnLoad.Click += new System.EventHandler(this.LoadFile);
            // 
            // tsBtnSave
            // 
            this.tsBtnSave.BackColor = System.Drawing.SystemColors.Control;
            this.tsBtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnSave.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnSave.Image")));
            this.tsBtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnSave.Name = "tsBtnSave";
            this.tsBtnSave.Size = new System.Drawing.Size(26, 26);
            this.tsBtnSave.Text = "Save";
            this.tsBtnSave.ToolTipText = "Save source code";
            this.tsBtnSave.Click += new System.EventHandler(this.SaveFile);
            // 
            // tsBtnSaveAs
            // 
            this.tsBtnSaveAs.BackColor = System.Drawing.SystemColors.Control;
            this.tsBtnSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnSaveAs.Image")));
            this.tsBtnSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnSaveAs.Name = "tsBtnSaveAs";
            this.tsBtnSaveAs.Size = new System.Drawing.Size(26, 26);
            this.tsBtnSaveAs.Text = "Save As";
            this.tsBtnSaveAs.ToolTipText = "Save as new source file";
            this.tsBtnSaveAs.Click += new System.EventHandler(this.SaveAs);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 29);
            // 
            // tsComboBoxSelectPanels
            // 
            this.tsComboBoxSelectPanels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsComboBoxSelectPanels.BackColor = System.Drawing.SystemColors.Window;
            this.tsComboBoxSelectPanels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsComboBoxSelectPanels.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.tsComboBoxSelectPanels.Name = "tsComboBoxSelectPanels";
            this.tsComboBoxSelectPanels.Size = new System.Drawing.Size(75, 29);
            this.tsComboBoxSelectPanels.ToolTipText = "Select number of visible code panels";
            // 
            // lblTextPanels3
            // 
            this.lblTextPanels3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.lblTextPanels3.Name = "lblTextPanels3";
            this.lblTextPanels3.Size = new System.Drawing.Size(74, 26);
            this.lblTextPanels3.Text = "Text Panel(s)";
            this.lblTextPanels3.ToolTipText = "Number of visible code panels";
            // 
            // tsCheckBoxSyncAsic
            // 
            this.tsCheckBoxSyncAsic.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsCheckBoxSyncAsic.Checked = false;
            this.tsCheckBoxSyncAsic.Enabled = false;
            this.tsCheckBoxSyncAsic.Name = "tsCheckBoxSyncAsic";
            this.tsCheckBoxSyncAsic.Size = new System.Drawing.Size(79, 26);
            this.tsCheckBoxSyncAsic.Text = "Sync ASIC";
            this.tsCheckBoxSyncAsic.ToolTipText = "Syncronize ASIC selection across text panels";
            this.tsCheckBoxSyncAsic.Visible = false;
            this.tsCheckBoxSyncAsic.CheckedChanged += new System.EventHandler(this.TSCheckBoxSyncAsic_CheckedChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 29);
            // 
            // toolStripComboBoxEntryPoint
            // 
            this.toolStripComboBoxEntryPoint.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripComboBoxEntryPoint.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.toolStripComboBoxEntryPoint.Name = "toolStripComboBoxEntryPoint";
            this.toolStripComboBoxEntryPoint.Size = new System.Drawing.Size(75, 29);
            // 
            // tsLabelEntryPoint
            // 
            this.tsLabelEntryPoint.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsLabelEntryPoint.Name = "tsLabelEntryPoint";
            this.tsLabelEntryPoint.Size = new System.Drawing.Size(65, 26);
            this.tsLabelEntryPoint.Text = "Entry Point";
            this.tsLabelEntryPoint.ToolTipText = "Function Entry Point (Can be manually typed in for override)";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 29);
            // 
            // tsCBoxTarget
            // 
            this.tsCBoxTarget.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsCBoxTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsCBoxTarget.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.tsCBoxTarget.Name = "tsCBoxTarget";
            this.tsCBoxTarget.Size = new System.Drawing.Size(75, 29);
            this.tsCBoxTarget.ToolTipText = "Select Shader Target";
            // 
            // tsLabelTarget
            // 
            this.tsLabelTarget.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsLabelTarget.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsLabelTarget.Name = "tsLabelTarget";
            this.tsLabelTarget.Size = new System.Drawing.Size(41, 26);
            this.tsLabelTarget.Text = "Target";
            this.tsLabelTarget.ToolTipText = "Target Shader";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 29);
            this.toolStripSeparator2.Visible = false;
            // 
            // tsCBoxShaderCodeFormat
            // 
            this.tsCBoxShaderCodeFormat.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsCBoxShaderCodeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tsCBoxShaderCodeFormat.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.tsCBoxShaderCodeFormat.Items.AddRange(new object[] {
            FORMAT_HLSL,
            FORMAT_D3D_ASM,
            FORMAT_GLSL});
            this.tsCBoxShaderCodeFormat.Name = "tsCBoxShaderCodeFormat";
            this.tsCBoxShaderCodeFormat.Size = new System.Drawing.Size(75, 29);
            this.tsCBoxShaderCodeFormat.ToolTipText = "Shader Format. Select to override auto shader format detection";
            this.tsCBoxShaderCodeFormat.SelectedIndexChanged += new System.EventHandler(this.tsCBoxShaderCodeFormat_SelectedIndexChanged);
            // 
            // tsLabelShaderFormat
            // 
            this.tsLabelShaderFormat.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsLabelShaderFormat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsLabelShaderFormat.Name = "tsLabelShaderFormat";
            this.tsLabelShaderFormat.Size = new System.Drawing.Size(84, 26);
            this.tsLabelShaderFormat.Text = "Shader Format";
            this.tsLabelShaderFormat.ToolTipText = "Shader language type, HLSL, D3D Assembly and GLSL supported";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 29);
            this.toolStripSeparator1.Visible = false;
            // 
            // tsBtnCompileOptions
            // 
            this.tsBtnCompileOptions.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsBtnCompileOptions.BackColor = System.Drawing.SystemColors.Control;
            this.tsBtnCompileOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnCompileOptions.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnCompileOptions.Image")));
            this.tsBtnCompileOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnCompileOptions.Name = "tsBtnCompileOptions";
            this.tsBtnCompileOptions.Size = new System.Drawing.Size(26, 26);
            this.tsBtnCompileOptions.Text = "Shader Analyzer Compile Options";
            this.tsBtnCompileOptions.Click += new System.EventHandler(this.TSBtnCompileOptions_Click);
            // 
            // tsBtnCompile
            // 
            this.tsBtnCompile.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsBtnCompile.BackColor = System.Drawing.SystemColors.Control;
            this.tsBtnCompile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnCompile.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnCompile.Image")));
            this.tsBtnCompile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnCompile.Name = "tsBtnCompile";
            this.tsBtnCompile.Size = new System.Drawing.Size(26, 26);
            this.tsBtnCompile.Text = "Compile";
            this.tsBtnCompile.ToolTipText = "Compile Source (F7)";
            this.tsBtnCompile.Click += new System.EventHandler(this.CompileShaderAnalyzer);
            // 
            // ShaderAnalyzerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1283, 753);
            this.Controls.Add(this.SplitCtrlFull);
            this.Controls.Add(this.toolStripSAnalyzer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ShaderAnalyzerForm";
            this.TabText = "Shader Analyzer";
            this.Text = "Shader Analyzer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SAFormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SAFormClosed);
            this.Shown += new System.EventHandler(this.SAFormShown);
            this.VisibleChanged += new System.EventHandler(this.ShowHideEvent);
            this.SplitCtrlFull.Panel1.ResumeLayout(false);
            this.SplitCtrlFull.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitCtrlFull)).EndInit();
            this.SplitCtrlFull.ResumeLayout(false);
            this.codeGrpBox.ResumeLayout(false);
            this.SplitConTopMain.Panel1.ResumeLayout(false);
            this.SplitConTopMain.Panel1.PerformLayout();
            this.SplitConTopMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitConTopMain)).EndInit();
            this.SplitConTopMain.ResumeLayout(false);
            this.toolStrip1stPanel.ResumeLayout(false);
            this.toolStrip1stPanel.PerformLayout();
            this.splitCtrlTop2nd.Panel1.ResumeLayout(false);
            this.splitCtrlTop2nd.Panel1.PerformLayout();
            this.splitCtrlTop2nd.Panel2.ResumeLayout(false);
            this.splitCtrlTop2nd.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitCtrlTop2nd)).EndInit();
            this.splitCtrlTop2nd.ResumeLayout(false);
            this.toolStrip2ndPanel.ResumeLayout(false);
            this.toolStrip2ndPanel.PerformLayout();
            this.toolStrip3rdPanel.ResumeLayout(false);
            this.toolStrip3rdPanel.PerformLayout();
            this.tabControlBottom.ResumeLayout(false);
            this.tabStatictics.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.StatsDataGrid)).EndInit();
            this.tabNewStats.ResumeLayout(false);
            this.WaveFullSplitContainer.Panel1.ResumeLayout(false);
            this.WaveFullSplitContainer.Panel1.PerformLayout();
            this.WaveFullSplitContainer.Panel2.ResumeLayout(false);
            this.WaveFullSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WaveFullSplitContainer)).EndInit();
            this.WaveFullSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvEffectiveConstraint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLDSReminder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTop)).EndInit();
            this.AsicPanel.ResumeLayout(false);
            this.AsicPanel.PerformLayout();
            this.groupBoxRefTable.ResumeLayout(false);
            this.groupBoxRefTable.PerformLayout();
            this.panelWaveInfo.ResumeLayout(false);
            this.panelWaveInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.WaveToolBarsSplitContainer.Panel1.ResumeLayout(false);
            this.WaveToolBarsSplitContainer.Panel1.PerformLayout();
            this.WaveToolBarsSplitContainer.Panel2.ResumeLayout(false);
            this.WaveToolBarsSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WaveToolBarsSplitContainer)).EndInit();
            this.WaveToolBarsSplitContainer.ResumeLayout(false);
            this.toolStripLDS.ResumeLayout(false);
            this.toolStripLDS.PerformLayout();
            this.toolStripVGPRs.ResumeLayout(false);
            this.toolStripVGPRs.PerformLayout();
            this.toolStripSGPRs.ResumeLayout(false);
            this.toolStripSGPRs.PerformLayout();
            this.toolStripSAnalyzer.ResumeLayout(false);
            this.toolStripSAnalyzer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
