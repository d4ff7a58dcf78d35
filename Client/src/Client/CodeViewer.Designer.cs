namespace Client
{
    partial class CodeViewer
    {
        private enum ScintillaMarker
        {
            BreakPoint = 0,
            ProgramCounter = 1,
            EntryPoint = 2,
        }

        private enum ScintillaMargin
        {
            BreakPoint = 0,
            LineNumber = 1,
        }

        private enum ScintillaStyle
        {
            Default = 0,
            Comment = 1,
            CommentLine = 2,
            CommentDoc = 3,
            Number = 4,
            Word = 5,
            Preprocessor = 9,
            Word2 = 16,
            GlobalClass = 19
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeViewer));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripDebug = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitter1 = new System.Windows.Forms.ToolStripSeparator();
            this.editShaderButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.shaderInsertButton = new System.Windows.Forms.ToolStripButton();
            this.shaderRestoreButton = new System.Windows.Forms.ToolStripButton();
            this.compilerOptions = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.shaderSaveButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.codeBrowser = new ScintillaNet.Scintilla();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.registerBufferOptions = new System.Windows.Forms.ComboBox();
            this.resultsBufferLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.drawMaskLabel = new System.Windows.Forms.Label();
            this.pictureUI = new Client.Controls.PictureUIControl();
            this.registerTable = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.codeBrowser)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.registerTable)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.registerTable);
            this.splitContainer1.Panel2MinSize = 75;
            this.splitContainer1.Size = new System.Drawing.Size(796, 574);
            this.splitContainer1.SplitterDistance = 483;
            this.splitContainer1.TabIndex = 9;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.toolStrip);
            this.splitContainer2.Panel1.Controls.Add(this.codeBrowser);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.AutoScroll = true;
            this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer2.Size = new System.Drawing.Size(796, 483);
            this.splitContainer2.SplitterDistance = 315;
            this.splitContainer2.TabIndex = 4;
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDebug,
            this.toolStripSplitter1,
            this.editShaderButton,
            this.toolStripSeparator2,
            this.shaderInsertButton,
            this.shaderRestoreButton,
            this.compilerOptions,
            this.toolStripSeparator4,
            this.shaderSaveButton,
            this.toolStripSeparator3});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(315, 31);
            this.toolStrip.TabIndex = 5;
            // 
            // toolStripDebug
            // 
            this.toolStripDebug.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDebug.Enabled = false;
            this.toolStripDebug.Image = global::Client.Properties.Resources.Hammer_blue_24;
            this.toolStripDebug.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDebug.Name = "toolStripDebug";
            this.toolStripDebug.Size = new System.Drawing.Size(28, 28);
            this.toolStripDebug.Text = "Debug";
            this.toolStripDebug.Click += new System.EventHandler(this.TsDebugClick);
            // 
            // toolStripSplitter1
            // 
            this.toolStripSplitter1.Name = "toolStripSplitter1";
            this.toolStripSplitter1.Size = new System.Drawing.Size(6, 31);
            // 
            // editShaderButton
            // 
            this.editShaderButton.AutoToolTip = false;
            this.editShaderButton.BackColor = System.Drawing.SystemColors.Control;
            this.editShaderButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editShaderButton.Image = ((System.Drawing.Image)(resources.GetObject("editShaderButton.Image")));
            this.editShaderButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editShaderButton.Name = "editShaderButton";
            this.editShaderButton.Size = new System.Drawing.Size(28, 28);
            this.editShaderButton.Text = "Back";
            this.editShaderButton.ToolTipText = "Enable shader editing";
            this.editShaderButton.Click += new System.EventHandler(this.ShaderEditButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // shaderInsertButton
            // 
            this.shaderInsertButton.AutoToolTip = false;
            this.shaderInsertButton.BackColor = System.Drawing.SystemColors.Control;
            this.shaderInsertButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.shaderInsertButton.Image = ((System.Drawing.Image)(resources.GetObject("shaderInsertButton.Image")));
            this.shaderInsertButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.shaderInsertButton.Name = "shaderInsertButton";
            this.shaderInsertButton.Size = new System.Drawing.Size(28, 28);
            this.shaderInsertButton.Text = "Back";
            this.shaderInsertButton.ToolTipText = "Compile edited shader";
            this.shaderInsertButton.Click += new System.EventHandler(this.InsertShader_Click);
            // 
            // shaderRestoreButton
            // 
            this.shaderRestoreButton.AutoToolTip = false;
            this.shaderRestoreButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.shaderRestoreButton.Image = ((System.Drawing.Image)(resources.GetObject("shaderRestoreButton.Image")));
            this.shaderRestoreButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.shaderRestoreButton.Name = "shaderRestoreButton";
            this.shaderRestoreButton.Size = new System.Drawing.Size(28, 28);
            this.shaderRestoreButton.Text = "Step";
            this.shaderRestoreButton.ToolTipText = "Restore original shader";
            this.shaderRestoreButton.Click += new System.EventHandler(this.RestoreShader_Click);
            // 
            // compilerOptions
            // 
            this.compilerOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.compilerOptions.Image = global::Client.Properties.Resources.Options;
            this.compilerOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.compilerOptions.Name = "compilerOptions";
            this.compilerOptions.Size = new System.Drawing.Size(28, 28);
            this.compilerOptions.Text = "toolStripButton1";
            this.compilerOptions.ToolTipText = "View and set compiler options.";
            this.compilerOptions.Visible = false;
            this.compilerOptions.Click += new System.EventHandler(this.CompilerOptionsClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // shaderSaveButton
            // 
            this.shaderSaveButton.AutoToolTip = false;
            this.shaderSaveButton.BackColor = System.Drawing.SystemColors.Control;
            this.shaderSaveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.shaderSaveButton.Image = ((System.Drawing.Image)(resources.GetObject("shaderSaveButton.Image")));
            this.shaderSaveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.shaderSaveButton.Name = "shaderSaveButton";
            this.shaderSaveButton.Size = new System.Drawing.Size(28, 28);
            this.shaderSaveButton.Text = "Back";
            this.shaderSaveButton.ToolTipText = "Save shader to disk";
            this.shaderSaveButton.Click += new System.EventHandler(this.SaveShader_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // codeBrowser
            // 
            this.codeBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.codeBrowser.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.codeBrowser.IsReadOnly = true;
            this.codeBrowser.Location = new System.Drawing.Point(0, 34);
            this.codeBrowser.Margins.Margin0.IsClickable = true;
            this.codeBrowser.Margins.Margin0.IsMarkerMargin = true;
            this.codeBrowser.Margins.Margin0.Type = ScintillaNet.MarginType.Symbol;
            this.codeBrowser.Margins.Margin0.Width = 16;
            this.codeBrowser.Margins.Margin1.IsMarkerMargin = false;
            this.codeBrowser.Margins.Margin1.Type = ScintillaNet.MarginType.Number;
            this.codeBrowser.Margins.Margin1.Width = 24;
            this.codeBrowser.Name = "codeBrowser";
            this.codeBrowser.Printing.PageSettings.Landscape = true;
            this.codeBrowser.Size = new System.Drawing.Size(312, 446);
            this.codeBrowser.TabIndex = 0;
            this.codeBrowser.DwellStart += new System.EventHandler<ScintillaNet.ScintillaMouseEventArgs>(this.OnCodeBrowserDwellStart);
            this.codeBrowser.DwellEnd += new System.EventHandler<ScintillaNet.ScintillaMouseEventArgs>(this.OnCodeBrowserDwellEnd);
            this.codeBrowser.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CodeBrowserKeyDown); 
            this.codeBrowser.MouseEnter += new System.EventHandler(this.CodeBrowserMouseEnter);
            this.codeBrowser.MouseLeave += new System.EventHandler(this.CodeBrowserMouseLeave);
            this.codeBrowser.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CodeBrowserMouseMove);
            this.codeBrowser.Styles.Default.Font = codeBrowser.Font;
            for (int i = 0; i <= 255; i++)
            {
                if (i == 33 || i == 38)
                {
                    continue;
                }
                codeBrowser.Styles[i].Font = codeBrowser.Font;
            }
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(477, 483);
            this.tableLayoutPanel1.TabIndex = 12;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 279);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(471, 201);
            this.panel2.TabIndex = 11;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 43);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(471, 200);
            this.panel1.TabIndex = 10;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.registerBufferOptions, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.resultsBufferLabel, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 249);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(471, 24);
            this.tableLayoutPanel2.TabIndex = 13;
            // 
            // registerBufferOptions
            // 
            this.registerBufferOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.registerBufferOptions.FormattingEnabled = true;
            this.registerBufferOptions.Items.AddRange(new object[] {
            "Most Recent"});
            this.registerBufferOptions.Location = new System.Drawing.Point(86, 3);
            this.registerBufferOptions.Name = "registerBufferOptions";
            this.registerBufferOptions.Size = new System.Drawing.Size(382, 21);
            this.registerBufferOptions.TabIndex = 9;
            // 
            // resultsBufferLabel
            // 
            this.resultsBufferLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.resultsBufferLabel.AutoSize = true;
            this.resultsBufferLabel.Location = new System.Drawing.Point(3, 5);
            this.resultsBufferLabel.Name = "resultsBufferLabel";
            this.resultsBufferLabel.Size = new System.Drawing.Size(77, 13);
            this.resultsBufferLabel.TabIndex = 8;
            this.resultsBufferLabel.Text = "Register Buffer";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.drawMaskLabel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.pictureUI, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(471, 34);
            this.tableLayoutPanel3.TabIndex = 14;
            // 
            // drawMaskLabel
            // 
            this.drawMaskLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.drawMaskLabel.AutoSize = true;
            this.drawMaskLabel.Location = new System.Drawing.Point(3, 10);
            this.drawMaskLabel.Name = "drawMaskLabel";
            this.drawMaskLabel.Size = new System.Drawing.Size(61, 13);
            this.drawMaskLabel.TabIndex = 7;
            this.drawMaskLabel.Text = "Draw Mask";
            // 
            // pictureUI
            // 
            this.pictureUI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureUI.Location = new System.Drawing.Point(70, 3);
            this.pictureUI.Name = "pictureUI";
            this.pictureUI.Size = new System.Drawing.Size(398, 28);
            this.pictureUI.TabIndex = 8;
            // 
            // registerTable
            // 
            this.registerTable.AllowUserToAddRows = false;
            this.registerTable.AllowUserToDeleteRows = false;
            this.registerTable.AllowUserToResizeColumns = false;
            this.registerTable.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.registerTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.registerTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.registerTable.DefaultCellStyle = dataGridViewCellStyle2;
            this.registerTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.registerTable.Location = new System.Drawing.Point(0, 0);
            this.registerTable.Margin = new System.Windows.Forms.Padding(0);
            this.registerTable.MultiSelect = false;
            this.registerTable.Name = "registerTable";
            this.registerTable.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.registerTable.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.registerTable.RowHeadersVisible = false;
            this.registerTable.ShowEditingIcon = false;
            this.registerTable.Size = new System.Drawing.Size(796, 87);
            this.registerTable.TabIndex = 6;
            // 
            // CodeViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(796, 574);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true; 
            this.Name = "CodeViewer";
            this.TabText = "Shader Debugger";
            this.Text = "Shader Debugger";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShaderDebuggerDialog_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ShaderDebuggerDialogKeyDown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.codeBrowser)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.registerTable)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private ScintillaNet.Scintilla codeBrowser;
        private System.Windows.Forms.DataGridView registerTable;
        private System.Windows.Forms.Label drawMaskLabel;
        private System.Windows.Forms.Label resultsBufferLabel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ComboBox registerBufferOptions;
        private System.Windows.Forms.ToolStripButton toolStripDebug;
        private System.Windows.Forms.ToolStripSeparator toolStripSplitter1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Client.Controls.PictureUIControl pictureUI;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton shaderInsertButton;
        private System.Windows.Forms.ToolStripButton shaderRestoreButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton shaderSaveButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton editShaderButton;
        private System.Windows.Forms.ToolStripButton compilerOptions;
    }

}
