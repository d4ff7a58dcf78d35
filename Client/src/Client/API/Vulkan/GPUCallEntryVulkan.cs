using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.API.Vulkan
{
    /// <summary>
    /// A Vulkan GPU timing line. It holds the queue family index, queue type, command buffer
    /// handle, function, three timestamps and a sample id, in the layout of the Mantle line.
    /// Parsing is lazy and runs on the first property read.
    /// </summary>
    public class GPUCallEntryVulkan : GPUTraceData.GPUCallEntry
    {
        public GPUCallEntryVulkan(long inBeginTime, long inEndTime, string inCallInfo)
            : base(inBeginTime, inEndTime, inCallInfo)
        { }

        /// <summary>
        /// The queue flags found in the trace line.
        /// </summary>
        public enum VulkanQueueType : uint
        {
            Graphics = 0x1,
            Compute = 0x2,
            Transfer = 0x4,
            SparseBinding = 0x8
        };

        #region Member Variables

        public static Regex GPUResponseMatcherRegexVulkan = new Regex(@"(?'QueueFamilyIndex'[0-9]*) (?'QueueType'[0-9]*) (?'CmdBufHandle'[0-9a-fA-F]*) Vulkan_(?'FuncName'[a-zA-Z]*)(?'Args'\(.*\)) = (?'ReturnString'[a-zA-Z_]*) (?'PreBeginCycle'[0-9]*.?[0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)");

        public long preBeginTime;
        private VulkanQueueType mQueueType;
        private long mCommandBufferHandle;

        #endregion

        #region Properties
        public VulkanQueueType QueueType
        {
            get
            {
                if (!isParsed) { Parse(); }
                return mQueueType;
            }
        }

        public long CommandBufferHandle
        {
            get
            {
                if (!isParsed) { Parse(); }
                return mCommandBufferHandle;
            }
        }
        #endregion

        #region Functions
        protected override void Parse()
        {
            if (!isParsed)
            {
                Match matches = GPUResponseMatcherRegexVulkan.Match(RawCall);
                if (matches.Success)
                {
                    // The queue key of a Vulkan call is its queue family index.
                    mQueueHandle = long.Parse(matches.Groups["QueueFamilyIndex"].Value);
                    mQueueType = (VulkanQueueType)UInt32.Parse(matches.Groups["QueueType"].Value);
                    mCommandBufferHandle = long.Parse(matches.Groups["CmdBufHandle"].Value, NumberStyles.HexNumber);

                    call = matches.Groups["FuncName"].Value;

                    // The times are milliseconds, kept as nanoseconds.
                    preBeginTime = (long)(Double.Parse(matches.Groups["PreBeginCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                    startTime = (long)(Double.Parse(matches.Groups["BeginCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                    endTime = (long)(Double.Parse(matches.Groups["EndCycle"].Value, CultureInfo.InvariantCulture) * 1000000);

                    interfaceName = "Vulkan";
                    parameters = matches.Groups["Args"].Value.Replace("(", string.Empty).Replace(")", string.Empty);
                    result = matches.Groups["ReturnString"].Value;

                    mSampleId = UInt64.Parse(matches.Groups["SampleId"].Value);
                }

                isParsed = true;
            }
        }

        /// <summary>
        /// The tab is labelled with the padded hex command buffer handle.
        /// </summary>
        public override string GenerateTabTextString()
        {
            string bufferName = Util.WritePaddedHexAddress(CommandBufferHandle);
            return string.Format("CommandBuffer {0}", bufferName);
        }
        #endregion
    }
}
