using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Windows.Forms;

namespace Client
{
    public class TraceViewManager
    {
        public TraceViewManager(ClientWindowManager inParentWindowManager)
        {

            // The constructor publishes itself as the singleton and as the shared manager used by
            // every TraceViewerBase; a manager built later replaces both.
            TraceViewManager.Instance = this;
            TraceViewerBase.sTraceWindowManager = TraceViewManager.Instance;
            mParentWindowManager = inParentWindowManager;
            ActiveTraces = new List<eTraceType>();

            // Initialize TraceViewer objects here..
            mTraceTypeToFeatureViewerMap = new Dictionary<eTraceType, TraceViewerBase>();

            // Both commands are made once and reused, so their ReturnString always holds the last
            // reply.
            mLinkedTraceCommand = new StringCommand("/LOG/LinkedTrace.txt", ServerCommand.CommType.SYNCH, "TraceManager", false);
            mAutocaptureCachedTraceCommand = new StringCommand("/LOG/AutoTrace.txt", ServerCommand.CommType.SYNCH, "TraceManager", false);

            // Create the enum-to-type map
            mTraceTypeToInstanceType = new Dictionary<eTraceType, Type>();
            // Only API and GPU map to viewers and data; Linked and AutoCapture are split into
            // these two before any lookup.
            mTraceTypeToInstanceType.Add(eTraceType.API, typeof(APITraceTimelineView));
            mTraceTypeToInstanceType.Add(eTraceType.GPU, typeof(GPUTraceView));

            mTraceTypeToDataInstance = new Dictionary<eTraceType, TraceDataBase>();
            mTraceTypeToDataInstance.Add(eTraceType.API, APITraceData.Instance);
            mTraceTypeToDataInstance.Add(eTraceType.GPU, GPUTraceData.Instance);
            
        }

        private Dictionary<eTraceType, Type> mTraceTypeToInstanceType;
        private Dictionary<eTraceType, TraceViewerBase> mTraceTypeToFeatureViewerMap;
        private Dictionary<eTraceType, TraceDataBase> mTraceTypeToDataInstance;

        // The trace manager keeps the command handler for the linked trace command
        private StringCommand mLinkedTraceCommand;
        private StringCommand mFrameCaptureWithSaveCommand;
        private StringCommand mAutocaptureCachedTraceCommand;

        private List<eTraceType> DecomposeTraceTypes(eTraceType inTraceType)
        {
            List<eTraceType> traceTypes = new List<eTraceType>();
            eTraceType[] validTraceTypes = new eTraceType[]{eTraceType.API, eTraceType.GPU};
            foreach (eTraceType type in validTraceTypes)
            {
                // eTraceType is used as flags: a type is kept when all its bits are set in the
                // input, so Linked expands to API and GPU if it holds both bits.
                if ((inTraceType & type) == type)
                {
                    traceTypes.Add(type);
                }
            }

            return traceTypes;
        }

        /// <summary>
        /// Sends a token on down to the traces that were opened to search for a token in its contents.
        /// </summary>
        /// <param name="inSearchToken"></param>
        public void SearchTraces(string inSearchToken)
        {
            foreach (eTraceType traceType in this.ActiveTraces)
            {
                if (mTraceTypeToInstanceType.ContainsKey(traceType))
                {
                    Type actualType = mTraceTypeToInstanceType[traceType];
                    FeatureViewer foundViewer = null;
                    // Active traces whose viewer cannot be found are skipped.
                    mParentWindowManager.FindFeatureViewer(actualType, out foundViewer);
                    TraceViewerBase traceViewer = foundViewer as TraceViewerBase;
                    if (traceViewer != null)
                    {
                        traceViewer.GetTraceView().StartSearch(inSearchToken);
                    }
                }
            }
        }

