using System;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// The client's message boxes. A box with a help topic offers to open it. A box asked for on
    /// another thread is shown on its owner's thread.
    /// </summary>
    public static class PS2MessageBox
    {
        public static DialogResult ShowError(IWin32Window owner, string message, string helpTopic = "")
        {
            return Show(owner, message, "Error", MessageBoxIcon.Error, helpTopic);
        }

        public static DialogResult ShowWarning(IWin32Window owner, string message, string helpTopic = "")
        {
            return Show(owner, message, "Warning", MessageBoxIcon.Warning, helpTopic);
        }

        private static DialogResult Show(IWin32Window owner, string message, string caption, MessageBoxIcon icon, string helpTopic)
        {
            Control control = owner as Control;
            if (control != null && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new Func<DialogResult>(() => Show(owner, message, caption, icon, helpTopic)));
            }

            if (string.IsNullOrEmpty(helpTopic))
            {
                return MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, icon);
            }

            DialogResult result = MessageBox.Show(owner, message + "\n\nShow help on this?", caption, MessageBoxButtons.YesNo, icon);
            if (result == DialogResult.Yes)
            {
                new CHMHelp(control, helpTopic).ShowHelp();
            }
            return result;
        }
    }
}
