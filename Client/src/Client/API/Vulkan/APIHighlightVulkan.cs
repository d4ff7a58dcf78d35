/*
 * Sorts Vulkan entry points into ten named lists and pairs each list with a color value in a
 * ColorKeys entry. IndexData is called after the last key is added. The command-buffer calls are
 * split across two lists. GetDrawCalls returns the second of these, a 26-name list that holds
 * draws, dispatches, copies, clears, barriers and render-pass calls.
 */
namespace Client.API.Vulkan
{
    public class APIHighlightVulkan : APIHighlight
    {
        // all the non-Profiled functions
        string[] cmdBufNonProfiledFunctions = new string[]{   
            "vkCmdBindPipeline",
            "vkCmdSetViewport",
            "vkCmdSetScissor",
            "vkCmdSetLineWidth",
            "vkCmdSetDepthBias",
            "vkCmdSetBlendConstants",
            "vkCmdSetDepthBounds",
            "vkCmdSetStencilCompareMask",
            "vkCmdSetStencilWriteMask",
            "vkCmdSetStencilReference",
            "vkCmdBindDescriptorSets",
            "vkCmdBindIndexBuffer",
            "vkCmdBindVertexBuffers",
            "vkCmdSetEvent",
            "vkCmdResetEvent",
            "vkCmdBeginQuery",
            "vkCmdEndQuery",
            "vkCmdWriteTimestamp",
        };

        // all the Profiled functions
        string[] cmdBufProfiledFunctions = new string[]{   
            "vkCmdDraw",
            "vkCmdDrawIndexed",
            "vkCmdDrawIndirect",
            "vkCmdDrawIndexedIndirect",
            "vkCmdDispatch",
            "vkCmdDispatchIndirect",
            "vkCmdCopyBuffer",
            "vkCmdCopyImage",
            "vkCmdBlitImage",
            "vkCmdCopyBufferToImage",
            "vkCmdCopyImageToBuffer",
            "vkCmdUpdateBuffer",
            "vkCmdFillBuffer",
            "vkCmdClearColorImage",
            "vkCmdClearDepthStencilImage",
            "vkCmdClearAttachments",
            "vkCmdResolveImage",
            "vkCmdResetQueryPool",
            "vkCmdCopyQueryPoolResults",
            "vkCmdExecuteCommands",
            "vkCmdPipelineBarrier",
            "vkCmdPushConstants",
            "vkCmdWaitEvents",
            "vkCmdBeginRenderPass",
            "vkCmdNextSubpass",
            "vkCmdEndRenderPass",
        };

        /// <summary>
        /// Descriptor pool reset and descriptor set allocate, free and update. Creating the pool
        /// and the set layout belongs to createFunctions.
        /// </summary>
        string[] desciptorSetFunctions = new string[]{
            "vkResetDescriptorPool",
            "vkAllocateDescriptorSets",
            "vkFreeDescriptorSets",
            "vkUpdateDescriptorSets",
        };