        public void OpenTraceView(eTraceType inTraceType, bool inbLoadFromFile, bool inbLoadOnServer)
        {
            using (WaitForm waitForm = new WaitForm())
            {
                waitForm.Show("Collecting trace results...", MainForm.Instance);

                List<eTraceType> traceTypes = this.DecomposeTraceTypes(inTraceType);

                // Send command for the linked trace data. We want to make sure to get a combined trace.
                bool bLinkedTrace = inTraceType == eTraceType.Linked;

                string apiOut = string.Empty;
                string gpuOut = string.Empty;
                // The linked flag is cleared before every open and set again only for linked or
                // complete auto-captured data.
                this.IsCurrentDataLinked = false;
                if (inTraceType == eTraceType.AutoCapture)
                {
                    // Try to retrieve cached trace from Server
                    traceTypes = RetrieveCachedTraceResponse(out apiOut, out gpuOut);
                    if (traceTypes.Contains(eTraceType.API) && traceTypes.Contains(eTraceType.GPU))
                    {
                        // Mark this as a linked trace if getting traces from autocapture.
                        this.IsCurrentDataLinked = bLinkedTrace = true;
                    }
                }
                else if (bLinkedTrace)
                {
                    // Mark the manager as having opened linked traces.
                    this.IsCurrentDataLinked = true;
                    if (!inbLoadFromFile)
                    {
                        string errorMessage = string.Empty;
                        if (this.RetrieveLinkedTraceData(out apiOut, out gpuOut, inbLoadOnServer, out errorMessage))
                        {
                            // Live linked data is trimmed before being stored in the shared data
                            // objects.
                            this.mTraceTypeToDataInstance[eTraceType.API].LogResponseText = apiOut.Trim();
                            this.mTraceTypeToDataInstance[eTraceType.GPU].LogResponseText = gpuOut.Trim();
                        }
                        else
                        {
                            // Show message box from the UI thread
                            MainForm.Instance.ReportError(errorMessage, string.Empty);
                        }
                    }
                }
                
                for(int idx = 0; idx < traceTypes.Count; idx++)
                {
                    eTraceType curTraceType = traceTypes[idx];
                    if (curTraceType == eTraceType.None)
                    {
                        continue;
                    }
                    TraceViewerBase curViewer = null;
                    // Open the viewer if it's not already open.
                    if (!this.ActiveTraces.Contains(curTraceType))
                    {
                        // Auto-captured text is given only to viewers that are not open yet.
                        if (inTraceType == eTraceType.AutoCapture)
                        {
                            // Set trace resonse.
                            this.mTraceTypeToDataInstance[curTraceType].LogResponseText = curTraceType == eTraceType.API ? apiOut.Trim() : gpuOut.Trim();
                            this.mTraceTypeToDataInstance[curTraceType].ResponseFromAutoCapture = true;
                        }
                        // First, set the trace data API if it hasn't already been set
                        if (string.IsNullOrEmpty(this.mTraceTypeToDataInstance[curTraceType].FileDataAPI))
                        {
                            // The API name comes from the connected process only when the data has
                            // none, so an API read from a file is kept.
                            this.mTraceTypeToDataInstance[curTraceType].FileDataAPI = ConnectionManager.Instance.ProcessInfo.API;
                        }

                        this.mTraceTypeToDataInstance[curTraceType].DataLoadedFromFile = inbLoadFromFile;
                        curViewer = this.mParentWindowManager.OpenFeatureViewer(mTraceTypeToInstanceType[curTraceType]) as TraceViewerBase;
                        FeatureViewer openedViewer;
                        if (this.mParentWindowManager.FindFeatureViewer(mTraceTypeToInstanceType[curTraceType], out openedViewer))
                        {
                            this.ActiveTraces.Add(curTraceType);
                        }
                    }
                    else
                    {
                        // Find the viewer and update the UI
                        FeatureViewer outViewer;
                        if (this.mParentWindowManager.FindFeatureViewer(mTraceTypeToInstanceType[curTraceType], out outViewer))
                        {
                            curViewer = outViewer as TraceViewerBase;                    
                            if (bLinkedTrace && !inbLoadFromFile)
                            {
                                // An already open viewer gets new linked text without Trim, unlike
                                // newly opened viewers.
                                this.mTraceTypeToDataInstance[curTraceType].LogResponseText = curTraceType == eTraceType.API ? apiOut : gpuOut;
                            }
                            string errMsg;
                            // Even when no new text is set, an open viewer is refreshed from its
                            // current data.
                            curViewer.UpdateView(out errMsg);
                        }
                    }

                    if (curViewer != null)
                    {
                        // The "ltr" save format is kept at the front only while the data is
                        // linked, so SaveData offers the linked format only when both halves
                        // exist.
                        bool bHasLinkedItem = curViewer.SupportedSaveFileFormats.Contains("ltr");
                        // We want to make sure that this trace type has a save file format of LTR
                        if (bLinkedTrace)
                        {
                            if (!bHasLinkedItem)
                            {
                                curViewer.SupportedSaveFileFormats.Insert(0, "ltr");
                            }
                        }
                        else
                        {
                            if (bHasLinkedItem)
                            {
                                // If this is not a linked trace, we want to remove the "ltr" file save format option
                                curViewer.SupportedSaveFileFormats.Remove("ltr");
                            }
                        }

                        

                        MainForm.Instance.SetFocus(curViewer);
                    }
                }

                waitForm.Hide();
            }
        }

