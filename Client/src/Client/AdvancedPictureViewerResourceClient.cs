/*
 * Keeps at most one resource-view window reachable through the static Instance, which the
 * constructor sets and the FormClosed handler clears, so NewInstance creates a window only when
 * none is open. When ServerFeature.Url equals a fixed sentinel value, InitializeView reports
 * success without calling the base class, and data-manager callbacks are dropped.
 */
using System;
using System.Windows.Forms;

namespace Client
{
    public partial class AdvancedPictureViewerResourceClient : AdvancedPictureViewer
    {
        public AdvancedPictureViewerResourceClient() : base()
        {
            Instance = this;
            InitializeComponent();
        }

        public static AdvancedPictureViewerResourceClient Instance { get; private set; }

        public static AdvancedPictureViewerResourceClient NewInstance()
        {
            if (Instance == null)
            {
                new AdvancedPictureViewerResourceClient();
            }

            return Instance;
        }

        public override bool InitializeView(out string errorMessage)
        {
            if (ServerFeature.Url == "resource_view_client_NO_URL")
            {
                errorMessage = String.Empty;
                return true;
            }

            return base.InitializeView(out errorMessage);
        }

        public override void DataManagerCallback(DataManager callingPD)
        {
            if (ServerFeature.Url != "resource_view_client_NO_URL")
            {
                base.DataManagerCallback(callingPD);
            }
        }

        private void AdvancedPictureViewerResourceClient_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing Instance before ClearDataManagers means the next NewInstance call builds a
            // fresh window instead of returning the closed one.
            Instance = null;
            ClearDataManagers();
        }
    }
}
