/*
 * Shows one check box per resource, titled by its feature and ticked by its Shown flag. After the
 * dialog closes, GetSelection returns one flag per item, indexed like the list given to
 * SetResources.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Lets the user tick which resource features the Resources panel shows. The selection is
    /// returned in the order the resources were given. Without canCancel the dialog can only be
    /// closed with OK.
    /// </summary>
    public class ResourceSelectionDialog : Form
    {
        private CheckedListBox resourceList;
        private Button okButton;
        private Button cancelButton;

        public ResourceSelectionDialog(bool canCancel)
        {
            InitializeComponent();
            // Without canCancel, the Cancel button is disabled and the title bar's close box is
            // hidden, which leaves OK as the way out.
            cancelButton.Enabled = canCancel;
            ControlBox = canCancel;
        }

        public void SetResources(List<ResourceViewerData> resources)
        {
            resourceList.Items.Clear();
            foreach (ResourceViewerData resource in resources)
            {
                resourceList.Items.Add(resource.ServerFeature.Title, resource.Shown);
            }
        }

        public List<bool> GetSelection()
        {
            List<bool> selection = new List<bool>();
            for (int i = 0; i < resourceList.Items.Count; ++i)
            {
                selection.Add(resourceList.GetItemChecked(i));
            }
            return selection;
        }

        private void InitializeComponent()
        {
            this.resourceList = new CheckedListBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // resourceList
            // 
            this.resourceList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.resourceList.CheckOnClick = true;
            this.resourceList.Location = new System.Drawing.Point(12, 12);
            this.resourceList.Name = "resourceList";
            this.resourceList.Size = new System.Drawing.Size(260, 214);
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(116, 232);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(197, 232);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            // 
            // ResourceSelectionDialog
            // 
            this.AcceptButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(284, 267);
            this.Controls.Add(this.resourceList);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.MinimizeBox = false;
            this.Name = "ResourceSelectionDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Resources";
            this.ResumeLayout(false);
        }
    }
}
