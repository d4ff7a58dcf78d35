/*
 * Collects a trimmed layout name through a modal form. GetRenameLayoutName builds the dialog, and
 * OkButton_Click closes it with OK only after the caller's validator accepts the name, so the name
 * read back has already been checked.
 */
using System;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Asks for a new name for a user layout. OK is refused while the name is empty or the
    /// validator rejects it, and the reason is shown under the text box.
    /// </summary>
    public class RenameLayoutDialog : Form
    {
        /// <summary>
        /// Returns true to accept the name; on false, errorMessage is the text placed in the red
        /// label.
        /// </summary>
        public delegate bool ValidateNameDelegate(string layoutName, out string errorMessage);

        private ValidateNameDelegate validateName;
        private TextBox nameTextBox;
        private Label errorLabel;
        private Button okButton;
        private Button cancelButton;

        public RenameLayoutDialog(string layoutName, ValidateNameDelegate validateName)
        {
            this.validateName = validateName;
            InitializeComponent();
            nameTextBox.Text = layoutName;
        }

        /// <summary>
        /// Shows the dialog with layoutName filled in. On OK, layoutName holds the new name and
        /// the result is true.
        /// </summary>
        public static bool GetRenameLayoutName(ref string layoutName, ValidateNameDelegate validateName)
        {
            using (RenameLayoutDialog dialog = new RenameLayoutDialog(layoutName, validateName))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                layoutName = dialog.nameTextBox.Text.Trim();
                return true;
            }
        }

        /// <summary>
        /// The OK button has no DialogResult of its own, so the form stays open until this handler
        /// sets one. Enter reaches this handler through AcceptButton.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            string layoutName = nameTextBox.Text.Trim();
            // An empty name skips the validator through the short-circuit, so this message is
            // preset; the out call replaces it otherwise.
            string errorMessage = "A layout name cannot be empty.";
            if (layoutName.Length > 0 && validateName(layoutName, out errorMessage))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                errorLabel.Text = errorMessage;
            }
        }

        private void InitializeComponent()
        {
            this.nameTextBox = new TextBox();
            this.errorLabel = new Label();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(12, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(260, 20);
            // 
            // errorLabel
            // 
            this.errorLabel.ForeColor = System.Drawing.Color.Red;
            this.errorLabel.Location = new System.Drawing.Point(12, 38);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(260, 20);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(116, 64);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 64);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // RenameLayoutDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 99);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameLayoutDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Rename Layout";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
