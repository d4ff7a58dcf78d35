using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// Base class for all feature viewers
    /// Derives from the ClientWindow class and implements handy methods
    /// </summary>
    public class FeatureViewer : ClientWindow
    {
        /// <summary>
        /// Gets the server feature responsible for the creation of
        /// this feature viewer
        /// </summary>
        public ServerFeature ServerFeature { get; private set; }

        /// <summary>
        /// Gets the parent window this feature viewer is part of
        /// </summary>
        protected Form ParentWindow { get; private set; }

        // Used to allow persisting of feature viewers with variable full URLs,
        // holds the extra data needed to restore their state after an
        // application restart
        private List<string> extraPersistData;
        /// <summary>
        /// Gets a list of extra persist string for this feature viewer
        /// </summary>
        protected List<string> ExtraPersistData
        {
            get { return extraPersistData; }
        }

        /// <summary>
        /// Used to initialize the actual client made features
        /// The default method returns true (success)
        /// </summary>
        /// <param name="errorMessage">An error message from an operation
        /// that couldn't complete. Set to an empty string if no error happened.</param>
        /// <returns>A true/false value indicating if the initialization of
        /// the feature viewer was successful or not.</returns>
        public virtual bool InitializeView(out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        public int GetCurrentDC()
        {
            // Outside a FrameDebuggerForm there is no active draw call, so 0 stands in for it.
            if (!(ParentWindow is FrameDebuggerForm))
                return 0;
            return ((FrameDebuggerForm)ParentWindow).GetActiveDrawCall();
        }

        public bool DataIsFromCurrentDC()
        {
            // m_DataManager comes from ClientWindow; it must be set before this is called or the
            // comparison throws.
            return DataIsFromCurrentDC(m_DataManager);
        }

        public bool DataIsFromCurrentDC(DataManager callingDM)
        {
            int dc = GetCurrentDC();

            if (callingDM.CurrentDrawCall != dc)
            { 
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prepares a feature viewer window. To be called before the viewer
        /// is shown (before ShowWindow())
        /// </summary>
        public void PrepareWindow(Form parentWindow, ServerFeature serverFeature)
        {
            // The base preparation runs first, so the title set below overrides any title it
            // assigns.
            PrepareWindow();
            this.ParentWindow = parentWindow;
            this.ServerFeature = serverFeature;

            // ForcedTitle takes precedence over Title; with a null feature the existing Text and
            // TabText stay unchanged.
            if ((serverFeature != null) && (serverFeature.ForcedTitle != null))
            {
                Text = serverFeature.ForcedTitle;
                TabText = serverFeature.ForcedTitle;
            }
            else if (serverFeature != null)
            {
                Text = serverFeature.Title;
                TabText = serverFeature.Title;
            }
        }

        /// <summary>
        /// Gets a URL to the server feature responsible for the creation of
        /// this feature viewer
        /// </summary>
        /// <returns>The URL to the server feature or null is the server feature
        /// couldn't be found</returns>
        public virtual string GetServerFeatureURL()
        {
            if (this.ServerFeature != null)
            {
                return this.ServerFeature.Url;
            }
            return null;
        }

        /// <summary>
        /// Add a new string to the persist data
        /// </summary>
        /// <param name="persistData">String to be added to the persist data
        /// of this feature viewer when the application is closed.</param>
        public void AddExtraPersistData(string persistData)
        {
            // The list is created lazily, so ExtraPersistData stays null until something is added.
            if (extraPersistData == null)
            {
                extraPersistData = new List<string>();
            }
            extraPersistData.Add(persistData);
        }

        /// <summary>
        /// Builds the persist string of the feature viewer.
        /// The first part is the type of the feature viewer, the second the 
        /// TabText attribute of the window, and finally the URL of the 
        /// ServerFeature that was used to create this feature viewer.
        /// </summary>
        /// <returns>Persist string of the current feature viewer</returns>
        protected override string GetPersistString()
        {
            // Fields are joined with commas and not escaped, so a TabText containing a comma
            // shifts the remaining fields for any reader that splits on commas. With no server
            // feature the string ends in a trailing comma.
            string result = GetType().ToString() + "," + TabText + ",";

            if (ServerFeature != null)
            {
                result = result + ServerFeature.Url;
            }
            return result;
        }

        public delegate void MyDelegate(EventArgs e);
        protected void MySizeChanged(EventArgs e)
        {
            // Called through the queued delegate, so the base handler runs after the current
            // size-change message has finished.
            base.OnSizeChanged(e); 
        }
        /// <summary>
        /// Needed to eliminate a flicker we have when resizing panels
        /// This work-around was recommended on the DockPanels Suite
        /// forums from http://sourceforge.net/forum/message.php?msg_id=4483741
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnSizeChanged(EventArgs e)
        {
           // Note: referring to the Handle property has the side effect of creating the window handle
            IntPtr handle = Handle; 
            // The base resize handling is deferred to the message queue rather than run inline.
            // BeginInvoke needs a window handle, which is why Handle is read first.
            BeginInvoke(new MyDelegate(MySizeChanged), new object[] { e });
        }
    }
}
