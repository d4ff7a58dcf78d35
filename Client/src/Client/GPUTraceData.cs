using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Client.API.DX12;
using Client.API.Mantle;
using Client.API.Vulkan;

namespace Client
{
    /// <summary>
    /// GPU trace data: the calls as the GPU queues ran them, keyed by queue. Counterpart of
    /// APITraceData.
    /// </summary>
    public class GPUTraceData : TraceDataBase
    {
        /// <summary>
        /// One call on a GPU queue. The derived entries parse the queue, command list or buffer
        /// and the sample id that links the call to its API call.
        /// </summary>
        public abstract class GPUCallEntry : TraceCallEntry
        {
            protected long mQueueHandle;
            protected ulong mSampleId;

            public GPUCallEntry(long inBeginTime, long inEndTime, string inCallInfo)
                : base(inBeginTime, inEndTime, inCallInfo)
            {
            }

            public long QueueHandle
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return mQueueHandle;
                }
            }

            public ulong SampleId
            {
                get
                {
                    if (!isParsed) { Parse(); }
                    return mSampleId;
                }
            }

            /// <summary>
            /// The text of the grid tab that lists this call.
            /// </summary>
            public abstract string GenerateTabTextString();
        }

        /// <summary>
        /// The section header that starts GPU trace text, also in saved and linked traces.
        /// </summary>
        private const string SectionHeader = "//==GPU Trace==";

        private const string GPUTraceUrl = "/LOG/GPUTrace.txt";

        private static GPUTraceData singletonInstance;

        public GPUTraceData() : base(eTraceType.GPU)
        {
            TimeControlManager.Instance.TimeControlStateValueChanged += new TimeControlManager.TimeControlStateValueChangedHandler(TimeControlStateValueChanged);
        }

        public static GPUTraceData Instance
        {
            get
            {
                if (singletonInstance == null)
                {
                    singletonInstance = new GPUTraceData();
                }
                return singletonInstance;
            }
        }

        public override string WriteSaveData()
        {
            if (LogResponseText.StartsWith(SectionHeader, StringComparison.Ordinal))
            {
                return LogResponseText;
            }
            return SectionHeader + "\n" + LogResponseText;
        }

        public override bool ReadSaveData(string inFullResponse, out string ioErrorString)
        {
            ioErrorString = string.Empty;
            LogResponseText = inFullResponse.Trim();
            return true;
        }

        public override bool PopulateCallsWithServerData(out string errorMessage)
        {
            string responseText;
            if (!MakeSyncCall(GPUTraceUrl, out responseText, out errorMessage))
            {
                return false;
            }
            LogResponseText = responseText;
            return PopulateCallsFromText(LogResponseText, out errorMessage);
        }

        /// <summary>
        /// Each line that is not a "//" comment is one call. The entries are parsed here, because
        /// the view sorts them by fields that only Parse fills.
        /// </summary>
        public override bool PopulateCallsFromText(string inResponseText, out string outErrorMessage)
        {
            outErrorMessage = string.Empty;
            calls.Clear();

            string api = GetDataAPI();
            foreach (string rawLine in inResponseText.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("//", StringComparison.Ordinal))
                {
                    continue;
                }

                GPUCallEntry entry = CreateNewGPUEntry(api, line);
                if (entry == null)
                {
                    outErrorMessage = string.Format("No GPU trace is available for {0}.", api);
                    return false;
                }
                // An entry parses nothing from a line that is not in its API's format.
                if (entry.Call.Length == 0)
                {
                    outErrorMessage = string.Format("Unable to read a {0} GPU trace call from \"{1}\".", api, line);
                    return false;
                }

                if (!calls.ContainsKey(entry.QueueHandle))
                {
                    calls[entry.QueueHandle] = new List<TraceCallEntry>();
                }
                calls[entry.QueueHandle].Add(entry);
            }
            return true;
        }

        private GPUCallEntry CreateNewGPUEntry(string inAPI, string inRawCall)
        {
            switch (inAPI)
            {
                case APIType.DX12:
                    // The DX12 entry does not read its times, so they are taken from the line here.
                    long beginTime = 0;
                    long endTime = 0;
                    Match match = GPUCallEntryDX12.GPUResponseMatcherRegexDX12.Match(inRawCall);
                    if (match.Success)
                    {
                        beginTime = (long)(Double.Parse(match.Groups["BeginCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                        endTime = (long)(Double.Parse(match.Groups["EndCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                    }
                    return new GPUCallEntryDX12(beginTime, endTime, inRawCall);
                case APIType.Mantle:
                    return new GPUCallEntryMantle(0, 0, inRawCall);
                case APIType.Vulkan:
                    return new GPUCallEntryVulkan(0, 0, inRawCall);
                default:
                    return null;
            }
        }

        private void TimeControlStateValueChanged(PauseEventArgs e)
        {
            if (e.NewState == TimeControlStateValue.Playing)
            {
                Reset();
            }
        }
    }
}
