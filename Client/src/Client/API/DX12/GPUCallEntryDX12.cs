/*
 * Parses one GPU trace line for a D3D12 command list into the queue handle, command list type and
 * handle, function details and sample id. The two extra properties call Parse on first read, so
 * the values fill in lazily. GenerateTabTextString reads CommandListHandle and so triggers that
 * parse as well.
 */
using System;
using System.Text.RegularExpressions;

namespace Client.API.DX12
{
    public class GPUCallEntryDX12 : GPUTraceData.GPUCallEntry
    {
        public GPUCallEntryDX12(long inBeginTime, long inEndTime, string inCallInfo)
            : base(inBeginTime, inEndTime, inCallInfo)
        { }

        // https://msdn.microsoft.com/en-us/library/windows/desktop/dn899130.aspx
        public enum DX12CommandListType : uint
        {
            /// <summary>
            /// Each value is a numeric code read from the CommandListType field of a trace line.
            /// </summary>
            Direct = 0,
            Bundle = 1,
            Compute = 2,
            Copy = 3
        };

        #region Member Variables

        /// <summary>
        /// The fields come in this order: queue handle (0x hex), list type, list handle (0x hex),
        /// two numbers, Interface_Function, arguments, return string, two timestamps and a required
        /// sample id.
        /// </summary>
        public static Regex GPUResponseMatcherRegexDX12 = new Regex(@"(?'CommandQueue'0x[0-9a-fA-F]*) (?'CommandListType'[0-9]*) (?'CommandList'0x[0-9a-fA-f]*) (?'APIGroup'[0-9]*) (?'FunctionID'[0-9]*) (?'InterfaceName'ID3D12[a-zA-Z]*)_(?'FuncName'[a-zA-Z]*)(?'Args'\(.*\)) = (?'ReturnString'[a-zA-Z_0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)");

        private long mCommandListHandle;
        private DX12CommandListType mCommandListType;

        #endregion

        #region Properties
        public long CommandListHandle
        {
            get
            {
                // The first read runs Parse. If Parse throws, isParsed stays false and the next
                // read tries again.
                if (!isParsed) { Parse(); }
                return mCommandListHandle;
            }
            private set { mCommandListHandle = value; }
        }

        public DX12CommandListType CommandListType
        {
            get
            {
                if (!isParsed) { Parse(); }
                return mCommandListType;
            }
            private set { mCommandListType = value; }
        }
        #endregion

        #region Functions
        protected override void Parse()
        {
            if (!isParsed)
            {

                Match matches = GPUResponseMatcherRegexDX12.Match(RawCall);
                if (matches.Success)
                {
                    // Convert.ToInt64 with base 16 accepts the 0x prefix and reads 16-digit values
                    // as two's complement, so 0xFFFFFFFFFFFFFFFF gives -1.
                    mQueueHandle = Convert.ToInt64(matches.Groups["CommandQueue"].Value.Trim(), 16);
                    // The number is cast unchecked, so a code such as 7 is kept as an unnamed enum
                    // value.
                    mCommandListType = (DX12CommandListType)UInt32.Parse(matches.Groups["CommandListType"].Value);
                    mCommandListHandle = Convert.ToInt64(matches.Groups["CommandList"].Value.Trim(), 16);

                    interfaceName = matches.Groups["InterfaceName"].Value;
                    call = matches.Groups["FuncName"].Value;
                    // Unlike in the API entries, the arguments keep their parentheses here.
                    parameters = matches.Groups["Args"].Value;
                    result = matches.Groups["ReturnString"].Value;

                    // The id is parsed as 32-bit, so a value above UInt32.MaxValue throws. Nothing
                    // catches it, so the fields set above stay set while isParsed stays false.
                    mSampleId = UInt32.Parse(matches.Groups["SampleId"].Value);
                }

                // This is also reached when the line does not match. The handles then stay 0 and
                // the type stays Direct.
                isParsed = true;
            }
        }

        public override string GenerateTabTextString()
        {
            // Reading the property may trigger Parse. The result is "CmdList " followed by the
            // padded hex form of the handle.
            string queueName = Util.WritePaddedHexAddress(CommandListHandle);
            return string.Format("CmdList {0}", queueName);
        }
        #endregion
    }
}