        public void OnTraceViewClosed(FeatureViewer inTraceViewer)
        {
            TraceViewerBase traceViewerBase = inTraceViewer as TraceViewerBase;
            if (traceViewerBase != null)
            {
                eTraceType traceType = traceViewerBase.GetTraceType();
                // Remove returns false when the type was never registered, which is only logged.
                if (!this.ActiveTraces.Remove(traceType))
                {
                    Console.WriteLine("Attempted to remove a viewer that wasn't opened with the TraceManager.");
                }
            }
        }

        private bool RetrieveLinkedTraceData(out string outAPITraceData, out string outGPUTraceData, bool inbUseServerCachedResponse, out string outErrorString)
        {
            // Initialize params.
            outAPITraceData = string.Empty;
            outGPUTraceData = string.Empty;
            outErrorString = string.Empty;

            string outLinkedTraceResponse = string.Empty;
            bool bRequestSuccessful = false;
            if (inbUseServerCachedResponse)
            {
                // With the cached option, trace data comes from the modal mockup dialog rather
                // than a live request.
                bRequestSuccessful = this.SendCapturedTraceRequestCodeXLDemo(out outLinkedTraceResponse, out outErrorString);
            }
            else
            {
                // Send the request the standard way
                bRequestSuccessful = this.SendLinkedTraceRequestToServer(out outLinkedTraceResponse);
            }

            // Parse the response if load command reported success
            if (bRequestSuccessful && !string.IsNullOrEmpty(outLinkedTraceResponse))
            {
                // Separate the two trace streams for API and GPU data
                if (ParseTraceResponse(outLinkedTraceResponse, out outAPITraceData, out outGPUTraceData))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends a request to the server for a linked trace (PIX capture).
        /// </summary>
        /// <param name="outLinkedTraceResponseText">holds the returned string if successful; otherwise empty.</param>
        /// <returns>True for success, false for sever failure.</returns>
        private bool SendLinkedTraceRequestToServer(out string outLinkedTraceResponseText)
        {
            // Set the number of sequential presents to capture.
            int numPresentsToCapture = GlobalSettings.Instance.GetIntData("NumFramesToCapture");
            // The frame count setting is applied to the API trace data before the request so the
            // capture covers that many presents.
            APITraceData.Instance.SetNumSequentialPresents(numPresentsToCapture);
            
            bool success = ServerComms.Instance.ProcessCommand(mLinkedTraceCommand, false);
            
            outLinkedTraceResponseText = mLinkedTraceCommand.ReturnString;
            return success;
        }

        /// <summary>
        /// Sends a request to the server for a captured trace response (cached PIX capture).
        /// </summary>
        /// <param name="outLinkedTraceResponseText">Holds the returned string if successful; otherwise empty.</param>
        /// <param name="outErrorMessage">Debug response messages if the operation failed.</param>
        /// <returns>True for success, false for sever failure.</returns>
        private bool SendCapturedTraceRequest(out string outLinkedTraceResponseText, out string outErrorMessage)
        {
            bool bRequestSuccessful = false;
            outLinkedTraceResponseText = string.Empty;
            outErrorMessage = string.Empty;
            int numFramesToCapture = 3;
            string cmdStr = string.Format("/FrameCaptureWithSave.txt={0}", numFramesToCapture);
            mFrameCaptureWithSaveCommand = new StringCommand(cmdStr, ServerCommand.CommType.SYNCH, "TraceManager", false);

            PS2MessageBox.ShowWarning(MainForm.Instance, "1) Sending command to save a Capture to disk: " + mFrameCaptureWithSaveCommand.GetFullCommandString(), string.Empty);

            // Clear the logger stack before we save the current capture to a disk, making sure
            // that we don't carry across API call logs from a previous PIX capture command.
            string errorString = string.Empty;
            // The logger layer is pushed before saving a capture so call logs from an earlier
            // capture do not carry over.
            ServerStack.Instance.PushLayerIfNotFound(LayerEnum.Logger, ref errorString);

            if (!string.IsNullOrEmpty(errorString))
            {
                outErrorMessage = errorString;
            }
            if (ServerComms.Instance.ProcessCommand(mFrameCaptureWithSaveCommand, false))
            {
                string savedResponseXML = mFrameCaptureWithSaveCommand.ReturnString;

                // Print returned XML, which should report a non-empty directory path and write permissions.
                PS2MessageBox.ShowWarning(MainForm.Instance, "2) Returned XML data: " + savedResponseXML, string.Empty);

                // Now that the file is cached, we want to close the connection to the Server application (i.e. GPUPerfServer)
                // and let the user know that they need to manually start the Capture/Replay application (i.e. CapturePlayer.exe).
                PS2MessageBox.ShowWarning(MainForm.Instance, "3) Shutting down GPUPerfServer: '/Shutdown'", string.Empty);
                // The server is disconnected and reconnected so the replay application can serve
                // the saved capture.
                ConnectionManager.Instance.Disconnect();

                PS2MessageBox.ShowWarning(MainForm.Instance, "4) Start GPUPerfServer with 'CapturePlayer-x64.exe' application.", string.Empty);

                // Now attempt to re-connect to the Server and retrieve the cached trace data, but only
                // if the save succeeded (XML should contain a non-empty directory path and write permissions.)
                ConnectionManager.Instance.Connect();
                if (ConnectionManager.Instance.Connected)
                {
                    // Extract the path to the directory that contains the cached trace file.
                    XmlDocument saveResponseAsDoc = new XmlDocument();
                    // A null resolver stops the reply XML from loading external resources.
                    saveResponseAsDoc.XmlResolver = null;
                    saveResponseAsDoc.LoadXml(savedResponseXML);
                    string locationPath = string.Empty;
                    // Only the presence of a Location node is checked; its value is never read.
                    XmlNode refNode = saveResponseAsDoc.SelectSingleNode("//Location");
                    if (refNode != null)
                    {
                        // Try to retrieve the cached trace from the server
                        // Call to LinkedTrace.txt will retrieve the most recent cached section through the CapturePlayer layer in the server.
                        StringCommand retrieveCachedTraceCmd = new StringCommand(string.Format("/LOG/LinkedTrace.txt"), ServerCommand.CommType.SYNCH, "TraceManager", false);

                        string msg = "5) Sending command to get the linked trace:" + retrieveCachedTraceCmd.GetFullCommandString();
                        PS2MessageBox.ShowWarning(MainForm.Instance, msg, string.Empty);

                        if (ServerComms.Instance.ProcessCommand(retrieveCachedTraceCmd, false))
                        {
                            outLinkedTraceResponseText = retrieveCachedTraceCmd.ReturnString;
                            bRequestSuccessful = true;
                        }
                        else
                        {
                            outErrorMessage = "Failed to retrieve cached trace from server.";
                        }
                    }
                    else
                    {
                        outErrorMessage = "Failed to parse metadata XML to retrieve location on server.";
                    }
                }
                else
                {
                    outErrorMessage = "Failed to connect to Replay application.";
                }
            }
            else
            {
                outErrorMessage = "Failed to collect and cache application trace.";
            }


            return bRequestSuccessful;
        }
        
        private bool SendCapturedTraceRequestCodeXLDemo(out string outLinkedTraceResponseText, out string outErrorMessage)
        {
            outLinkedTraceResponseText = string.Empty;
            outErrorMessage = string.Empty;
            Client.UI.CodeXLMockup codeXLMockupDlg = new Client.UI.CodeXLMockup(this);
            // The dialog is modal and fills the three CodeXLDialog fields on this manager before
            // it closes.
            codeXLMockupDlg.ShowDialog();
            outLinkedTraceResponseText = this.CodeXLDialogLinkedTraceString;
            outErrorMessage = this.CodeXLDialogLinkedTraceError;
            return this.CodeXLDialogLinkedTraceResult;
        }

        /// <summary>
        /// Sends a request to the server for captured trace data (cached XML from CapturePlayer).
        /// </summary>
        /// <param name="outAPITraceData"></param>
        /// <param name="outGPUTraceData"></param>
        /// <returns>A list holding only None for failure, otherwise returns a list of available traces.</returns>
        private List<eTraceType> RetrieveCachedTraceResponse(out string outAPITraceData, out string outGPUTraceData)
        {
            outAPITraceData = string.Empty;
            outGPUTraceData = string.Empty;
            string autoCaptureResponseString = string.Empty;
            if (ServerComms.Instance.ProcessCommand(mAutocaptureCachedTraceCommand, false))
            {
                if (!string.IsNullOrEmpty(mAutocaptureCachedTraceCommand.ReturnString))
                {
                    autoCaptureResponseString = mAutocaptureCachedTraceCommand.ReturnString;
                    if (ParseTraceResponse(autoCaptureResponseString, out outAPITraceData, out outGPUTraceData))
                    {
                        List<eTraceType> availableTraces = new List<eTraceType>();
                        if (!string.IsNullOrEmpty(outAPITraceData))
                        {
                            availableTraces.Add(eTraceType.API);
                        }
                        if (!string.IsNullOrEmpty(outGPUTraceData))
                        {
                            availableTraces.Add(eTraceType.GPU);
                        }
                        return availableTraces;
                    }
                }
            }
            // Failure returns a list holding only None, so callers that check for API and GPU see
            // neither.
            return new List<eTraceType>(){eTraceType.None};
        }

        public static bool ParseTraceResponse(string inTraceData, out string outAPITraceData, out string outGPUTraceData)
        {
            outAPITraceData = string.Empty;
            outGPUTraceData = string.Empty;

            if (!string.IsNullOrEmpty(inTraceData))
            {
                // Separate the two trace streams for API and GPU data
                StringBuilder currentStringBuilder = null;
                StringBuilder apiStringBuilder = new StringBuilder();
                StringBuilder gpuStringBuilder = new StringBuilder();


                using (StringReader linkedTraceResponseReader = new StringReader(inTraceData))
                {
                    bool bReadLine = false;
                    while (linkedTraceResponseReader.Peek() != -1)
                    {
                        // Go thorugh response text line by line
                        string currentLine = linkedTraceResponseReader.ReadLine();

                        // Lines containing "//Type:" are always dropped, as are all lines before
                        // the first section header.
                        if (!currentLine.Contains("//Type:"))
                        {
                            if (currentLine.Contains("//==API Trace=="))
                            {
                                bReadLine = true;
                                currentStringBuilder = apiStringBuilder;
                            }
                            else if (currentLine.Contains("//==GPU Trace=="))
                            {
                                bReadLine = true;
                                currentStringBuilder = gpuStringBuilder;
                            }

                            // Append the line to the database of the active trace data
                            if (bReadLine)
                            {
                                // Each section header is kept as the first line of its own
                                // section's text.
                                currentStringBuilder.AppendLine(currentLine);
                            }
                        }
                    }
                }

                // Any non-empty input returns true, even when no section header was found and both
                // outputs are empty.
                outAPITraceData = apiStringBuilder.ToString().Trim();
                outGPUTraceData = gpuStringBuilder.ToString().Trim();
                return true;
            }
            return false;
        }

        public void OnSelectedTraceCallChanged(UInt64 inSampleId)
        {
            // The null check skips raising the event when no viewer has subscribed.
            if (SelectedTraceCallChanged != null)
            {
                this.SelectedTraceCallChanged(inSampleId);
            }
        }

        public static TraceViewManager Instance { get; private set; }

        public List<eTraceType> ActiveTraces { get; private set; }

        public ClientWindowManager ClientWindowManager
        {
            get
            {
                return this.mParentWindowManager;
            }
        }

        #region Private members

        private ClientWindowManager mParentWindowManager;

        #endregion

        /// <summary>
        /// Callback type for when a the selected Trace Call item changes.
        /// This is to sync the Trace Call selected from the Linked Trace view,
        /// e.g. when a Frame is selected in the GPU timeline, the same Frame will be selected
        /// in the API Timeline
        /// </summary>
        /// <param name="inSampleId">Sample ID of the selected Trace item.</param>
        public delegate void SelectedTraceCallChangedHandler(UInt64 inSampleId);

        /// <summary>
        /// Event for when the selected Trace call has changed.
        /// </summary>
        public event SelectedTraceCallChangedHandler SelectedTraceCallChanged;

        /// <summary>
        /// Keeps track whether this trace call was part of an opened linked trace.
        /// </summary>
        public bool IsCurrentDataLinked { get; set; }

        // To transfer the data from the CodeXLMockup form back to the TraceViewManager
        public bool CodeXLDialogLinkedTraceResult;
        public string CodeXLDialogLinkedTraceString = string.Empty;
        public string CodeXLDialogLinkedTraceError = string.Empty;
        /// <summary>
        /// A flag to determine whether Api and Gpu traces are linked.
        /// </summary>
        public bool TracesLinked { get; private set; }
    }
}
