using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// A small "please wait" window shown while the client works on the UI thread.
    /// </summary>
    public class WaitForm : Form
    {
        private static WaitForm instance;
        private Label messageLabel;

        public WaitForm()
        {
            messageLabel = new Label();
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            ClientSize = new Size(300, 80);
            Controls.Add(messageLabel);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Please wait";
        }

        /// <summary>
        /// The shared wait window.
        /// </summary>
        public static WaitForm Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new WaitForm();
                }
                return instance;
            }
        }

        /// <summary>
        /// Shows the window with the text, painted at once since the caller keeps the UI thread
        /// busy.
        /// </summary>
        public void Show(string text, IWin32Window owner)
        {
            messageLabel.Text = text;
            if (!Visible)
            {
                Show(owner);
            }
            Refresh();
        }
    }
}