        /// <summary>
        /// Core creation calls. Surface, swapchain and display-mode creation are in khrFunctions
        /// instead.
        /// </summary>
        string[] createFunctions = new string[]{   
            "vkCreateInstance",
            "vkCreateDevice",
            "vkCreateFence",
            "vkCreateEvent",
            "vkCreateBufferView",
            "vkCreateQueryPool",
            "vkCreateImage",
            "vkCreateGraphicsPipelines",
            "vkCreateComputePipelines",
            "vkCreateBuffer",
            "vkCreateImageView",
            "vkCreateShaderModule",
            "vkCreateSemaphore",
            "vkCreatePipelineCache",
            "vkCreateSampler",
            "vkCreateDescriptorSetLayout",
            "vkCreatePipelineLayout",
            "vkCreateFramebuffer",
            "vkCreateRenderPass",
            "vkCreateCommandPool",
            "vkCreateDescriptorPool",
        };
        /// <summary>
        /// Core destruction calls. Surface, swapchain and debug-callback destruction are in
        /// khrFunctions.
        /// </summary>
        string[] destroyFunctions = new string[]{   
            "vkDestroyInstance",
            "vkDestroyDevice",
            "vkDestroySemaphore",
            "vkDestroyEvent",
            "vkDestroyBuffer",
            "vkDestroyBufferView",
            "vkDestroyPipeline",
            "vkDestroyPipelineLayout",
            "vkDestroySampler",
            "vkDestroyDescriptorSetLayout",
            "vkDestroyDescriptorPool",
            "vkDestroyImageView",
            "vkDestroyShaderModule",
            "vkDestroyPipelineCache",
            "vkDestroyFramebuffer",
            "vkDestroyRenderPass",
            "vkDestroyQueryPool",
            "vkDestroyCommandPool",
            "vkDestroyFence",
            "vkDestroyImage",
        };  
        /// <summary>
        /// Enumerate and get calls for instances, physical devices, memory requirements, query
        /// results, layouts and caches. Fence and event status queries are in syncFunctions.
        /// </summary>
        string[] getFunctions = new string[]{   
            "vkEnumeratePhysicalDevices",
            "vkGetPhysicalDeviceFeatures",
            "vkGetPhysicalDeviceFormatProperties",
            "vkGetPhysicalDeviceImageFormatProperties",
            "vkGetPhysicalDeviceProperties",
            "vkGetPhysicalDeviceQueueFamilyProperties",
            "vkGetPhysicalDeviceMemoryProperties",
            "vkEnumerateInstanceExtensionProperties",
            "vkEnumerateInstanceLayerProperties",
             "vkEnumerateDeviceLayerProperties",
            "vkGetDeviceQueue",
            "vkGetBufferMemoryRequirements",
            "vkGetImageMemoryRequirements",
            "vkGetImageSparseMemoryRequirements",
            "vkGetPhysicalDeviceSparseImageFormatProperties",
            "vkGetQueryPoolResults",
            "vkGetImageSubresourceLayout",
            "vkGetPipelineCacheData",
            "vkGetRenderAreaGranularity",
            "vkGetDeviceMemoryCommitment",
        };
        /// <summary>
        /// Memory allocate, free, map, unmap, bind, flush and invalidate calls, plus
        /// vkMergePipelineCaches.
        /// </summary>
        string[] memFunctions = new string[]{   
            "vkAllocateMemory",
            "vkFreeMemory",
            "vkMapMemory",
            "vkUnmapMemory",
            "vkBindBufferMemory",
            "vkBindImageMemory",
            "vkFlushMappedMemoryRanges",
            "vkInvalidateMappedMemoryRanges",
            "vkMergePipelineCaches",
        };
        /// <summary>
        /// Queue submit and sparse bind, and the full lifecycle of command pools and command
        /// buffers.
        /// </summary>
        string[] queueFunctions = new string[]{
            "vkQueueSubmit",
            "vkQueueBindSparse",
            "vkResetCommandPool",
            "vkAllocateCommandBuffers",
            "vkFreeCommandBuffers",
            "vkBeginCommandBuffer",
            "vkEndCommandBuffer",
            "vkResetCommandBuffer",
        };
        /// <summary>
        /// Host-side waits, fence reset and status, and host event set, reset and status. The
        /// recorded vkCmdSetEvent and vkCmdResetEvent are in the non-profiled list.
        /// </summary>
        string[] syncFunctions = new string[]{   
            "vkQueueWaitIdle",
            "vkDeviceWaitIdle",
            "vkResetFences",
            "vkGetFenceStatus",
            "vkWaitForFences",
            "vkGetEventStatus",
            "vkSetEvent",
            "vkResetEvent",
        };
        /// <summary>
        /// KHR surface, swapchain, display and Win32 calls, plus the EXT debug report and debug
        /// marker calls, including the three vkCmdDebugMarker calls.
        /// </summary>
        string[] khrFunctions = new string[]{   
            "vkDestroySurfaceKHR",
            "vkCreateSwapchainKHR",
            "vkDestroySwapchainKHR",
            "vkGetSwapchainImagesKHR",
            "vkAcquireNextImageKHR",
            "vkQueuePresentKHR",
            "vkGetPhysicalDeviceSurfaceSupportKHR",
            "vkGetPhysicalDeviceSurfaceCapabilitiesKHR",
            "vkGetPhysicalDeviceSurfaceFormatsKHR",
            "vkGetPhysicalDeviceSurfacePresentModesKHR",
            "vkCreateWin32SurfaceKHR",
            "vkGetPhysicalDeviceWin32PresentationSupportKHR",
            "vkGetPhysicalDeviceDisplayPropertiesKHR",
            "vkGetPhysicalDeviceDisplayPlanePropertiesKHR",
            "vkGetDisplayPlaneSupportedDisplaysKHR",
            "vkGetDisplayModePropertiesKHR",
            "vkCreateDisplayModeKHR",
            "vkGetDisplayPlaneCapabilitiesKHR",
            "vkCreateDisplayPlaneSurfaceKHR",
            "vkCreateDebugReportCallbackEXT",
            "vkDestroyDebugReportCallbackEXT",
            "vkDebugReportMessageEXT",
            "vkDebugMarkerSetObjectTagEXT",
            "vkDebugMarkerSetObjectNameEXT",
            "vkCmdDebugMarkerBeginEXT",
            "vkCmdDebugMarkerEndEXT",
            "vkCmdDebugMarkerInsertEXT",
        };

        /// <summary>
        /// Keys are added in field order, ten in all. No name appears in two groups, so each name
        /// belongs to exactly one key. The create group's color is written in decimal and every
        /// other color in hex.
        /// </summary>
        public APIHighlightVulkan() : base()
        {
            ColorKeys ck = null;
            ck = new ColorKeys(0x800040, cmdBufNonProfiledFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xA401D3, cmdBufProfiledFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x6600CC, desciptorSetFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(35081, createFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xCC0000, destroyFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x6F7D00, getFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x0, memFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x0000E3, queueFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xFF4C20, syncFunctions);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xB06A00, khrFunctions);
            ColorKeys.Add(ck);
            // This runs after the last Add, so all ten groups are in ColorKeys when IndexData
            // runs.
            IndexData();
        }

        /// <summary>
        /// Returns the array itself, not a copy. The list includes barriers, copies and render-pass
        /// calls as well as the draws.
        /// </summary>
        public override string[] GetDrawCalls()
        {
            string[] drawFunctions = cmdBufProfiledFunctions;
            return drawFunctions;
        }
    }
}
