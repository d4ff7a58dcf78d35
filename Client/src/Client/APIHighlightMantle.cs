/*
 * Sorts Mantle API function names into highlight groups, each tied to a color value, for the base
 * APIHighlight class. The constructor adds one ColorKeys entry per group, pairing a color with a
 * name list, and then calls IndexData. GetDrawCalls reports the shared draw list, which holds the
 * draw calls plus the clear calls.
 */
using System;

namespace Client
{
    public class APIHighlightMantle : APIHighlight
    {
        /// <summary>
        /// These are the plain draw calls. The same four names also open sharedDrawFunctions, so
        /// each appears in two groups.
        /// </summary>
        private string[] drawFunctions =
        {
            "grCmdDraw",
            "grCmdDrawIndexed",
            "grCmdDrawIndirect",
            "grCmdDrawIndexedIndirect"
        };

        /// <summary>
        /// This list holds the draws plus the color and depth-stencil clears. GetDrawCalls returns
        /// it.
        /// </summary>
        private string[] sharedDrawFunctions =
        {
            "grCmdDraw",
            "grCmdDrawIndexed",
            "grCmdDrawIndirect",
            "grCmdDrawIndexedIndirect",
            "grCmdClearColorImage",
            "grCmdClearColorImageRaw",
            "grCmdClearDepthStencil",
        };

        /// <summary>
        /// Both the direct and the indirect dispatch calls.
        /// </summary>
        private string[] computeFunctions =
        {
            "grCmdDispatch",
            "grCmdDispatchIndirect"
        };

        /// <summary>
        /// Every grCreate call gets the same color, whatever kind of object it creates.
        /// </summary>
        private string[] createFunctions =
        {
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

        private string[] destroyFunctions =
        {
            "grDestroyDevice",
            "grDestroyObject"
        };

        /// <summary>
        /// This group holds the display queries from the grWsiWin calls as well as the core get
        /// calls.
        /// </summary>
        private string[] getFunctions =
        {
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
            "grWsiWinGetScanLine"
        };

        /// <summary>
        /// This group mixes device-level memory calls with command buffer calls such as
        /// grCmdUpdateMemory.
        /// </summary>
        private string[] memoryFunctions =
        {
            "grAllocMemory",
            "grMapMemory",
            "grUnmapMemory",
            "grCmdPrepareMemoryRegions",
            "grAttachMemoryViewDescriptors",
            "grCmdUpdateMemory",
            "grFreeMemory"
        };

        /// <summary>
        /// Binds of memory, state, targets, pipelines and index data share one color.
        /// </summary>
        private string[] bindFunctions =
        {
            "grBindObjectMemory",
            "grCmdBindDynamicMemoryView",
            "grCmdBindStateObject",
            "grCmdBindTargets",
            "grCmdBindPipeline",
            "grCmdBindIndexData"
        };

        /// <summary>
        /// Windows presentation calls are kept in their own group.
        /// </summary>
        private string[] platformExtensions =
        {
            "grWsiWinQueuePresent",
            "grWsiWinCreatePresentableImage"
        };

        /// <summary>
        /// This group covers command buffer begin, end and reset, the fence and idle waits, and the
        /// descriptor set update brackets.
        /// </summary>
        private string[] pipelineFunctions =
        {
            "grBeginCommandBuffer",
            "grEndCommandBuffer",
            "grResetCommandBuffer",
            "grCmdPrepareImages",
            "grWaitForFences",
            "grDeviceWaitIdle",
            "grBeginDescriptorSetUpdate",
            "grEndDescriptorSetUpdate"
        };

        /// <summary>
        /// Empty, so the warning color key below is added with no names.
        /// </summary>
        private string[] warningFunctions = 
        {   
            //none
        };

        /// <summary>
        /// One group is added per list, eleven in all.
        /// </summary>
        public APIHighlightMantle()
        {
            ColorKeys.Add(new ColorKeys(0xFF0080, drawFunctions));					// Root draws
            ColorKeys.Add(new ColorKeys(0xA31515, sharedDrawFunctions));			// Shared draws
            ColorKeys.Add(new ColorKeys(0x996DF3, computeFunctions));				// Dispatches
            ColorKeys.Add(new ColorKeys(0xA39515, createFunctions));				// Creates
            ColorKeys.Add(new ColorKeys(0xFF0000, getFunctions));					// Gets
            ColorKeys.Add(new ColorKeys(0xFF8000, warningFunctions));				// Warnings
            ColorKeys.Add(new ColorKeys(0x169AFF, memoryFunctions));				// Memory
            ColorKeys.Add(new ColorKeys(0xFF7F27, platformExtensions));				// Platform extensions
            ColorKeys.Add(new ColorKeys(0xE41010, destroyFunctions));				// Destroys
            ColorKeys.Add(new ColorKeys(0x7F007F, bindFunctions));					// Object bindings
            ColorKeys.Add(new ColorKeys(0x61A52E, pipelineFunctions));				// Pipelines

            // This is called last, after all eleven groups have been added.
            IndexData();
        }

        public override string[] GetDrawCalls()
        {
            // Because the shared list is returned, callers treat clears as draw calls as well.
            return sharedDrawFunctions;
        }
    }
}
