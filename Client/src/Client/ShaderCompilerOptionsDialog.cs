/*
 * SetData must run before the dialog is shown: it keeps the caller's flag map and record and fills
 * the list from the map in its enumeration order. Selecting an item looks its text back up in the
 * map for the help label. The OK click handler copies every tick back by that same text before the
 * form closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Shows the compiler flags of the shader being edited, one tick box each, and the entry point
    /// when a compiled shader record is given. OK writes the ticks back into the flag map and the
    /// entry point into the record; Cancel leaves both as they were.
    /// </summary>
    public class ShaderCompilerOptionsDialog : Form
    {
        /// <summary>
        /// The caller's own dictionary, not a copy, so the OK handler's writes change the caller's
        /// flags; each list item's text is its key here.
        /// </summary>
        private Dictionary<string, CompilerFlag> compilerFlagMap;
        private CompiledShaderRecord shaderRecord;
        private Label stageLabel;
        private Label entryPointLabel;
        private TextBox entryPointTextBox;
        private CheckedListBox flagList;
        private Label toolTipLabel;
        private Button okButton;
        private Button cancelButton;

        public ShaderCompilerOptionsDialog()
        {
            InitializeComponent();
        }

        public void SetData(ref Dictionary<string, CompilerFlag> compilerFlagMap, string stage, CompiledShaderRecord shaderRecord = null)
        {
            this.compilerFlagMap = compilerFlagMap;
            this.shaderRecord = shaderRecord;

            stageLabel.Text = "Stage: " + stage;
            // With no record the box is both disabled and emptied, so an entry point from an
            // earlier SetData call is never left on show.
            entryPointTextBox.Enabled = (shaderRecord != null);
            entryPointTextBox.Text = (shaderRecord != null) ? shaderRecord.EntryPoint : string.Empty;
            toolTipLabel.Text = string.Empty;
            // Clearing first lets SetData be called again on the same dialog without duplicating
            // rows.
            flagList.Items.Clear();
            foreach (KeyValuePair<string, CompilerFlag> flag in compilerFlagMap)
            {
                flagList.Items.Add(flag.Key, flag.Value.State);
            }
        }

        private void FlagList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (flagList.SelectedItem != null)
            {
                // The cast holds because every item was added as a map key string in SetData.
                toolTipLabel.Text = compilerFlagMap[(string)flagList.SelectedItem].ToolTip;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Items are matched to the map by their text, so each item must still be a key of the
            // map passed to SetData.
            for (int i = 0; i < flagList.Items.Count; ++i)
            {
                compilerFlagMap[(string)flagList.Items[i]].State = flagList.GetItemChecked(i);
            }
            if (shaderRecord != null)
            {
                shaderRecord.EntryPoint = entryPointTextBox.Text;
            }
        }

        private void InitializeComponent()
        {
            this.stageLabel = new Label();
            this.entryPointLabel = new Label();
            this.entryPointTextBox = new TextBox();
            this.flagList = new CheckedListBox();
            this.toolTipLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // stageLabel
            // 
            this.stageLabel.Location = new System.Drawing.Point(12, 9);
            this.stageLabel.Name = "stageLabel";
            this.stageLabel.Size = new System.Drawing.Size(300, 20);
            // 
            // entryPointLabel
            // 
            this.entryPointLabel.Location = new System.Drawing.Point(12, 35);
            this.entryPointLabel.Name = "entryPointLabel";
            this.entryPointLabel.Size = new System.Drawing.Size(70, 20);
            this.entryPointLabel.Text = "Entry point:";
            // 
            // entryPointTextBox
            // 
            this.entryPointTextBox.Location = new System.Drawing.Point(88, 32);
            this.entryPointTextBox.Name = "entryPointTextBox";
            this.entryPointTextBox.Size = new System.Drawing.Size(224, 20);
            // 
            // flagList
            // 
            this.flagList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flagList.CheckOnClick = true;
            this.flagList.Location = new System.Drawing.Point(12, 58);
            this.flagList.Name = "flagList";
            this.flagList.Size = new System.Drawing.Size(300, 184);
            this.flagList.SelectedIndexChanged += new EventHandler(this.FlagList_SelectedIndexChanged);
            // 
            // toolTipLabel
            // 
            this.toolTipLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.toolTipLabel.Location = new System.Drawing.Point(12, 248);
            this.toolTipLabel.Name = "toolTipLabel";
            this.toolTipLabel.Size = new System.Drawing.Size(300, 40);
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(156, 294);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(237, 294);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // ShaderCompilerOptionsDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(324, 329);
            this.Controls.Add(this.stageLabel);
            this.Controls.Add(this.entryPointLabel);
            this.Controls.Add(this.entryPointTextBox);
            this.Controls.Add(this.flagList);
            this.Controls.Add(this.toolTipLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MinimizeBox = false;
            this.Name = "ShaderCompilerOptionsDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Shader Compiler Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
