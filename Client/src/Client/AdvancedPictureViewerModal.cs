using System;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Modal variant of the picture viewer: fixed tool-window frame, reports MODAL_DIALOG, and
    /// keeps DDS support on only while it is open.
    /// </summary>
    public class AdvancedPictureViewerModal : AdvancedPictureViewer
    {
        private System.ComponentModel.IContainer components;

        public AdvancedPictureViewerModal()
        {
            InitializeComponent();

            // Set after InitializeComponent so this border style replaces whatever the designer
            // code or base class applied.
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
        }
        
        //! This method gets the type of display that this mode is going to use.
        /*!
        	\return The type.
        		- CWDisplayMode.MODAL_DIALOG
        */
        public override ClientWindow.CWDisplayMode GetDisplayMode()
        {
            return ClientWindow.CWDisplayMode.MODAL_DIALOG;
        }

        //! This method will do the main initialization of the mode.
        /*!
        	\param errorMessage String where errors will be attached to.
        	\return True or False.
        */
        public override bool InitializeView(out string errorMessage)
        {
            bool initViewResult = base.InitializeView(out errorMessage);

            // Called after the base initialization, so these settings override what the base view
            // set; the base result is still returned unchanged.
            SetFlowPanelLayoutVisible(true);
            SetDDSUsage(true);

            return initViewResult;
        }

        //! Disable Double Click
        protected override void PictureMouseDoubleClick(object sender, EventArgs e)
        {
        }

        //! This function is called when the form of this view will be closed. So, we do some uninitialization.
        private void AdvancedPictureViewerModal_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Turns off the DDS support enabled in InitializeView, so it lasts only while this
            // dialog is open.
            SetDDSUsage(false);
        }

        //! Release all the resources that are being held by the controls and the object itself.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //! Initialize the components
        private void InitializeComponent()
        {
            // 
            // AdvancedPictureViewerModal
            // 
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(597, 396);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "AdvancedPictureViewerModal";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdvancedPictureViewerModal_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
