using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Client.API.DX12;
using Client.API;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    ///  General class for managing api call data retrieved from the server.
    /// </summary>
    public class APITraceData : TraceDataBase
    {        
        /// <summary>
        /// This class maintains extra information for each api call such as whether the api call is GPU initiated
        /// or whether this call is pushed to the GPU command queue, etc.
        /// </summary>
        public class APICallEntry : TraceCallEntry
        {
            public bool mbIsGPUEntry = false;
            protected ulong? mSampleId;

            /// <summary>
            /// Construct an APICallEntry object. This class maintains extra information for each api call
            /// such as whether the api call is GPU initiated or whether this call is pushed to the GPU 
            /// command queue, etc. It parses the fields of the api call such as interface pointer, call name,
            /// parameters and result.
            /// </summary>
            /// <param name="inStartTime">Start time of the api call.</param>
            /// <param name="inEndTime">End time of the api call.</param>
            /// <param name="inCallInfo">Original string of the api call.</param>
            public APICallEntry(long inStartTime, long inEndTime, string inCallInfo) : base(inStartTime, inEndTime, inCallInfo)
            {
                startTime = inStartTime;
                endTime = inEndTime;
                // Duration is computed only here. Later changes to StartTime or EndTime, for
                // example from the timing log, do not update it.
                Duration = inEndTime - inStartTime;

                RawCall = inCallInfo;
            }            

            /// <summary>
            /// Check if this api call is GPU initiated
            /// </summary>
            public bool IsGPUEntry
            {
                set
                {
                    mbIsGPUEntry = value;
                }
            }

            public ulong? SampleId
            {
                get
                {
                    // This check is redundant: it returns null when unset and the stored value
                    // otherwise.
                    if(!mSampleId.HasValue)
                    {
                        return null;
                    }
                    return mSampleId;
                }
                set
                {
                    mSampleId = value;
                }
            }

 
            /// <summary>
            /// Used for lines that do not match the "iface_Call(params) = result" pattern. It marks
            /// the entry as generated and clears the interface, pointer and result fields.
            /// </summary>
            protected void ParseFallback()
            {
                generatedAPI = true;

                interfaceName = string.Empty;
                interfacePtr = string.Empty;
                result = string.Empty;

                Regex debugRegEx = new Regex(@"\s*(OutputDebugString)\s+(.*)");
                Match match = debugRegEx.Match(RawCall);
                if (match.Groups.Count == 3)
                {
                    call = "OutputDebugString";
                    parameters = match.Groups[2].Value;
                    return;
                }
                // strip out MEM entries since we don't support parsing to them anyway
                string tempCall = RawCall;
                // Anything from the first "()" onward is dropped. For example, "MEM Foo() 12"
                // becomes "MEM Foo ". A line with no "()" is kept whole as the call name.
                int memStringPos = tempCall.IndexOf("()");
                if (memStringPos > -1)
                {
                    tempCall = tempCall.Substring(0, memStringPos);
                }
                call = tempCall;
                parameters = string.Empty;
            }

            protected override void Parse()
            {
                // Parsing runs only once. isParsed is set on both the regex path and the fallback
                // path.
                if (!isParsed)
                {
                    Match match = apiCallNameRegEx.Match(RawCall);
                    // The regex always defines four groups, so a successful match gives a Count of
                    // 5 and a failed one gives 1. This makes the Count == 5 test below always true
                    // inside this branch.
                    if (match.Groups.Count > 4)
                    {
                        /**
                         * Example:
                         * 0x23ad3210_EnqueueRenderPass( 0x23ad3210,  0000000009d6e170,  0000000028a88b00,  0000000027744530)  = Success
                         * 
                         * match.Groups[0] = the entire call
                         * match.Groups[1] = "0x23ad3210"
                         * match.Groups[2] = "EnqueueRenderPass"
                         * match.Groups[3] = "0x23ad3210,  0000000009d6e170,  0000000028a88b00,  0000000027744530"
                         * match.Groups[4] = "Success"
                         */
                        interfaceName = match.Groups[1].ToString();
                        call = match.Groups[2].ToString();
                        parameters = ExtractInterfacePointerFromParams(call, match.Groups[3].ToString().Trim(), out interfacePtr);
                        result = (match.Groups.Count == 5 ? match.Groups[4].ToString() : string.Empty);
                    }
                    else
                    {
                        ParseFallback();
                    }

                    isParsed = true;
                }
            }


            /// <summary>
            /// For DX10 and DX11 calls that are not Begin or Set perf markers, a leading "0x…"
            /// token is split off as the interface pointer. For example, "0x23adda10,  10,
            /// 0x0000570c" gives intfPtr "0x23adda10" and params "10,  0x0000570c". For other APIs,
            /// or when no process is connected, the params are returned unchanged and the pointer
            /// is empty.
            /// </summary>
            private string ExtractInterfacePointerFromParams(string call, string funcParams, out string intfPtr)
            {
                // Used to extract the interface pointer out of the DX11 BeginEvent_PERF call
                if (ConnectionManager.Instance.ProcessInfo != null)
                {
                    string api = ConnectionManager.Instance.ProcessInfo.API;
                    bool isPerfMarker = PerfMarkerUtil.IsPerfMarkerCall(call, ePerfMarkerType.Begin)
                                        || PerfMarkerUtil.IsPerfMarkerCall(call, ePerfMarkerType.Set);

                    if ((api == "DX10" || api == APIType.DX11) && !isPerfMarker)
                    {
                        Regex getPerfParamsRegEx = new Regex(@"(0x[a-fA-F0-9]*)(,*) *(.*)");
                        Match match = getPerfParamsRegEx.Match(funcParams);
                        if (match.Groups.Count > 3)
                        {
                            intfPtr = match.Groups[1].ToString();
                            return match.Groups[3].ToString();
                        }
                    }
                }
                // DX11, DX12            Mantle, OGL,      OGLES
                // 0x23ad3210,  0000000009d6e170,  0000000028a88b00,  0000000027744530              
                // 0x23adda10,  10,  0x0000570c
                // 10, 0000000027744530
                intfPtr = string.Empty;
                return funcParams;
            }
        }

        public string ProcessName = string.Empty;
        /// <summary>
        /// Synthetic Begin and End markers use this as their interface name.
        /// PopulateTimingInfoFromText recognises them by it, so they do not use up a timing-log
        /// line.
        /// </summary>
        private const string CommandListPerfMarkerInterface = "per"; // Append this to the record entry to seperate it from the rest of the api calls.
        public string TimingLogResponseText;
        public DateTime Time;
        


        private static APITraceData singletonInstance;


        /// <summary>
        /// Initializes a new instance of api trace data.
        /// </summary>
        public APITraceData() : base(eTraceType.API)
        {
            TimeControlManager.Instance.TimeControlStateValueChanged += new TimeControlManager.TimeControlStateValueChangedHandler(TimeControlStateValueChanged);
        }

        /// <summary>
        /// Singleton accessor.  There is a single instance of api trace data.
        /// </summary>
        public static APITraceData Instance
        {
            get
            {
                // This lazy creation has no locking, so it assumes first access happens on a
                // single thread.
                if (singletonInstance == null)
                {
                    singletonInstance = new APITraceData();
                }
                return singletonInstance;
            }
        }

        #region TraceDataBase

        private bool timingInfoRetrieved;

        /// <summary>
        /// Reset clears out the raw data from the last call to retrieve API calls and timing information.
        /// </summary>
        override public void Reset()
        {
            timingInfoRetrieved = false;
            base.Reset();
        }

        /// <summary>
        /// API Trace data contains the API call log, and timing info (for DX API only)
        /// </summary>
        /// <returns>All data needed to be written to disk</returns>
        override public string WriteSaveData()
        {
            StringBuilder responseText = new StringBuilder();
            responseText.Append(LogResponseText);
            // Only APIs that have a separate timing log get the "//TimingInfo" separator and
            // section. ReadSaveData splits on the same marker.
            if (!IsNextGenAPI())
            {
                responseText.AppendLine("//TimingInfo");
                responseText.AppendLine(TimingLogResponseText);
            }
            return responseText.ToString();
        }

        /// <summary>
        /// Load API trace data from disk.  All subsequent calls to PopulateCallsFromText
        /// will contain the loaded trace data.
        /// </summary>
        /// <param name="inFullResponse">The full text containing the api call log and timing log (if available)</param>
        /// <param name="ioErrorString"></param>
        override public bool ReadSaveData(string inFullResponse, out string ioErrorString)
        {
            bool bPopulateSuccessful = true;
            ioErrorString = String.Empty;

            string callResponseText = inFullResponse;
            string timingResponseText = String.Empty;
            
            if (!IsNextGenAPI())
            {
                // The file is expected to contain exactly one separator with text on both sides.
                // Zero separators or extra ones make the load fail. The fields are still
                // overwritten afterwards, with the timing text left empty.
                string[] responseItems = callResponseText.Split(new string[] { "//TimingInfo" }, StringSplitOptions.RemoveEmptyEntries);
                if (responseItems.Length == 2)
                {
                    callResponseText = responseItems[0].Trim();
                    timingResponseText = responseItems[1].Trim();
                }
                else
                {
                    ioErrorString = "Unable to split loaded file into trace info and timing log.";
                    bPopulateSuccessful = false;
                } 
            }

            LogResponseText = callResponseText;
            TimingLogResponseText = timingResponseText;

            return bPopulateSuccessful;
        }

        /// <summary>
        /// Retrieves API Trace data from the server (if not loaded from file) and populates all tables
        /// </summary>
        /// <param name="errorMessage">If an error is encountered during population, the error message will be
        /// stored in this string.</param>
        /// <returns>True if population was successful, false if there was an error</returns>
        public override bool PopulateCallsWithServerData(out string errorMessage)
        {
            errorMessage = string.Empty;
            // callsRetrieved stops the call log being fetched twice during one pause. The timing
            // log can still be fetched alone if it was missed earlier.
            bool retrieveCalls = !callsRetrieved;  // guards against being called twice during a single pause cycle

            string api = GetDataAPI();
            bool bMantle = (api.Equals("Mantle"));
            bool bDX11 = (api.Equals("DX11"));
            bool bDX12 = (api.Equals("DX12"));
            bool bVulkan = (api.Equals("Vulkan"));
            // Mantle, DX12 and Vulkan have no timing log, so for them apiTimingUrl stays empty.
            bool bTimingInfoLogNeeded = !(bMantle || bDX12 || bVulkan);
            if (retrieveCalls || (bTimingInfoLogNeeded && !timingInfoRetrieved))
            {
                if (ConnectionManager.Instance.ProcessInfo != null)
                {
                    string apiLogUrl = string.Empty;
                    string apiTimingUrl = string.Empty;
                    bool bCaptureOnPause = GlobalSettings.Instance.CaptureOnPause && bDX11;
                    if (bCaptureOnPause)
                    {
                        // Frame capture data is only served once FrameCapture is at the top of the
                        // server stack, so any layers above it are popped. If the layer is not on
                        // the stack, nothing is popped.
                        if (ServerStack.Instance.Count > 0 && ServerStack.Instance.Contains(LayerEnum.FrameCapture))
                        {
                            // pop the top layers until we get to Frame Capture
                            while (ServerStack.Instance.Peek() != LayerEnum.FrameCapture)
                            {
                                ServerStack.Instance.PopLayer();
                            }
                        }
                        // Get the data from the last frame captured
                        if (retrieveCalls)
                        {
                            apiLogUrl = "/FC/capturelog.txt";
                        }
                        if (bTimingInfoLogNeeded)
                        {
                            apiTimingUrl = "/FC/timinglog.txt";
                        }
                    }
                    else
                    {
                        if (retrieveCalls)
                        {
                            apiLogUrl = "/LOG/Log.txt";
                        }
                        if (bTimingInfoLogNeeded)
                        {
                            apiTimingUrl = "/LOG/TimingLog.txt";
                        }
                    }

                    // Bring the target application back to the foreground, because it might become occluded.
                    ConnectionManager.Instance.BringApplicationToForeground();

                    if (!SendTraceRequestToServer(apiLogUrl, apiTimingUrl, out errorMessage))
                    {
                        return false;
                    }
                    else if (!bCaptureOnPause)
                    {
                        bool validateTimingInfo = !(bMantle || bDX12 || bVulkan); // No timing info for Mantle, DX12 or Vulkan
                        string localErrorMsg = string.Empty;  // Store a local message so that we hide it on failure.

                        //get the timing info if the call log was captured successfully
                        if (apiTimingUrl != string.Empty && calls.Keys.Count == 1)
                        {
                            for (int iExtraTries = 0; iExtraTries < 4; iExtraTries++)
                            {
                                if (!GetTimingInfo(apiTimingUrl, out localErrorMsg))
                                {
                                    // potential race condition - sometimes the logs aren't ready right away, so try again
                                }
                                else if (string.IsNullOrEmpty(localErrorMsg))  // on success, clear out the local error message.
                                {
                                    // exit early
                                    validateTimingInfo = false;
                                    break;
                                }
                            }
                        }

                        // An error is reported only if every retry failed. A later success clears
                        // it.
                        if( validateTimingInfo )
                        {
                            // We've failed to get a successful timing log back, so display the error message.
                            errorMessage = localErrorMsg;
                        }
                    }

                    MainForm.Instance.BringToForeground();

                    // In DX11 any ExecuteCommandList is always saved as a separate file and because there's no indication 
                    // (e.g. perfmarker calls) inside of these files, it is hard to group the apicalls into their own hierarchy. We group the api calls into containers 
                    // manually here and remove them as needed in APIDataPresenter.BuildCallTreeAndTable(...).
                    if (retrieveCalls && ConnectionManager.Instance.ProcessInfo.API == "DX11")
                    {
                        foreach (KeyValuePair<long, IList<TraceCallEntry>> callPair in calls)
                        {
                            // Thread 0 and the main context hold the immediate-context calls.
                            // Every other key is treated as a deferred command list file and gets
                            // Begin and End markers wrapped around it.
                            if (callPair.Key != 0 && callPair.Key != ParseHex(MainContext))
                            {
                                
                                int firstFinishCmdListIndex = 0;
                                for (int callsIndex = 0; callsIndex < callPair.Value.Count; ++callsIndex)
                                {
                                    // Note we are still searching for "FinishCommandList", not "FinishCommandList_API".  The reason is so that when we 
                                    // add a new regex pattern to group CommandLists in APICallEntry.Parse(), the grouped "DX11_FinishCommandList" 
                                    // will not be regrouped here intothe perfmarker container again.
                                    APICallEntry entry = callPair.Value[callsIndex] as APICallEntry;
                                    if (entry.Call == "FinishCommandList")
                                    {
                                        // A Begin marker is inserted at the start of the current
                                        // group, which is either the list head or just after the
                                        // previous End marker. It borrows that slot's times, and
                                        // the FinishCommandList raw text becomes its parameter.
                                        string startCmdListCallString = string.Format("{0}_{1}( 0x0, {2})", CommandListPerfMarkerInterface, "BeginEvent", entry.RawCall);
                  
                                        callPair.Value.Insert(firstFinishCmdListIndex, CreateNewAPIEntry(APIType.DX11, 
                                                                                      callPair.Value[firstFinishCmdListIndex].StartTime, 
                                                                                      callPair.Value[firstFinishCmdListIndex].EndTime,
                                                                                      startCmdListCallString));

                                        string endCmdListCall = string.Format("{0}_{1}()", CommandListPerfMarkerInterface, "EndEvent");
                                        // note that StartTime and EndTime for each call will be set in PopulateTimingInfo.
                                        // there's only one ExecuteCommandList following each FinishCommandList_API in the list, thus insert it at (curIndex + 2)
                                        // use curIndex + 1 as the start and end time, because I do not think the driver is returning the api call log in chronological order,
                                        // for instance, if the callsIndex is the last index in the list, the StartTime will get set to 0 in PopulateTimingInfo.
                                        callPair.Value.Insert(callsIndex + 2, CreateNewAPIEntry(APIType.DX11,
                                                                              callPair.Value[callsIndex + 1].StartTime, 
                                                                              callPair.Value[callsIndex + 1].EndTime, 
                                                                              endCmdListCall));
                                        // This skips over the call and marker just inserted. The
                                        // next group then starts after the End marker.
                                        callsIndex += 2;
                                        firstFinishCmdListIndex = callsIndex + 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        private APICallEntry CreateNewAPIEntry(string inAPI, long inStartTime, long inEndTime, string inRawCall)
        {
            APICallEntry callEntry = null;
            switch (inAPI)
            {
                case APIType.Mantle:
                    callEntry = new Client.API.Mantle.APICallEntryMantle(inStartTime, inEndTime, inRawCall);
                    break;
                case APIType.DX12:
                    callEntry = new APICallEntryDX12(inStartTime, inEndTime, inRawCall);
                    break;
                case APIType.Vulkan:
                    callEntry = new Client.API.Vulkan.APICallEntryVulkan(inStartTime, inEndTime, inRawCall);
                    break;
                
                default:
                    callEntry = new APICallEntry(inStartTime, inEndTime, inRawCall);
                    break;
            }
            return callEntry;
        }
        
        /// <summary>
        /// Populates API Trace data from the server (if not loaded from file) and populates all tables
        /// </summary>
        /// <param name="inResponseText">String that contains the log text for each api call.</param>
        /// <param name="outErrorMessage">In the case of an error, this string contains an error message.</param>
        /// <returns>True if population is successful, false on error.</returns>
        public override bool PopulateCallsFromText(string inResponseText, out string outErrorMessage)
        {
            bool bPopulationSucceeded = false;
            outErrorMessage = string.Empty;

            inResponseText = inResponseText.Trim();
            // "NODATA" is the server's reply when there is no trace, and it is treated as a
            // failure.
            if (inResponseText.Equals("NODATA"))
            {
                outErrorMessage = "No API Trace data found in loaded response!";
                return bPopulationSucceeded;
            }
            apiList = new List<string>(inResponseText.Split('\n'));

            MainContext = string.Empty;
            if (apiList.Count >= 1 && apiList[0].StartsWith("MainContext="))
            {
                // 12 is the length of "MainContext=". The value stays hex text and is later parsed
                // by ParseHex.
                MainContext = apiList[0].Substring(12);
                apiList.RemoveAt(0);
            }
            calls.Clear();
            // When command lists are flattened, every call goes into thread bucket 0. The timing
            // parser must use the same rule.
            bool collectTraceCallsForFrame = GlobalSettings.Instance.CaptureOnPause && GlobalSettings.Instance.GetBoolData("FlattenCommandLists");

            bool startParsing = false;
            uint currentThreadId = 0;
            for(int i = 0; i < apiList.Count; i++)
            {
                if (apiList[i].StartsWith("//==API Trace=="))
                {
                    /*
                     * Example text:
                     * 1 //==API Trace==
                     * 2 //
                     * 3 // API                    Args                                                                                        Result
                     * 4 54b2c6c0 0x54b2c6c0_QueryPerformanceCounter( 0021F09C)  = 1
                     *                            OR
                     * 8163                   OpenGLES_2.0_glViewport ( 0x0, 0,           0,           256,         256        )  
                    */
                    string timeStampLine = apiList[i + 2];
                    int timeStampValueIndex = timeStampLine.IndexOf("=");
                    string timeStamp = timeStampLine.Substring(timeStampValueIndex + 1);
                    currentThreadId = (collectTraceCallsForFrame ? 0 : uint.Parse(timeStamp));
                    startParsing = true;
                    // Together with the loop's i++, this skips the marker and its three header
                    // lines.
                    i += 3; // skip the next 3 lines
                    continue;
                }

                string line = apiList[i];
                if (string.IsNullOrWhiteSpace(line)) { continue; }
                
                int firstParenIndex = line.IndexOf("(");
                int threadIdEndIndex = line.IndexOf(" ");
                if (startParsing)
                {
                    // Once a header has been seen, lines start with an extra leading token before
                    // the call. The split point therefore moves to the second space.
                    threadIdEndIndex = line.IndexOf(" ", threadIdEndIndex + 1);
                }

                // A "(" before the split point means the line has no leading ID token. Parsing
                // stops with an error.
                if (firstParenIndex != -1 && firstParenIndex < threadIdEndIndex)
                {
                    outErrorMessage = "Thread ID missing from API log item.";
                    return false;
                }

                string callInfo = line.Substring(threadIdEndIndex + 1);
                if (!startParsing)
                {
                    line = line.Substring(0, threadIdEndIndex);
                    // In the header-less format, each line carries its own thread ID as a decimal
                    // number.
                    currentThreadId = (collectTraceCallsForFrame ? 0 : uint.Parse(line));
                }
                
                if (!calls.ContainsKey(currentThreadId))
                {
                    calls[currentThreadId] = new List<TraceCallEntry>();
                }

                string api = GetDataAPI();
                // The line index is used as a temporary start and end time. The timing log
                // overwrites it later.
                calls[currentThreadId].Add(CreateNewAPIEntry(api, i, i, callInfo));
            }
            bPopulationSucceeded = true;

            // Timing from a loaded file is applied here. Live timing is applied through
            // GetTimingInfo.
            if (!IsNextGenAPI() && DataLoadedFromFile)
            {
                bPopulationSucceeded &= PopulateTimingInfoFromText(TimingLogResponseText, out outErrorMessage);
            }

            return bPopulationSucceeded;
        }

        #endregion

        /// <summary>
        /// Delegate function for receiving time control state value changed event. The value is used to determine whether to reset the api call
        /// and timing info tables.
        /// </summary>
        /// <param name="e">Contains the pause event arg for event handler to receive.</param>
        private void TimeControlStateValueChanged(PauseEventArgs e)
        {
            if (e.NewState == TimeControlStateValue.Playing)
            {
                Reset();
            }
        }

        #region Helper Functions
                
        /// <summary>
        /// "0x" is removed because HexNumber does not accept the prefix. An empty or non-hex string
        /// throws.
        /// </summary>
        private long ParseHex(string str)
        {
            return Int64.Parse(str.Replace("0x", string.Empty), NumberStyles.HexNumber);
        }



        /// <summary>
        /// Helper function for getting timing info either from loaded data or from the server
        /// </summary>
        /// <param name="inUrl">URL for retrieving server's timing info</param>
        /// <param name="ioResponseString">out string for the response from the server</param>
        /// <param name="ioErrorMessage">In the case of failure, this string will contain an error message</param>
        /// <returns>True if server returns a response, false otherwise.</returns>
        private bool GetTimingInfoResponse(string inUrl, out string ioResponseString, out string ioErrorMessage)
        {
            bool bGotResponse = false;
            ioErrorMessage = string.Empty;
            ioResponseString = string.Empty;
            // An empty URL also reads from the stored text instead of the server.
            if (DataLoadedFromFile || string.IsNullOrEmpty(inUrl))
            {
                if (!string.IsNullOrEmpty(TimingLogResponseText))
                {
                    ioResponseString = TimingLogResponseText;
                    bGotResponse = true;
                }
                else
                {
                    ioErrorMessage = "Timing info was not found in loaded file.";
                }
            }
            else
            {
                bGotResponse = MakeSyncCall(inUrl, out ioResponseString, out ioErrorMessage);
                TimingLogResponseText = ioResponseString;
            }
            return bGotResponse;
        }

        private bool PopulateTimingInfoFromText(string inTimingInfoText, out string ioErrorMessage)
        {
            ioErrorMessage = string.Empty;

            /**           
            Large Example (sample id only present for perf markers):
            0.00000000000 37.0248985290527 0
            39.7881164550781 283.54000561523 3
            67.0918640136719 68.0394058227539 150427815
            70.2672500610352 281.074005126953 2
            70.2748401916027 70.4049330651762 1
            281.527084350586 396.530144500732 3
            **/

            string[] timingInfoList = inTimingInfoText.TrimEnd('\n').Split('\n');

            // A mismatch is only recorded as a message. The method still returns true, so callers
            // that only check the result will not see it.
            if (apiList.Count != timingInfoList.Length)
            {
                // The API info and timing info are not synchronized, the data is bad and cannot be trusted.
                ioErrorMessage = "GPU PerfStudio detected a variable number of API calls.";
            }

            System.Globalization.CultureInfo en_us = new System.Globalization.CultureInfo("en-US");
            // Lines are matched by their order within each thread. callIndex holds each thread's
            // position.
            int min = Math.Min(apiList.Count, timingInfoList.Length);
            bool flattenCommandLists = GlobalSettings.Instance.CaptureOnPause && GlobalSettings.Instance.GetBoolData("FlattenCommandLists");
            Dictionary<uint, int> callIndex = new Dictionary<uint, int>();
            for (int i = 0; i < min; ++i)
            {
                string[] timingInfo = timingInfoList[i].Split(' ');

                // Each timing line is "threadId start [end]". Fractional times are truncated to
                // whole numbers. For example, "3 39.78 283.54" becomes start 39 and end 283.
                uint threadId = flattenCommandLists ? 0 : UInt32.Parse(timingInfo[0]);
                long startTime = (long)Double.Parse(timingInfo[1], en_us.NumberFormat);
                long endTime = startTime;
                if (timingInfo.Length == 3)
                {
                    endTime = (long)Double.Parse(timingInfo[2], en_us.NumberFormat);
                }

                int counter = 0;
                if (callIndex.ContainsKey(threadId))
                {
                    counter = callIndex[threadId] + 1;
                    callIndex[threadId] = counter;
                }
                else
                {
                    callIndex.Add(threadId, counter);
                }

                if (calls.ContainsKey(threadId))
                {
                    IList<TraceCallEntry> threadCalls = calls[threadId];
                    if (threadCalls.Count > counter)
                    {
                        APICallEntry commandListCall = null;
                        APICallEntry call = threadCalls[counter] as APICallEntry;
                        // A synthetic Begin marker uses no timing line of its own. It takes the
                        // times of the call that follows it.
                        if (call.InterfaceName == CommandListPerfMarkerInterface)
                        {
                            if (PerfMarkerUtil.IsPerfMarkerCall(call.Call, ePerfMarkerType.Begin))
                            {
                                commandListCall = call; // do NOT increment the counter here, best to incrememnt at very end.
                            }
                            counter++;
                            callIndex[threadId] = counter;
                        }

                        if (threadCalls.Count > counter)
                        {
                            call = threadCalls[counter] as APICallEntry;
                            call.StartTime = startTime;
                            call.EndTime = endTime;
                            if (commandListCall != null)
                            {
                                commandListCall.StartTime = startTime;
                                commandListCall.EndTime = endTime;
                            }

                            // if the next item is a cmd list call then we need to sync its timing info with this current API call
                            if (counter + 1 < threadCalls.Count)
                            {
                                APICallEntry nextCall = threadCalls[counter + 1] as APICallEntry;
                                if (nextCall.InterfaceName == CommandListPerfMarkerInterface &&
                                    PerfMarkerUtil.IsPerfMarkerCall(nextCall.Call, ePerfMarkerType.End))
                                {
                                    nextCall.StartTime = call.StartTime;
                                    nextCall.EndTime = call.EndTime;
                                    ++counter;
                                    callIndex[threadId] = counter;
                                }
                            }
                        }
                    }
                }
            }

            timingInfoRetrieved = true;
            if (!DataLoadedFromFile)
            {
                Time = DateTime.Now;
            }
            return true;
        }

        /// <summary>
        /// Helper function to retrieve timing info either from the server or output in the save file.
        /// </summary>
        /// <param name="url">The url to retrive from.</param>
        /// <param name="errorMessage">Where to store errors encountered during population.</param>
        /// <returns>Whether the timing info was retrieved and populated</returns>
        private bool GetTimingInfo(string url, out string errorMessage)
        {
            errorMessage = string.Empty;
            string responseString;

            bool bSuccess = GetTimingInfoResponse(url, out responseString, out errorMessage);
            if (bSuccess)
            {
                bSuccess = PopulateTimingInfoFromText(responseString, out errorMessage);
            }

            return bSuccess;
        }

        /// <summary>
        /// Helper method to both request API Trace data and Timing data from the server.
        /// </summary>
        /// <param name="apiLogUrl">URL to api trace data on the server</param>
        /// <param name="timingUrl">URL to timing data on the server</param>
        /// <param name="errorMessage">Where to output error messages if server request fails</param>
        /// <returns>true on completion</returns>
        private bool SendTraceRequestToServer(string apiLogUrl, string timingUrl, out string errorMessage)
        {        
            bool bStatus = true;
            errorMessage = string.Empty;
            
            if (apiLogUrl != string.Empty)
            {
                string responseText;
                if (!MakeSyncCall(apiLogUrl, out responseText, out errorMessage))
                {
                    return false;
                }

                LogResponseText = responseText;
                bStatus = PopulateCallsFromText(LogResponseText, out errorMessage);
            }

            // A timing failure returns false even if the call log succeeded. The timing log is
            // only fetched when the call log step did not fail.
            if (bStatus && timingUrl != string.Empty)
            {
                if (!GetTimingInfo(timingUrl, out errorMessage))
                {
                    return false;
                }
            }
            MainForm.Instance.BringToForeground();
            return bStatus;
        }
        #endregion

        /// <summary>
        /// The groups are interface or prefix, then call name, then parameters, then result. The
        /// first group is greedy, so it runs to the last "_" before a "(".
        /// </summary>
        private static Regex apiCallNameRegEx = new Regex(@"([\w0-9\._]+)_(\w+)\((.*)\) *=* *(.*)");
    }
}
