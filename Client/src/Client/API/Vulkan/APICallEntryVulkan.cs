namespace Client.API.Vulkan
{
    /// <summary>
    /// A Vulkan API call line. It has the layout of a Mantle line, with "Vulkan" as the prefix:
    /// Vulkan_vkCmdDraw(args) = VK_SUCCESS start end [sampleId], so the Mantle parser reads it.
    /// </summary>
    public class APICallEntryVulkan : Client.API.Mantle.APICallEntryMantle
    {
        public APICallEntryVulkan(long inStartTime, long inEndTime, string inCallInfo)
            : base(inStartTime, inEndTime, inCallInfo)
        {
        }
    }
}
