using System;
using System.Collections.Generic;
using System.Security;

namespace Client
{
    /// <summary>
    /// Base of the trace data singletons (API and GPU). It holds the trace text, either as it came
    /// from the server or from a file, and the calls parsed from it, keyed by thread or queue.
    /// </summary>
    public abstract class TraceDataBase
    {
        /// <summary>
        /// One line of a trace. The raw text is kept and the fields are filled by Parse, which the
        /// derived entries run on the first read of a parsed property.
        /// </summary>
        public class TraceCallEntry
        {
            public long startTime;
            public long endTime;
            public string call = string.Empty;

            protected string interfaceName = string.Empty;
            protected string interfacePtr = string.Empty;
            protected string parameters = string.Empty;
            protected string result = string.Empty;
            protected bool isParsed;
            protected bool generatedAPI;

            public TraceCallEntry(long inStartTime, long inEndTime, string inCallInfo)
            {
                startTime = inStartTime;
                endTime = inEndTime;
                Duration = inEndTime - inStartTime;
                RawCall = inCallInfo;
            }

            public string RawCall { get; protected set; }

            public long Duration { get; protected set; }

            /// <summary>
            /// Some entries read their times from the line, so the getters parse it first.
            /// </summary>
            public long StartTime
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return startTime;
                }
                set { startTime = value; }
            }

            public long EndTime
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return endTime;
                }
                set { endTime = value; }
            }

            public string Call
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return call;
                }
            }

            public string InterfaceName
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return interfaceName;
                }
            }

            public string InterfacePtr
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return interfacePtr;
                }
            }

            public string Parameters
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return parameters;
                }
            }

            public string Result
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return result;
                }
            }

            protected virtual void Parse()
            {
            }

            public string ToXml()
            {
                return string.Format("<CallEntry><StartTime>{0}</StartTime><EndTime>{1}</EndTime><call>{2}</call></CallEntry>",
                    StartTime,
                    EndTime,
                    SecurityElement.Escape(RawCall));
            }
        }

        protected TraceDataBase(eTraceType inTraceType)
        {
            mSourceName = inTraceType.ToString() + "Trace";
        }

        /// <summary>
        /// The parsed calls, keyed by thread id (API) or queue (GPU).
        /// </summary>
        protected Dictionary<long, IList<TraceCallEntry>> calls = new Dictionary<long, IList<TraceCallEntry>>();
        protected List<string> apiList = new List<string>();
        protected bool callsRetrieved;

        private string mLogResponseText = string.Empty;
        private string mSourceName;

        /// <summary>
        /// The trace text. New text is parsed again on the next GetCalls.
        /// </summary>
        public string LogResponseText
        {
            get { return mLogResponseText; }
            set
            {
                mLogResponseText = value;
                callsRetrieved = false;
            }
        }

        public string FileDataAPI { get; set; }

        public bool DataLoadedFromFile { get; set; }

        public bool ResponseFromAutoCapture { get; set; }

        public string DataFileName { get; set; }

        public string MainContext { get; protected set; } = string.Empty;

        /// <summary>
        /// The API of the data: the one read from the file, else the connected process's (a live
        /// trace follows the connection).
        /// </summary>
        public string GetDataAPI()
        {
            if (DataLoadedFromFile && !string.IsNullOrEmpty(FileDataAPI))
            {
                return FileDataAPI;
            }
            if (ConnectionManager.Instance.ProcessInfo != null)
            {
                return ConnectionManager.Instance.ProcessInfo.API;
            }
            return string.Empty;
        }

        /// <summary>
        /// Mantle, DX12 and Vulkan traces carry their own times and have no timing log.
        /// </summary>
        public bool IsNextGenAPI()
        {
            string api = GetDataAPI();
            return api == APIType.Mantle || api == APIType.DX12 || api == APIType.Vulkan;
        }

        /// <summary>
        /// Drops the calls and their text, as the frame moves on: the next calls come from the
        /// server.
        /// </summary>
        public virtual void Reset()
        {
            calls.Clear();
            LogResponseText = string.Empty;
            DataLoadedFromFile = false;
        }

        public abstract string WriteSaveData();

        public abstract bool ReadSaveData(string inFullResponse, out string ioErrorString);

        public abstract bool PopulateCallsWithServerData(out string errorMessage);

        public abstract bool PopulateCallsFromText(string inResponseText, out string outErrorMessage);

        /// <summary>
        /// Returns the calls, parsing them first if they are not yet parsed: from the trace text
        /// when there is some (a file, a linked or auto-captured trace, or an earlier reply),
        /// otherwise from the server.
        /// </summary>
        public bool GetCalls(out Dictionary<long, IList<TraceCallEntry>> outCalls, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool bSuccess = true;
            if (!callsRetrieved)
            {
                if (string.IsNullOrEmpty(LogResponseText))
                {
                    bSuccess = PopulateCallsWithServerData(out errorMessage);
                }
                else
                {
                    bSuccess = PopulateCallsFromText(LogResponseText, out errorMessage);
                }
                callsRetrieved = bSuccess;
            }
            outCalls = calls;
            return bSuccess;
        }

        /// <summary>
        /// Sets how many presents in a row the next linked trace captures.
        /// </summary>
        public void SetNumSequentialPresents(int inNumPresents)
        {
            string response;
            string errorMessage;
            MakeSyncCall(string.Format("/LOG/NumSequentialPresents={0}", inNumPresents), out response, out errorMessage);
        }

        /// <summary>
        /// Sends a request under the API prefix and waits for the text reply. A reply that starts
        /// with "Error:" is a failure.
        /// </summary>
        protected bool MakeSyncCall(string url, out string response, out string errorMessage)
        {
            return MakeSyncCall(url, mSourceName, out response, out errorMessage);
        }

        /// <summary>
        /// MakeSyncCall for a window that has no trace data; sourceName names it in the comms log.
        /// </summary>
        public static bool MakeSyncCall(string url, string sourceName, out string response, out string errorMessage)
        {
            StringCommand command = new StringCommand(url, ServerCommand.CommType.SYNCH, sourceName, false);
            bool bSuccess = ServerComms.Instance.ProcessCommand(command, false);
            response = command.ReturnString ?? string.Empty;
            errorMessage = string.Empty;
            if (!bSuccess)
            {
                errorMessage = string.Format("Failed to retrieve {0} from the server. {1}", url, command.ErrorString);
            }
            else if (response.StartsWith("Error:", StringComparison.Ordinal))
            {
                errorMessage = response;
                bSuccess = false;
            }
            return bSuccess;
        }
    }
}
