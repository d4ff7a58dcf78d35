/*
 * Parses one Mantle GPU trace line into queue handle and type, command buffer handle, function,
 * arguments, return string, three timestamps and sample id. QueueType and CommandBufferHandle run
 * Parse on first read. GenerateTabTextString reads CommandBufferHandle, so it also forces the
 * parse. Parse errors are not caught here.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.API.Mantle
{
    public class GPUCallEntryMantle : GPUTraceData.GPUCallEntry
    {
        public GPUCallEntryMantle(long inBeginTime, long inEndTime, string inCallInfo)
            : base(inBeginTime, inEndTime, inCallInfo)
        { }

        /// <summary>
        /// Each value is cast directly from the decimal QueueType field, so "4096" maps to
        /// Universal. Any other number is kept as an unnamed value.
        /// </summary>
        public enum MantleQueueType : uint
        {
            Universal = 0x1000,
            Compute = 0x1001,
            DMA = 0x300200,
            Timer = 0x300201
        };

        #region Member Variables

        /// <summary>
        /// Handles are bare hex with no 0x prefix. The literal "Mantle_" comes before the function
        /// name, three timestamps follow the return string, and the sample id is required.
        /// </summary>
        public static Regex GPUResponseMatcherRegexMantle = new Regex(@"(?'QueueHandle'[0-9a-fA-F]*) (?'QueueType'[0-9]*) (?'CmdBufHandle'[0-9a-fA-F]*) Mantle_(?'FuncName'[a-zA-Z]*)(?'Args'\(.*\)) = (?'ReturnString'[a-zA-Z_]*) (?'PreBeginCycle'[0-9]*.?[0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)");

        /// <summary>
        /// It is scaled like the other times. Unlike QueueType, it has no getter that triggers
        /// Parse.
        /// </summary>
        public long preBeginTime;
        private MantleQueueType mQueueType;
        private long mCommandBufferHandle;

        #endregion

        #region Properties
        public MantleQueueType QueueType
        {
            get
            {
                if (!isParsed) { Parse(); }
                return mQueueType;
            }
            private set { mQueueType = value; }
        }

        public long CommandBufferHandle
        {
            get
            {
                if (!isParsed) { Parse(); }
                return mCommandBufferHandle;
            }
            private set { mCommandBufferHandle = value; }
        }
        #endregion

        #region Functions
        protected override void Parse()
        {
            if (!isParsed)
            {
                Match matches = GPUResponseMatcherRegexMantle.Match(RawCall);
                if (matches.Success)
                {
                    // HexNumber rejects a 0x prefix and reads FFFFFFFFFFFFFFFF as -1. An empty
                    // handle throws FormatException, which leaves isParsed false.
                    mQueueHandle = long.Parse(matches.Groups["QueueHandle"].Value, NumberStyles.HexNumber);
                    mQueueType = (MantleQueueType)UInt32.Parse(matches.Groups["QueueType"].Value);
                    mCommandBufferHandle = long.Parse(matches.Groups["CmdBufHandle"].Value, NumberStyles.HexNumber);

                    call = matches.Groups["FuncName"].Value;

                    // Each time is scaled by a million and truncated, so "0.25" gives 250000.
                    preBeginTime = (long)(Double.Parse(matches.Groups["PreBeginCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                    startTime = (long)(Double.Parse(matches.Groups["BeginCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                    endTime = (long)(Double.Parse(matches.Groups["EndCycle"].Value, CultureInfo.InvariantCulture) * 1000000);

                    // This is fixed because the pattern consumes the literal "Mantle_" where an
                    // interface name would otherwise be.
                    interfaceName = "Mantle";
                    // All parentheses are removed, nested ones included.
                    parameters = matches.Groups["Args"].Value.Replace("(", string.Empty).Replace(")", string.Empty);

                    Group g = matches.Groups["ReturnString"];
                    result = g.Success ? g.Value : String.Empty;

                    mSampleId = UInt64.Parse(matches.Groups["SampleId"].Value);
                }

                // This is also reached when the line does not match. The handles and times then
                // stay 0.
                isParsed = true;
            }
        }

        public override string GenerateTabTextString()
        {
            // Reading the property may trigger Parse. The result is "CommandBuffer " followed by
            // the padded hex form of the handle.
            string bufferName = Util.WritePaddedHexAddress(CommandBufferHandle);
            return string.Format("CommandBuffer {0}", bufferName);
        }
        #endregion
    }
}
