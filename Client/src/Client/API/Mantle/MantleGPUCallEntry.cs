/*
 * Parses one Mantle GPU trace line into queue, command buffer and timing fields when they are
 * first read. The QueueType and CommandBufferHandle getters call Parse if needed, and
 * GenerateTabTextString goes through the CommandBufferHandle getter. Parse matches one regex. It
 * reads the hex queue handle, the decimal queue type, the hex command buffer handle, a call
 * prefixed "Mantle_", the arguments, the return text, three cycle values and the sample id. Unlike
 * the DX12 GPU entry, the begin and end cycles replace the times passed to the constructor.
 */
using GPUTraceData;
using System;
using System.Text.RegularExpressions;

namespace Client.API.Mantle
{
    /// <summary>
    /// Defines a single GPU call entry in a Mantle GPU trace.
    /// </summary>
    /// <seealso cref="GPUTraceData.GPUCallEntry" />
    public class MantleGPUCallEntry : GPUCallEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MantleGPUCallEntry"/> class.
        /// </summary>
        /// <param name="inBeginTime">The in begin time.</param>
        /// <param name="inEndTime">The in end time.</param>
        /// <param name="inCallInfo">The in call info.</param>
        public MantleGPUCallEntry(long inBeginTime, long inEndTime, String inCallInfo) : base(inBeginTime, inEndTime, inCallInfo)
        {
        }

        /// <summary>
        /// The trace's decimal number is cast directly to this enum, so "4096" (0x1000) becomes
        /// Universal. A number outside these values still casts, to an unnamed enum value.
        /// </summary>
        public enum MantleQueueType : uint
        {
            Universal = 0x1000,
            Compute = 0x1001,
            DMA = 0x300200,
            Timer = 0x300201
        }

        /// <summary>
        /// The three cycle groups accept digits only, so they always hold whole numbers.
        /// </summary>
        public static Regex GPUResponseMatcherRegexMantle = new Regex("(?'QueueHandle'[0-9a-fA-F]*) (?'QueueType'[0-9]*) (?'CmdBufHandle'[0-9a-fA-F]*) Mantle_(?'FuncName'[a-zA-Z]*)(?'Args'\\(.*\\)) = (?'ReturnString'[a-zA-Z_]*) (?'PreBeginCycle'[0-9]*) (?'BeginCycle'[0-9]*) (?'EndCycle'[0-9]*) (?'SampleId'[0-9]*)");

        private MantleQueueType mQueueType;

        private long mCommandBufferHandle;

        /// <summary>
        /// Parse fills this public field. Unlike the properties, reading it does not trigger
        /// parsing.
        /// </summary>
        public long preBeginTime;

        public MantleQueueType QueueType
        {
            get
            {
                if (!isParsed)
                {
                    Parse();
                }

                return mQueueType;
            }

            private set
            {
                mQueueType = value;
            }
        }

        public long CommandBufferHandle
        {
            get
            {
                if (!isParsed)
                {
                    Parse();
                }

                return mCommandBufferHandle;
            }

            private set
            {
                mCommandBufferHandle = value;
            }
        }

        protected override void Parse()
        {
            if (!isParsed)
            {
                Match newMatch = GPUResponseMatcherRegexMantle.Match(RawCall);

                // With no match nothing is assigned and no fallback runs, but isParsed is still
                // set.
                if (newMatch.Success)
                {
                    mQueueHandle = long.Parse(newMatch.Groups["QueueHandle"].Value, System.Globalization.NumberStyles.HexNumber);
                    mQueueType = (MantleQueueType)uint.Parse(newMatch.Groups["QueueType"].Value);
                    mCommandBufferHandle = long.Parse(newMatch.Groups["CmdBufHandle"].Value, System.Globalization.NumberStyles.HexNumber);
                    call = newMatch.Groups["FuncName"].Value;
                    preBeginTime = long.Parse(newMatch.Groups["PreBeginCycle"].Value);
                    // The begin and end cycles become the entry's start and end times.
                    startTime = (long)Double.Parse(newMatch.Groups["BeginCycle"].Value);
                    endTime = (long)Double.Parse(newMatch.Groups["EndCycle"].Value);
                    // The regex requires the literal "Mantle_" prefix, so the interface name is
                    // fixed rather than captured.
                    interfaceName = "Mantle";
                    // Parentheses are stripped from the arguments, so "(a, b)" becomes "a, b".
                    parameters = newMatch.Groups["Args"].Value.Replace("(", string.Empty).Replace(")", string.Empty);
                    Group g = newMatch.Groups["ReturnString"];
                    result = (g.Success) ? g.Value : string.Empty;
                    mSampleId = ulong.Parse(newMatch.Groups["SampleId"].Value);
                }

                isParsed = true;
            }
        }

        public override String GenerateTabTextString()
        {
            // Going through the property makes sure Parse has run before formatting.
            String commandBufferHandle = Util.WritePaddedHexAddress(CommandBufferHandle);
            return String.Format("CommandBuffer {0}", commandBufferHandle);
        }
    }
}
