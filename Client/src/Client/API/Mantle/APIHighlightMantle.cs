/*
 * Sorts Mantle function names into lists and pairs each list with a color value in a ColorKeys
 * entry. IndexData is called once, after every key has been added. GetDrawCalls returns the
 * seven-name list of draw and clear calls, not the four-name draw list.
 */
namespace Client.API.Mantle
{
    public class APIHighlightMantle : APIHighlight
    {
		/// <summary>
		/// These four draw calls also appear in sharedDrawFunctions, so each of these names sits in
		/// two color keys.
		/// </summary>
		string[] drawFunctions = new string[]{
            "grCmdDraw",
            "grCmdDrawIndexed",
            "grCmdDrawIndirect",
            "grCmdDrawIndexedIndirect",
        };

        /// <summary>
        /// Holds the four draws plus three clear calls. GetDrawCalls returns this array.
        /// </summary>
        string[] sharedDrawFunctions = new string[]{
            "grCmdDraw",
            "grCmdDrawIndexed",
            "grCmdDrawIndirect",
            "grCmdDrawIndexedIndirect",
            "grCmdClearColorImage",
            "grCmdClearColorImageRaw",
            "grCmdClearDepthStencil",
        };

        /// <summary>
        /// Compute dispatch calls, direct and indirect.
        /// </summary>
        string[] computeFunctions = new string[]
        {
            "grCmdDispatch",
            "grCmdDispatchIndirect",
        };

        /// <summary>
        /// Object creation calls, with one entry for each kind of object that can be created.
        /// </summary>
        string[] createFunctions = new string[]{
            "grCreateColorBlendState",
            "grCreateColorTargetView",
            "grCreateCommandBuffer",
            "grCreateComputePipeline",
            "grCreateDepthStencilState",
            "grCreateDepthStencilView",
            "grCreateDescriptorSet",
            "grCreateDevice",
            "grCreateEvent",
            "grCreateFence",
            "grCreateGraphicsPipeline",
            "grCreateImage",
            "grCreateImageView",
            "grCreateMsaaState",
            "grCreateQueryPool",
            "grCreateQueueSemaphore",
            "grCreateRasterState",
            "grCreateSampler",
            "grCreateShader",
            "grCreateViewportState",
        };

        string[] destroyFunctions = new string[]{
            "grDestroyDevice",
            "grDestroyObject",
        };

        /// <summary>
        /// Query calls, including the WSI display, gamma and scan-line queries.
        /// </summary>
        string[] getFunctions = new string[]{
            "grGetGpuInfo",
            "grGetExtensionSupport",
            "grGetDeviceQueue",
            "grGetMemoryHeapCount",
            "grGetMemoryHeapInfo",
            "grGetObjectInfo",
            "grGetFenceStatus",
            "grGetEventStatus",
            "grGetQueryPoolResults",
            "grGetFormatInfo",
            "grGetImageSubresourceId",
            "grGetImageSubresourceInfo",
            "grWsiWinGetDisplays",
            "grWsiWinGetDisplayModeList",
            "grWsiWinGetGammaRampCapabilities",
            "grWsiWinGetDisplayModeList",
            "grWsiWinGetGammaRampCapabilities",
            "grWsiWinGetScanLine",
        };

        string[] warningFunctions = new string[]
        {
        };

        /// <summary>
        /// Covers allocation, mapping, freeing and attaching memory, plus the command-buffer memory
        /// preparation and update calls.
        /// </summary>
        string[] memoryFunctions = new string[]
        {
            "grAllocMemory",
            "grMapMemory",
            "grUnmapMemory",
            "grCmdPrepareMemoryRegions",
            "grAttachMemoryViewDescriptors",
            "grCmdUpdateMemory",
            "grFreeMemory",
        };

        /// <summary>
        /// Calls that bind memory, state objects, targets, pipelines and index data.
        /// </summary>
        string[] bindFunctions = new string[]
        {
            "grBindObjectMemory",
            "grCmdBindDynamicMemoryView",
            "grCmdBindStateObject",
            "grCmdBindTargets",
            "grCmdBindPipeline",
            "grCmdBindIndexData",
        };

        /// <summary>
        /// The two WSI calls for presenting and for creating presentable images.
        /// </summary>
        string[] platformExtensions = new string[]
        {
            "grWsiWinQueuePresent",
            "grWsiWinCreatePresentableImage",
        };

        /// <summary>
        /// Begin, end and reset of command buffers, the waits on fences and on the device, and the
        /// brackets around descriptor set updates.
        /// </summary>
        string[] pipelineFunctions = new string[]
        {
            "grBeginCommandBuffer",
            "grEndCommandBuffer",
            "grResetCommandBuffer",
            "grCmdPrepareImages",
            "grWaitForFences",
            "grDeviceWaitIdle",
            "grBeginDescriptorSetUpdate",
            "grEndDescriptorSetUpdate",
        };

        /// <summary>
        /// Keys are added in a fixed order that differs from the field order, with platform
        /// extensions placed before destroy calls.
        /// </summary>
        public APIHighlightMantle()
            : base()
        {
            ColorKeys c = new ColorKeys(0xFF0080, drawFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0xA31515, sharedDrawFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0x996DF3, computeFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0xA39515, createFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0xFF0000, getFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0xFF8000, warningFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0x169AFF, memoryFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0xFF7F27, platformExtensions);
            ColorKeys.Add(c);

            c = new ColorKeys(0xE41010, destroyFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0x7F007F, bindFunctions);
            ColorKeys.Add(c);

            c = new ColorKeys(0x61A52E, pipelineFunctions);
            ColorKeys.Add(c);

            // This runs after the last Add, so every group is already in ColorKeys when IndexData
            // runs.
            IndexData();
        }

        /// <summary>
        /// Returns the array itself, not a copy, so a caller that writes into it changes this
        /// instance's list. The local variable hides the field of the same name.
        /// </summary>
        public override string[] GetDrawCalls()
        {
            string[] drawFunctions = sharedDrawFunctions;
            return drawFunctions;
        }

    }
}
