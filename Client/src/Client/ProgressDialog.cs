using System;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Shows the progress of a streamed server request while the request runs on another thread.
    /// SetProgress and Hide may be called from that thread, and Hide may come before ShowDialog.
    /// </summary>
    public class ProgressDialog : Form
    {
        private Label statusLabel;
        private ProgressBar progressBar;
        private object sync = new object();
        private bool shown;
        private bool hideRequested;
        private string status = "Please wait...";

        public ProgressDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the text of the part just downloaded, or the error of the download.
        /// </summary>
        public void SetProgress(DownloadState downloadState)
        {
            lock (sync)
            {
                status = downloadState.GetException() != null ? downloadState.GetException().Message : downloadState.GetDownloadedString();
                if (!shown)
                {
                    return;
                }
            }
            BeginInvoke(new MethodInvoker(ShowStatus));
        }

        /// <summary>
        /// Closes the dialog, or makes it close as soon as it is shown.
        /// </summary>
        public new void Hide()
        {
            lock (sync)
            {
                hideRequested = true;
                if (!shown)
                {
                    return;
                }
            }
            BeginInvoke(new MethodInvoker(End));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ShowStatus();
            lock (sync)
            {
                shown = true;
                if (!hideRequested)
                {
                    return;
                }
            }
            BeginInvoke(new MethodInvoker(End));
        }

        /// <summary>
        /// Ends the modal loop through DialogResult: Mono ignores Close while another modal form (the
        /// one whose closing shows this dialog, say) is the active form.
        /// </summary>
        private void End()
        {
            DialogResult = DialogResult.OK;
        }

        private void ShowStatus()
        {
            lock (sync)
            {
                statusLabel.Text = status;
            }
        }

        private void InitializeComponent()
        {
            statusLabel = new Label();
            progressBar = new ProgressBar();
            SuspendLayout();
            //
            // statusLabel
            //
            statusLabel.Location = new Point(12, 12);
            statusLabel.Size = new Size(360, 40);
            //
            // progressBar
            //
            progressBar.Location = new Point(12, 58);
            progressBar.Size = new Size(360, 20);
            progressBar.Style = ProgressBarStyle.Marquee;
            //
            // ProgressDialog
            //
            ClientSize = new Size(384, 90);
            ControlBox = false;
            Controls.Add(statusLabel);
            Controls.Add(progressBar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Please wait";
            ResumeLayout(false);
        }
    }
}
