/*
 * Collects a profile name and run count, then runs the owner's work while the dialog stays
 * responsive. OK locks the inputs and starts okWorker, whose DoWork raises OnOk on a background
 * thread. The handler reads the name and run count through the getters and reports progress
 * through SetProgressBarTwoParam, which hops to the UI thread. RunWorkerCompleted unlocks the
 * inputs, raises WorkCompleteEvent and then closes with OK or keeps the form open when DoNotClose
 * is set. While the worker runs, FormClosing refuses every close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Asks for the name and the number of runs of a new profile. OK raises OnOk on a worker thread,
    /// so the profile runs while the progress bar moves and Cancel stays usable; WorkCompleteEvent
    /// follows when it is done. The form then closes, unless an OnOk handler set DoNotClose.
    /// </summary>
    public class ProfileNameForm : Form
    {
        /// <summary>
        /// Raised on okWorker's thread, not the UI thread, so handlers must reach controls only
        /// through members that marshal, as SetProgressBarTwoParam does.
        /// </summary>
        public event EventHandler OnOk;
        public event EventHandler PreCancelEvent;
        public event EventHandler WorkCompleteEvent;

        /// <summary>
        /// The one worker behind OK; the IsBusy checks in the click and closing handlers all refer
        /// to it.
        /// </summary>
        private BackgroundWorker okWorker = new BackgroundWorker();

        public ProfileNameForm()
        {
            InitializeComponent();

            okWorker.DoWork += new DoWorkEventHandler(OkWorker_DoWork);
            okWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OkWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Set by an OnOk handler that rejects the name, so the form stays open for another one.
        /// </summary>
        public bool DoNotClose { get; set; }

        public string GetProfileName()
        {
            return nameTextBox.Text;
        }

        public int GetNumOfRun()
        {
            return (int)numOfRunUpDown.Value;
        }

        public void SetNumOfRun(int numOfRun)
        {
            // Clamps to the designer range 1 to 100 before assigning, because NumericUpDown throws
            // for a value outside Minimum..Maximum; 0 becomes 1 and 250 becomes 100.
            numOfRunUpDown.Value = Math.Max(numOfRunUpDown.Minimum, Math.Min(numOfRunUpDown.Maximum, numOfRun));
        }

        public void SetTextBoxText(string text)
        {
            nameTextBox.Text = text;
        }

        /// <summary>
        /// Progress callback of the profiler (run a of b); may be called from the worker thread.
        /// </summary>
        public void SetProgressBarTwoParam(int a, int b)
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous, so the worker waits until the bar has been updated.
                Invoke(new ProfileDataSingle.TwoParamDelegate(SetProgressBarTwoParam), new object[] { a, b });
                return;
            }

            // Maximum is set first and kept at least 1 so that the clamped Value always fits; for
            // b = 0 the bar gets Maximum 1, and a = 5 with b = 3 shows 3 of 3.
            profileProgressBar.Maximum = Math.Max(1, b);
            profileProgressBar.Value = Math.Max(0, Math.Min(profileProgressBar.Maximum, a));
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // RunWorkerAsync throws on a busy worker, so a second OK, for example from Enter
            // through AcceptButton, is ignored.
            if (okWorker.IsBusy)
            {
                return;
            }

            // Cleared on every run so that a rejection from an earlier run cannot keep the form
            // open.
            DoNotClose = false;
            profileProgressBar.Value = 0;
            // The inputs stay locked until the worker completes, so the name and run count cannot
            // change while the profile runs.
            okButton.Enabled = false;
            nameTextBox.Enabled = false;
            numOfRunUpDown.Enabled = false;
            okWorker.RunWorkerAsync();
        }

        private void OkWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (OnOk != null)
            {
                OnOk(this, EventArgs.Empty);
            }
        }

        private void OkWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread, after OnOk has returned.
            okButton.Enabled = true;
            nameTextBox.Enabled = true;
            numOfRunUpDown.Enabled = true;

            if (WorkCompleteEvent != null)
            {
                // Raised before the close decision, so its handlers can still set DoNotClose.
                WorkCompleteEvent(this, EventArgs.Empty);
            }

            if (DoNotClose)
            {
                // Reset so that the next OK starts from the default of closing.
                DoNotClose = false;
                nameTextBox.SelectAll();
                nameTextBox.Focus();
            }
            else
            {
                // IsBusy is already false when RunWorkerCompleted runs, so FormClosing lets this
                // Close through.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Cancel tells the owner first, so it can stop a profile that is running; the form then
        /// closes once that profile has ended.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (PreCancelEvent != null)
            {
                PreCancelEvent(this, EventArgs.Empty);
            }

            // While a profile runs, the form is not closed here.
            if (!okWorker.IsBusy)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void ProfileNameForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The profile must finish before the form that receives its progress goes away.
            if (okWorker.IsBusy)
            {
                e.Cancel = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.numOfRunLabel = new System.Windows.Forms.Label();
            this.numOfRunUpDown = new System.Windows.Forms.NumericUpDown();
            this.profileProgressBar = new System.Windows.Forms.ProgressBar();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numOfRunUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(70, 13);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Profile Name:";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(100, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(200, 20);
            this.nameTextBox.TabIndex = 1;
            // 
            // numOfRunLabel
            // 
            this.numOfRunLabel.AutoSize = true;
            this.numOfRunLabel.Location = new System.Drawing.Point(12, 41);
            this.numOfRunLabel.Name = "numOfRunLabel";
            this.numOfRunLabel.Size = new System.Drawing.Size(82, 13);
            this.numOfRunLabel.TabIndex = 2;
            this.numOfRunLabel.Text = "Number of Runs:";
            // 
            // numOfRunUpDown
            // 
            this.numOfRunUpDown.Location = new System.Drawing.Point(100, 38);
            this.numOfRunUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numOfRunUpDown.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numOfRunUpDown.Name = "numOfRunUpDown";
            this.numOfRunUpDown.Size = new System.Drawing.Size(60, 20);
            this.numOfRunUpDown.TabIndex = 3;
            this.numOfRunUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // profileProgressBar
            // 
            this.profileProgressBar.Location = new System.Drawing.Point(12, 66);
            this.profileProgressBar.Name = "profileProgressBar";
            this.profileProgressBar.Size = new System.Drawing.Size(288, 12);
            this.profileProgressBar.TabIndex = 4;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(144, 86);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(225, 86);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ProfileNameForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 118);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.numOfRunLabel);
            this.Controls.Add(this.numOfRunUpDown);
            this.Controls.Add(this.profileProgressBar);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfileNameForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "New Profile";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProfileNameForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numOfRunUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Control declarations
        private IContainer components = null;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label numOfRunLabel;
        private NumericUpDown numOfRunUpDown;
        private ProgressBar profileProgressBar;
        private Button okButton;
        private Button cancelButton;
        #endregion
    }
}
