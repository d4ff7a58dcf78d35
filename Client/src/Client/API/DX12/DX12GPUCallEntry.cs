/*
 * Parses a DX12 GPU trace line into queue, command list and call fields when they are first read.
 * The CommandListHandle and CommandListType getters call Parse when needed. GenerateTabTextString
 * reads through the handle getter, so it triggers parsing too. Parse reads the hex queue and list
 * handles, the numeric list type, the names, the arguments, the return text and the sample id from
 * one regex match. The begin and end cycles are matched but not stored, so the times passed to the
 * constructor stand.
 */
using GPUTraceData;
using System;
using System.Text.RegularExpressions;

namespace Client.API.DX12
{
    public class DX12GPUCallEntry : GPUCallEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DX12GPUCallEntry"/> class.
        /// </summary>
        /// <param name="inBeginTime">The in begin time.</param>
        /// <param name="inEndTime">The in end time.</param>
        /// <param name="inCallInfo">The in call info.</param>
        public DX12GPUCallEntry(long inBeginTime, long inEndTime, String inCallInfo) : base(inBeginTime, inEndTime, inCallInfo)
        {
        }

        /// <summary>
        /// The trace's decimal number is cast straight to this enum, so "2" becomes Compute.
        /// </summary>
        public enum DX12CommandListType : uint
        {
            Direct = 0,
            Bundle = 1,
            Compute = 2,
            Copy = 3
        }

        private long mCommandListHandle;
        private DX12CommandListType mCommandListType;

        public long CommandListHandle
        {
            get
            {
                if (!isParsed)
                {
                    Parse();
                }

                return mCommandListHandle;
            }

            private set
            {
                mCommandListHandle = value;
            }
        }

        public DX12CommandListType CommandListType
        {
            get
            {
                if (!isParsed)
                {
                    Parse();
                }

                return mCommandListType;
            }

            private set
            {
                mCommandListType = value;
            }
        }

        /// <summary>
        /// The fields appear in this order, separated by spaces: queue handle, list type, list
        /// handle, then the call text, return string, two cycle values and the sample id.
        /// </summary>
        public static Regex GPUResponseMatcherRegexDX12 = new Regex("(?'CommandQueue'[0-9a-fA-F]*) (?'CommandListType'[0-9]*) (?'CommandList'[0-9a-fA-f]*) (?'InterfaceName'ID3D12[a-zA-Z]*)_(?'FuncName'[a-zA-Z]*)(?'Args'\\(.*\\)) = (?'ReturnString'[a-zA-Z_0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)");

        /// <summary>
        /// Parses the raw call data and populates all the fields unique to DX12 GPU calls.
        /// </summary>
        protected override void Parse()
        {
            if (!isParsed)
            {
                Match newMatch = GPUResponseMatcherRegexDX12.Match(RawCall);

                // Without a match nothing is assigned and no fallback runs, yet isParsed is still
                // set. The properties then return their defaults.
                if (newMatch.Success)
                {
                    // Handles are hex without a prefix, so "1A2B" parses to 6699.
                    mQueueHandle = long.Parse(newMatch.Groups["CommandQueue"].Value, System.Globalization.NumberStyles.HexNumber);
                    mCommandListType = (DX12CommandListType)uint.Parse(newMatch.Groups["CommandListType"].Value);
                    mCommandListHandle = long.Parse(newMatch.Groups["CommandList"].Value, System.Globalization.NumberStyles.HexNumber);
                    interfaceName = newMatch.Groups["InterfaceName"].Value;
                    call = newMatch.Groups["FuncName"].Value;
                    // Unlike the DX12 API entry, the parentheses are kept in the argument text.
                    parameters = newMatch.Groups["Args"].Value;
                    result = newMatch.Groups["ReturnString"].Value;
                    // Nothing here catches parse exceptions, so they reach whoever read the
                    // property.
                    mSampleId = uint.Parse(newMatch.Groups["SampleId"].Value);
                }

                isParsed = true;
            }
        }

        public override String GenerateTabTextString()
        {
            // Reading the property rather than the field makes sure Parse has run.
            String commandListHandle = Util.WritePaddedHexAddress(CommandListHandle);
            return String.Format("CommandList {0}", commandListHandle);
        }
    }
}
