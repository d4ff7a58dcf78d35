using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using System.ComponentModel;
using LANLETRA.GDTControls.TraceView;
using Client.UI;

namespace Client
{
    /// <summary>
    /// The description provider lets the Windows Forms designer open classes derived from this
    /// abstract control by presenting it as a FeatureViewer.
    /// </summary>
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<TraceViewerBase, FeatureViewer>))]
    public abstract class TraceViewerBase : FeatureViewer
    {
        /// <summary>
        /// Constructor used to construct the TraceViewerBase object.
        /// </summary>
        /// <param name="inDatabaseInstance">The active instance of the TraceDataBase.</param>
        public TraceViewerBase(TraceDataBase inDatabaseInstance)
        {
            // Subscribe to the TraceManager's event for changes to the selected trace item (call)
            sTraceWindowManager.SelectedTraceCallChanged += OnTraceCall_Changed;

            DatabaseInstance = inDatabaseInstance;
            // Keyed by sample ID so linked items can be found by lookup instead of a walk over
            // every timeline item; keys must stay unique, as enforced by AddLinkedItem.
            this.mSampleIdToTimelineItem = new Dictionary<UInt64, TraceTimelineItem>();
            this.TraceViewContextMenu = new ContextMenu();
            // The menu is rebuilt on every popup, so items added by derived classes or from the
            // selected call never pile up across openings.
            this.TraceViewContextMenu.Popup += TraceViewerCommonContextMenu_Popup;
        }

        /// <summary>
        /// Using when searching for a linked item.
        /// </summary>
        public void ResetSampleIdLinks()
        {
            // Clears every sample ID link, so AddLinkedItem can register the same IDs again after
            // the items are rebuilt.
            this.mSampleIdToTimelineItem.Clear();
        }

        /// <summary>
        /// Called when a UI pause state event is triggered.
        /// Triggers the UI to make a request to the backend for any changes it needs to update.
        /// </summary>
        /// <param name="e"></param>
        public override void GPS2OnPause(PauseEventArgs e)
        {
            // Check if the current state of the TimeControl is unknown
            if (e.PreviousState == TimeControlStateValue.Unknown)
            {
                // A change out of the Unknown state does not come from a real pause and resume, so
                // the view is not refreshed for it.
                return;
            }

            // Check if the newly changed is back to "Paused"
            if (e.NewState == TimeControlStateValue.Paused)
            {
                string errorMessage = string.Empty;
                // Refreshes only on entering Paused; the error text is discarded, since a pause
                // event has no one to report it to.
                this.UpdateView(out errorMessage);
            }
        }

        /// <summary>
        /// Registers a timeline item under its sample ID. A null ID adds nothing and still returns
        /// true; a duplicate ID keeps the first item and returns false.
        /// </summary>
        public bool AddLinkedItem(UInt64? inSampleId, TraceTimelineItem inLinkedItem)
        {
            bool bSuccessfulAdd = true;

            if (inSampleId != null)
            {
                UInt64 sampleId = (UInt64)inSampleId;
                try
                {
                    // Check if the sample Id is already in the dict
                    if (this.mSampleIdToTimelineItem.ContainsKey(sampleId))
                    {
                        bSuccessfulAdd = false;
                    }
                    else
                    {
                        this.mSampleIdToTimelineItem.Add(sampleId, inLinkedItem);
                    }
                }
                catch
                {
                    bSuccessfulAdd = false;
                }
            }

            if (!bSuccessfulAdd)
            {
                // Only duplicate or failed adds reach here, since a null ID leaves the flag true.
                Console.WriteLine("A non-unique SampleId was found. This shouldn't have happened.");
            }

            return bSuccessfulAdd;
        }

        /// <summary>
        /// Returns the timeline item linked to the given sample ID.
        /// </summary>
        /// <param name="inSampleId">The sample ID to look up.</param>
        /// <returns>The linked item, or null if none was found.</returns>
        public TraceTimelineItem GetItemBySampleId(UInt64 inSampleId)
        {
            TraceTimelineItem foundItem = null;
            // A missing ID yields null rather than an exception, so callers must check the result.
            if (this.mSampleIdToTimelineItem.ContainsKey(inSampleId))
            {
                foundItem = this.mSampleIdToTimelineItem[inSampleId];
            }

            return foundItem;
        }

        #region Trace Action Implementations

        /// <summary>
        /// Callback for when the GetAPIColor event is fired to determine the color of timeline items. Builds a key from the call
        /// and uses that to select the appropriate color from the highlighter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void TraceView_GetAPIColor(object sender, LANLETRA.GDTControls.TraceView.TraceViewGetAPIColorEventArgs e)
        {
            TraceItemInfo info = (TraceItemInfo)e.Object;
            // Items of the default info type are not API entries and keep the view's default
            // colour.
            if (info.InfoType != default(APIInfoType))
            {
                string traceAPI = this.GetTraceDataAPI();
                string key = string.Empty;
                // Mantle and Vulkan colour keys are the bare call name; other APIs prefix the
                // interface name, e.g. interface "IDevice" and call "Draw" give "IDevice_Draw",
                // and an empty interface gives just "Draw".
                if (traceAPI.Equals("Mantle") || traceAPI.Equals("Vulkan"))
                {
                    key = info.Call;
                }
                else
                {
                    key = info.InterfaceName;
                    if (key != string.Empty)
                    {
                        key += "_";
                    }

                    key += info.Call;
                }
                // apiHighlight is set by UpdateView, so this handler depends on UpdateView having
                // run first.
                e.APIColor = apiHighlight.GetColor(key);
            }
            else
            {
                e.APIColor = e.DefaultColor;
            }
        }
        #endregion

        #region File extension methods

        public override void GetFileMenuEnables(out bool bEnableSave, out bool bEnableExport)
        {
            // Initialize file menu "save" and "export" enables.
            bEnableSave = false;
            bEnableExport = false;

            // Data read from a file can never be saved again; only files whose name contains
            // ".atr" may be exported.
            if (this.ViewDataLoadedFromFile)
            {
                bEnableSave = false;
                // The test is "greater than 0", so a name that begins with ".atr" is treated as
                // not matching.
                if (this.DataFileName.IndexOf(".atr", StringComparison.OrdinalIgnoreCase) > 0)
                {
                    // Currently, only ATR (Session) files can be exported.
                    bEnableExport = true;
                }
            }
            else
            {
                // Data that came live from the server can be both saved and exported.
                bEnableSave = true;
                bEnableExport = true;
            }
        }

        public override string GetSaveFilename()
        {
            string defaultFilename = this.ConstructTimestampedFilenameFromApp();
            return defaultFilename;
        }

        /// <summary>
        /// Returns the graphics API being analyzed in this trace instance.
        /// </summary>
        /// <returns>A string naming the API being analyzed</returns>
        public string GetTraceDataAPI()
        {
            return this.DatabaseInstance.GetDataAPI();
        }

        #endregion

        public override bool UpdateView(out string errorMessage)
        {
            bool bSuccessfulUpdate = false;
            string apiUsedByTrace = this.GetTraceDataAPI();
            APIHighlightFactory highlightFactory = new APIHighlightFactory();
            // The highlighter is chosen again on each update, as the API can change between a live
            // trace and a loaded file.
            apiHighlight = highlightFactory.APIHighlight(apiUsedByTrace);
            MainForm.Instance.StatusBarText = "Processing...";

            errorMessage = string.Empty;
            try
            {
                // Call the derived trace view class to update its view
                bSuccessfulUpdate = this.UpdateUIFromServer(out errorMessage);
                // The data objects are shared by the live and the loaded views, and hold the text
                // read last: each view notes where the calls it shows came from, and their text.
                if (bSuccessfulUpdate)
                {
                    this.ViewDataLoadedFromFile = this.DatabaseInstance.DataLoadedFromFile;
                    this.mSaveData = this.DatabaseInstance.WriteSaveData();
                }
                // The object inspector is opened only for live Mantle or DX12 traces, when it is
                // not open; it is kept in a static shared by all trace viewers.
                if (!this.DatabaseInstance.DataLoadedFromFile)
                {
                    if (apiUsedByTrace == "Mantle" || apiUsedByTrace == "DX12")
                    {                        
                        // Update the object inspector with the data found in the trace if it's a Mantle or DX12 trace
                        if (sObjectInspector == null || sObjectInspector.IsDisposed)
                        {
                            ClientWindowManager m = sTraceWindowManager.ClientWindowManager;
                            Type t = typeof(ObjectInspectorViewer);
                            sObjectInspector = m.GetFeatureViewer(t, false) as ObjectInspectorViewer;
                            m.OpenFeatureViewer(t);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Unable to update {0} Trace data: {1}", this.GetTraceType().ToString(), e.Message);
                bSuccessfulUpdate = false;
            }
            finally
            {
                // The status text is cleared even when the update throws.
                MainForm.Instance.StatusBarText = string.Empty;
            }
            MainForm.Instance.SetFocus(this);
            return bSuccessfulUpdate;
        }

        /// <summary>
        /// The base version always fails; each derived viewer must supply its own update.
        /// </summary>
        public virtual bool UpdateUIFromServer(out string errorMessage)
        {
            errorMessage = "Failed to update UI. Must override in TraceViewerBase subclasses.";
            return false;
        }

        /// <summary>
        /// Initiates saving to a file in the format specified by the filename extension
        /// </summary>
        /// <param name="filename">The location and/or name of the file to save.</param>
        /// <param name="errorMessage">An msg for describing what went wrong during a failed save attempt.</param>
        /// <returns>true/false for successful file save</returns>
        public override bool SaveData(string filename, out string errorMessage)
        {
            TraceView traceView = this.GetTraceView();
            bool bSaveSuccessful = false;
            string fileFormat = filename;
            errorMessage = string.Empty;
            // Check the file extension to determine the format to save in
            if (fileFormat.EndsWith("xml", StringComparison.OrdinalIgnoreCase))
            {
                bSaveSuccessful = this.SaveXML(filename, out errorMessage);
            }
            else if (fileFormat.EndsWith("csv", StringComparison.OrdinalIgnoreCase))
            {
                bSaveSuccessful = traceView.SaveApiTraceToFile(filename, true, out errorMessage);
            }
            else if (fileFormat.EndsWith("txt", StringComparison.OrdinalIgnoreCase))
            {
                bSaveSuccessful = traceView.SaveApiTraceToFile(filename, false, out errorMessage);
            }
            else if (fileFormat.EndsWith(".atr") || fileFormat.EndsWith(".gtr")|| fileFormat.EndsWith(".ltr"))
            {
                try
                {
                    using (StreamWriter writer = new StreamWriter(filename))
                    {
                        // Add the aditional info as comments to the API log.
                        string appAPI = ConnectionManager.Instance.ProcessInfo.API;

                        // These "//" header lines are what LoadData reads back as API, process
                        // name and timestamp.
                        writer.WriteLine(string.Format("//API:{0}", appAPI));
                        writer.WriteLine(string.Format("//ProcessExe:{0}", ConnectionManager.Instance.ProcessInfo.Name));
                        writer.WriteLine(string.Format("//TraceDateTime:{0}", APITraceData.Instance.Time.ToString()));

                        // Check if doing a linked trace save
                        if (fileFormat.EndsWith(".ltr"))
                        {
                            // Write all the API trace data first, then write the GPU trace data with a new line in between
                            writer.Write(GetViewSaveData(typeof(APITraceTimelineView), APITraceData.Instance));
                            // In a linked save the API data comes first and the GPU data second,
                            // each starting with its own section header, which is how
                            // ParseTraceResponse splits them on load.
                            writer.WriteLine(string.Empty);
                            writer.Write(GetViewSaveData(typeof(GPUTraceView), GPUTraceData.Instance));
                        }
                        else
                        {
                            // Just save the current trace data
                            string saveData = this.mSaveData;
                            writer.Write(saveData);
                        }
                    }

                    bSaveSuccessful = true;
                }
                catch (IOException e)
                {
                    errorMessage = string.Format("Failed to write file '{0}': {1}", filename, e.Message);
                    // Only IOException is caught; other exceptions reach the caller.
                    return false;
                }
            }

            // An extension that matches none of the branches returns false with an empty error
            // message.
            return bSaveSuccessful;
        }

        /// <summary>
        /// The text of the calls that the open viewer of the type shows, or the data's if none is open.
        /// </summary>
        private static string GetViewSaveData(Type viewerType, TraceDataBase data)
        {
            FeatureViewer viewer;
            return sTraceWindowManager.ClientWindowManager.FindFeatureViewer(viewerType, out viewer)
                ? ((TraceViewerBase)viewer).mSaveData : data.WriteSaveData();
        }

        public override bool LoadData(string filename, out string errorMessage)
        {
            bool bLoadSuccesful = false;
            errorMessage = string.Empty;

            // Read from the file.
            string firstLine = string.Empty;
            string curLine = string.Empty;
            string timestampStr = string.Empty;
            string traceString = string.Empty;

            try
            {
                using (StreamReader reader = new StreamReader(filename))
                {
                    int numLinesRead = 0;
                    // Reset the API Trace data fields
                    APITraceData.Instance.ProcessName = string.Empty;
                    // The header fields are reset first so values from a previously loaded file
                    // cannot carry over when this file lacks them.
                    APITraceData.Instance.Time = new DateTime();

                    // Read the first line that holds the API info (API:Name)
                    firstLine = reader.ReadLine();
                    numLinesRead++;

                    // Read the second line to get the process name and timetamp if there is any
                    curLine = reader.ReadLine();
                    // Header comment lines are consumed until the first non-comment line or a
                    // section header; section headers stay in the trace text because
                    // ParseTraceResponse needs them.
                    while (curLine != null && curLine.StartsWith("//", StringComparison.Ordinal))
                    {
                        // Check if the line is the section header for API Trace data or GPU Trace data
                        // If it is, we've reached the section of the atr file where the trace data starts, so break out of loop
                        if (curLine.Contains("//==API Trace==") || curLine.Contains("//==GPU Trace=="))
                        {
                            break;
                        }
                        // Counted only for lines that are not section headers, so the rewind below
                        // stops just before the first section header.
                        numLinesRead++;

                        if (curLine.Contains("//ProcessExe:"))
                        {
                            APITraceData.Instance.ProcessName = curLine.Replace("//ProcessExe:", string.Empty);
                        }
                        else if (curLine.Contains("//TraceDateTime:"))
                        {
                            timestampStr = curLine.Replace("//TraceDateTime:", string.Empty);

                            // Setup the time
                            try
                            {
                                // An unparsable timestamp leaves Time at its default value.
                                APITraceData.Instance.Time = DateTime.Parse(timestampStr);
                            }
                            catch
                            {
                                // Couldn't set the Time value of the trace
                            }
                        }
                        // Read next line
                        curLine = reader.ReadLine();
                    }

                    // The reader's buffer must be dropped before seeking; otherwise text already
                    // buffered would be returned after the rewind.
                    reader.DiscardBufferedData();
                    reader.BaseStream.Seek((long)0, SeekOrigin.Begin);

                    // Skip the lines that were read as part of the header
                    for (int linesRead = 0; linesRead < numLinesRead; ++linesRead)
                    {
                        // Skips the first line and every counted header line; the rest of the file
                        // becomes the trace text.
                        curLine = reader.ReadLine();
                    }

                    // Save the text response to check the file type
                    traceString = reader.ReadToEnd();
                }

                // Remove the comment sign in the first line
                firstLine = (firstLine ?? string.Empty).Replace("//API:", string.Empty);
            }
            catch (IOException e)
            {
                errorMessage = string.Format("Failed to load trace file '{0}': {1}", filename, e.Message);
                // After an I/O failure the method stops here and keeps the I/O error message.
                bLoadSuccesful = false;
                return bLoadSuccesful;
            }

            // If fileInfo.Name was not found (GRD v1.3 files), try to guess it from the filename
            // since GS1.1 naming convention is: APPNAME_APIVersion_dateString.txt
            if (0 >= APITraceData.Instance.ProcessName.Length)
            {
                // For older files with no process name in the header, both name and time come from
                // the full path split on '_'. For example "C:\dir\Game_031514_120000.txt" gives
                // "Game" and March 15 2014, 12:00:00.
                string[] actualFilename = filename.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

                // Only names with exactly three parts are parsed; an underscore anywhere else in
                // the path makes the split give more parts and skips this step.
                if (3 == actualFilename.Count())
                {
                    int exeIndex = -1;
                    exeIndex = actualFilename[0].LastIndexOf("\\");

                    // Parse the EXE name
                    if (0 < exeIndex)
                    {
                        APITraceData.Instance.ProcessName = actualFilename[0].Substring(exeIndex + 1, actualFilename[0].Length - exeIndex - 1);
                    }
                    else
                    {
                        APITraceData.Instance.ProcessName = actualFilename[0];
                    }

                    // Parse the Time
                    CultureInfo provider = CultureInfo.InvariantCulture;
                    string ts_Format = "MMddyy_HHmmss";

                    try
                    {
                        exeIndex = actualFilename[2].LastIndexOf(".");
                        if (0 < exeIndex)
                        {
                            actualFilename[2] = actualFilename[2].Substring(0, exeIndex);
                        }
                        // The date and time parts are joined with '_' again to match the format
                        // string; a parse failure leaves Time unchanged.
                        APITraceData.Instance.Time = DateTime.ParseExact(actualFilename[1] + "_" + actualFilename[2], ts_Format, provider);
                    }
                    catch
                    {
                    }
                }
            }

            eTraceType traceType = eTraceType.None;
            // The trace type comes from the extension alone, whatever the header says.
            string fileExt = Path.GetExtension(filename).ToLower();
            if (fileExt.Equals(".ltr"))
            {
                traceType = eTraceType.Linked;
            }
            else if (fileExt.Equals(".atr"))
            {
                traceType = eTraceType.API;
            }
            else if (fileExt.Equals(".gtr"))
            {
                traceType = eTraceType.GPU;
            }

            if (traceType != eTraceType.None)
            {
                bLoadSuccesful = this.LoadFromResponseText(traceString, firstLine, filename, traceType, out errorMessage);
            }
            else
            {
                errorMessage = "Failed to determine trace file type.";
            }

            return bLoadSuccesful;
        }

        public bool LoadFromResponseText(string inResponseText, string inAPI, string inFileName, eTraceType inTraceType, out string errorMessage)
        {
            bool bSuccessfulLoad = false;
            errorMessage = string.Empty;

            // Display linked trace.
            if (inTraceType == eTraceType.Linked)
            {
                // Mark the manager as having opened linked traces
                TraceViewManager.Instance.IsCurrentDataLinked = true;

                string apiOut = string.Empty;
                string gpuOut = string.Empty;
                // For a linked file, both shared data singletons are filled and the linked view
                // opens them. The result stays false even on success, since no single view is
                // updated here.
                if (TraceViewManager.ParseTraceResponse(inResponseText, out apiOut, out gpuOut))
                {
                    var apiInstance = APITraceData.Instance;
                    apiInstance.LogResponseText = apiOut;
                    apiInstance.FileDataAPI = inAPI;
                    apiInstance.DataLoadedFromFile = true;

                    var gpuInstance = GPUTraceData.Instance;
                    gpuInstance.LogResponseText = gpuOut;
                    gpuInstance.FileDataAPI = inAPI;
                    gpuInstance.DataLoadedFromFile = true;

                    TraceViewManager.Instance.OpenTraceView(eTraceType.Linked, true, false);
                }
            }
            else
            {
                this.DatabaseInstance.FileDataAPI = inAPI;
                this.DatabaseInstance.DataLoadedFromFile = true;
                // The file name and flags are set before ReadSaveData so the data object reports a
                // file-loaded state while parsing.
                this.DatabaseInstance.DataFileName = inFileName;
                bSuccessfulLoad = this.DatabaseInstance.ReadSaveData(inResponseText, out errorMessage);

                if (bSuccessfulLoad)
                {
                    this.DataFileName = inFileName;
                    // The view is updated only after the data parsed without error; its result
                    // becomes the load result.
                    bSuccessfulLoad = this.UpdateView(out errorMessage);
                }
            }
            return bSuccessfulLoad;
        }

        protected virtual bool SaveXML(string filename, out string outErrorMessage)
        {
            try
            {
                Dictionary<Int64, IList<TraceDataBase.TraceCallEntry>> callsByThreadId;
                // XML export always takes its calls from the API trace data, whatever this
                // viewer's own type.
                if (!APITraceData.Instance.GetCalls(out callsByThreadId, out outErrorMessage))
                {
                    return false;
                }


                // The writer is not in a using block, so an exception while writing skips Close
                // and leaves the file open.
                StreamWriter writer = new StreamWriter(filename);
                writer.Write("<Frame>");
                foreach (var kv in callsByThreadId)
                {
                    writer.Write("<Thread id='{0}'>", kv.Key.ToString());
                    // Each entry is cast to APICallEntry, so any other entry type in the list
                    // throws and is reported as a failed save.
                    foreach (APITraceData.APICallEntry pair in kv.Value)
                    {
                        writer.Write(pair.ToXml());
                    }
                    writer.Write("</Thread>");
                }
                writer.Write("</Frame>");
                writer.Close();
            }
            catch (Exception e)
            {
                outErrorMessage = "Unable to save api trace: " + e.Message;
                return false;
            }

            outErrorMessage = string.Empty;
            return true;
        }

        #region Context menu methods

        protected virtual bool AddExtraMenuItems(ContextMenu inContextMenu)
        {
            return false;
        }

        protected void TraceViewerCommonContextMenu_Popup(object sender, EventArgs args)
        {
            TraceViewContextMenu.MenuItems.Clear();
            AddExtraMenuItems(TraceViewContextMenu);
            
            // If we're in the right context, check for matches that will allow us to pull data from the object inspector
            if (sObjectInspector != null && !this.DatabaseInstance.DataLoadedFromFile)
            {
                string traceAPI = this.GetTraceDataAPI();
                if (traceAPI.Equals("Mantle") || traceAPI.Equals("DX12") || traceAPI.Equals("Vulkan"))
                {
                    // First make sure the selected object is an API call
                    TraceItemInfo traceAPIObjItem = this.GetTraceView().SelectedAPITraceObject as TraceItemInfo;
                    if (traceAPIObjItem != null && traceAPIObjItem.InfoType == APIInfoType.APIEntry && !string.IsNullOrEmpty(traceAPIObjItem.ParametersWithLinkMarkup))
                    {
                        // Use a regular expression to find references to GPU objects in the string of parameters for the API call
                        Regex pointerRegex = new Regex(@"\+0x[0-9a-fA-F]*");
                        MatchCollection pointerMCollection = pointerRegex.Matches(traceAPIObjItem.ParametersWithLinkMarkup);

                        List<MenuItem> newMenuList = new List<MenuItem>();

                        for (int matchIndex = 0; matchIndex < pointerMCollection.Count; matchIndex++)
                        {
                            string potentialPtrString = pointerMCollection[matchIndex].Value.Replace("+", string.Empty);
                            // A match of "+0x" with no digits gives an empty string here and makes
                            // Parse throw.
                            ulong handleAsNumber = UInt64.Parse(potentialPtrString.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber);
                            // Zero handles are skipped since they cannot refer to any object.
                            if (handleAsNumber != 0)
                            {
                                // Check whether objectType string will be used
                                string objectType = string.Empty;

                                // Check if we already have the data in the object inspector
                                // Get the type of the object and try to find if it's loaded in the list
                                // of objects for the object inspector with the specified handle
                                ObjectInfo objInfo = sObjectInspector.GetObjectInfoFromHandle(potentialPtrString);

                                // See if we need to display a type string as well
                                if ((null != objInfo) && (objInfo.IsTypeNode == false))
                                {
                                    // Type nodes carry no type prefix; a known object gets one,
                                    // e.g. "Buffer - 0x1A2B".
                                    objectType = objInfo.ObjectType + " - ";
                                }

                                MenuItem item = new MenuItem(string.Format("{0}{1}", objectType, potentialPtrString));
                                item.Click += new EventHandler(this.ObjectInstanceClicked);
                                item.Tag = potentialPtrString;

                                newMenuList.Add(item);
                            }
                        }

                        // The handle items go onto the trace view's call menu, not onto
                        // TraceViewContextMenu, which was cleared above.
                        GetTraceView().ApiTraceItemContextMenu.MenuItems.AddRange(newMenuList.ToArray());
                    }
                }
            }
        }

        private void
        ObjectInstanceClicked(object sender, EventArgs clickArgs)
        {
            MenuItem senderInfo = sender as MenuItem;

            // Check if we're not null and that the menu item has an object as a tag
            if (senderInfo != null && senderInfo.Tag != null)
            {
                // Cast the tag to a string. This is mostly a safety check
                string selectedObjectHandle = senderInfo.Tag as string;

                // Get the object inspector
                ObjectInspectorViewer inspector = GetObjectInspector();

                // Set the selected object for the inspector
                inspector.SetSelectedObjectByHandle(selectedObjectHandle);

                // Preemptively activate the object inspector to make the UI change happen faster
                inspector.Activate();
            }
        }
        #endregion

        #region protected virtual methods (override in derived classes)

        /// <summary>
        /// An eTraceType telling what type of trace viewer this is.
        /// </summary>
        /// <returns></returns>
        public abstract eTraceType GetTraceType();

        /// <summary>
        /// Returns the applicable TraceView object.
        /// </summary>
        /// <returns></returns>
        public abstract TraceView GetTraceView();
        
        /// <summary>
        /// Used by child classes to perfrom specific action when a TraceCall is changed.
        /// </summary>
        /// <param name="inSampleId">Trace call sample ID of the new selected Trace call.</param>
        protected abstract void OnTraceCall_Changed(UInt64 inSampleId);
        #endregion

        #region protected members
        protected Client.UI.ObjectInspectorViewer GetObjectInspector() 
        {
            return sObjectInspector;
        }

        protected ContextMenu TraceViewContextMenu { get; private set; }
        #endregion

        #region fields

        /// <summary>
        /// Contains a mapping between the Sample ID and the item. This saves a LOT of time when over the worst case linear search method.
        /// </summary>
        private Dictionary<UInt64, TraceTimelineItem> mSampleIdToTimelineItem;

        /// <summary>
        /// Holds the handlers for all of the trace API syntax highlighting.
        /// </summary>
        protected APIHighlight apiHighlight;

        /// <summary>
        /// The text of the calls the view shows, as SaveData writes it.
        /// </summary>
        private string mSaveData = string.Empty;

        /// <summary>
        /// Name of the file the trace data was loaded from.
        /// </summary>
        private string DataFileName = string.Empty;

        /// <summary>
        /// An internal singleton object instance to help manage API level objects
        /// </summary>
        private static ObjectInspectorViewer sObjectInspector;

        /// <summary>
        /// TraceViewerBase will need an instance of this. It should get set most likely by the TraceViewerWindowManager during
        /// the creation of data objects.
        /// </summary>
        public TraceDataBase DatabaseInstance { get; protected set; }

        /// <summary>
        /// Flag that tells whether the current trace data was loaded from a file locally or downloaded from a connected GPUPerfServer 
        /// </summary>
        public bool ViewDataLoadedFromFile = false;

        /// <summary>
        /// A public static instance of the TraceViewManager that all TraceViewers use instead of MainForm.GlobalFormReference.__ClientWindowManager.GetTraceWindowManager
        /// This also fixes the race condition for when TraceViewer objects are being created before the manager is created.
        /// </summary>
        public static TraceViewManager sTraceWindowManager;
        #endregion
    }
}
