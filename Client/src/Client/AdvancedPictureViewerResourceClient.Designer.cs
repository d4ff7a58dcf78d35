namespace Client
{
    partial class AdvancedPictureViewerResourceClient
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AdvancedPictureViewerResourceClient
            // 
            this.ClientSize = new System.Drawing.Size(597, 396);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "AdvancedPictureViewerResourceClient";
            this.TabText = "Resource View";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AdvancedPictureViewerResourceClient_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
