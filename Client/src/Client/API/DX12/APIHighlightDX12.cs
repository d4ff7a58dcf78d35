/*
 * Sorts D3D12 calls, named as Interface_Method strings, into colour groups for highlighting. Each
 * string array below is one group. The constructor pairs each array with a colour value in a
 * ColorKeys object, passes the groups to the inherited ColorKeys collection in a fixed order, and
 * then calls IndexData once. GetDrawCalls reads only the draw group. It strips the command list
 * prefix from each name to give bare method names.
 */
namespace Client.API.DX12
{
    /// <summary>
    /// Colour groups for D3D12 calls, keyed by Interface_Method names.
    /// </summary>
    public class APIHighlightDX12 : APIHighlight
    {
        /// <summary>
        /// Draw calls, dispatch, copy, clear and execute calls, which GetDrawCalls returns.
        /// CopyTiles and ResolveSubresource appear twice, and ExecuteCommandLists is also in the
        /// queue group.
        /// </summary>
        string[] drawCallFuncs = new string[]{
            "ID3D12GraphicsCommandList_DrawInstanced",
            "ID3D12GraphicsCommandList_DrawIndexedInstanced",
            "ID3D12GraphicsCommandList_Dispatch",
            "ID3D12GraphicsCommandList_CopyBufferRegion",
            "ID3D12GraphicsCommandList_CopyTextureRegion",
            "ID3D12GraphicsCommandList_CopyResource",
            "ID3D12GraphicsCommandList_CopyTiles",
            "ID3D12GraphicsCommandList_ResolveSubresource",
            "ID3D12GraphicsCommandList_ExecuteBundle",
            "ID3D12GraphicsCommandList_ClearDepthStencilView",
            "ID3D12GraphicsCommandList_ClearRenderTargetView",
            "ID3D12GraphicsCommandList_ClearUnorderedAccessViewUint",
            "ID3D12GraphicsCommandList_ClearUnorderedAccessViewFloat",
            "ID3D12GraphicsCommandList_ExecuteIndirect",
            "ID3D12GraphicsCommandList_CopyTiles",
            "ID3D12GraphicsCommandList_ResolveSubresource",
            "ID3D12CommandQueue_ExecuteCommandLists",
        };

        /// <summary>
        /// GetCreateDeviceFlags is grouped with the create calls because of its name prefix.
        /// </summary>
        string[] createFuncs = new string[]{
            "ID3D12Device_CreateCommandAllocator",
            "ID3D12Device_CreateCommandList",
            "ID3D12Device_CreateCommandQueue",
            "ID3D12Device_CreateCommandSignature",
            "ID3D12Device_CreateCommittedResource",
            "ID3D12Device_CreateComputePipelineState",
            "ID3D12Device_CreateConstantBufferView",
            "ID3D12Device_CreateDepthStencilView",
            "ID3D12Device_CreateDescriptorHeap",
            "ID3D12Device_CreateFence",
            "ID3D12Device_CreateGraphicsPipelineState",
            "ID3D12Device_CreateHeap",
            "ID3D12Device_CreateLibrary",
            "ID3D12Device_CreatePlacedResource",
            "ID3D12Device_CreateQueryHeap",
            "ID3D12Device_CreateRenderTargetView",
            "ID3D12Device_CreateReservedResource",
            "ID3D12Device_CreateRootSignature",
            "ID3D12Device_CreateSampler",
            "ID3D12Device_CreateShaderResourceView",
            "ID3D12Device_CreateSharedHandle",
            "ID3D12Device_CreateUnorderedAccessView",
            "ID3D12Device_GetCreateDeviceFlags",
        };

        /// <summary>
        /// These are calls on ID3D12Resource itself. Calls that create resources, such as
        /// CreateCommittedResource and CreatePlacedResource, are in createFuncs instead.
        /// </summary>
        string[] resourceFuncs = new string[]{
            "ID3D12Resource_Map",
            "ID3D12Resource_Unmap",
            "ID3D12Resource_GetDesc",
            "ID3D12Resource_GetGPUVirtualAddress",
        };

        /// <summary>
        /// Only the allocator's Reset is here. The command list's Reset is in
        /// commandListManagementFuncs, so the two Reset calls are told apart only by their
        /// interface prefix.
        /// </summary>
        string[] generalManagementFuncs = new string[]{
            "ID3D12CommandAllocator_Reset",
        };

        /// <summary>
        /// These calls close, reset or bind state on a command list. SetRenderTargets is here
        /// rather than with the RS and OM setters in renderStateFuncs.
        /// </summary>
        string[] commandListManagementFuncs = new string[]{
            "ID3D12GraphicsCommandList_Close",
            "ID3D12GraphicsCommandList_Reset",
            "ID3D12GraphicsCommandList_SetPipelineState",
            "ID3D12GraphicsCommandList_SetDescriptorHeaps",
            "ID3D12GraphicsCommandList_SetRenderTargets",
        };

        /// <summary>
        /// These are tile mapping and submission calls on the command queue. The queue's Signal and
        /// Wait are in synchronizationFuncs.
        /// </summary>
        string[] commandQueueManagementFuncs = new string[]{
            "ID3D12CommandQueue_UpdateTileMappings",
            "ID3D12CommandQueue_CopyTileMappings",
            "ID3D12CommandQueue_ExecuteCommandLists",
        };

        /// <summary>
        /// CreateRootSignature is listed here and also under createFuncs.
        /// </summary>
        string[] rootSignatureFuncs = new string[]{
            "ID3D12GraphicsCommandList_SetComputeRootSignature",
            "ID3D12GraphicsCommandList_SetGraphicsRootSignature",
            "ID3D12RootSignatureDeserializer_GetRootSignature",
            "ID3D12Device_CreateRootSignature",
        };

        /// <summary>
        /// SetDescriptorHeaps is listed here and also under command list management.
        /// </summary>
        string[] descriptorFuncs = new string[]{
            "ID3D12DescriptorHeap_GetDesc",
            "ID3D12DescriptorHeap_GetCPUDescriptorHandleForHeapStart",
            "ID3D12DescriptorHeap_GetGPUDescriptorHandleForHeapStart",
            "ID3D12GraphicsCommandList_SetDescriptorHeaps",
            "ID3D12GraphicsCommandList_SetComputeRootDescriptorTable",
            "ID3D12GraphicsCommandList_SetGraphicsRootDescriptorTable",
            "ID3D12Device_GetDescriptorHandleIncrementSize",
            "ID3D12Device_CopyDescriptors",
            "ID3D12Device_CopyDescriptorsSimple",
        };

        /// <summary>
        /// These are input assembler bindings. Only IASetPrimitiveTopology carries the IA prefix,
        /// while the index and vertex buffer setters are named without it.
        /// </summary>
        string[] inputAssemblyFuncs = new string[]{
            "ID3D12GraphicsCommandList_IASetPrimitiveTopology",
            "ID3D12GraphicsCommandList_SetIndexBuffer",
            "ID3D12GraphicsCommandList_SetVertexBuffers",
        };

        /// <summary>
        /// These are the rasterizer (RS) and output merger (OM) setters for viewports, scissors,
        /// blend factor and stencil reference.
        /// </summary>
        string[] renderStateFuncs = new string[]{
            "ID3D12GraphicsCommandList_RSSetViewports",
            "ID3D12GraphicsCommandList_RSSetScissorRects",
            "ID3D12GraphicsCommandList_OMSetBlendFactor",
            "ID3D12GraphicsCommandList_OMSetStencilRef",
        };

        /// <summary>
        /// These are fence and queue signalling calls, plus the queue's timestamp frequency and
        /// clock calibration queries. ResourceBarrier is also grouped here. The leading-comma
        /// layout has no effect on the array contents.
        /// </summary>
        string[] synchronizationFuncs = new string[]{
            "ID3D12Fence_GetCompletedValue"
        ,	"ID3D12Fence_SetEventOnCompletion"
        ,	"ID3D12Fence_Signal"
        ,	"ID3D12CommandQueue_Signal"
        ,	"ID3D12CommandQueue_Wait"
        ,	"ID3D12CommandQueue_GetTimestampFrequency"
        ,	"ID3D12CommandQueue_GetClockCalibration"
        ,	"ID3D12GraphicsCommandList_ResourceBarrier"};

        /// <summary>
        /// OutputDebugString uses the same orange as the Mantle warning group.
        /// </summary>
        string[] warningFuncs = new string[]{
            "OutputDebugString"
        };

        /// <summary>
        /// Several names belong to more than one group. Keys are added in this order, then
        /// IndexData runs once.
        /// </summary>
        public APIHighlightDX12()
            : base()
        {
            // ck is reused for every group. Each new ColorKeys takes a colour value and one of the
            // arrays above and goes to ColorKeys.Add, with the draw group first and the warning
            // group last.
            ColorKeys ck = null;
            ck = new ColorKeys(0xD8181F, drawCallFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x009933, createFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xE68A00, resourceFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x399711, generalManagementFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x0E825E, commandListManagementFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x18B2D8, commandQueueManagementFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x186DD8, rootSignatureFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x3C18D8, descriptorFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0x7F18D8, inputAssemblyFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xC818D8, renderStateFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xD818A5, synchronizationFuncs);
            ColorKeys.Add(ck);
            ck = new ColorKeys(0xFF8000, warningFuncs);
            ColorKeys.Add(ck);
            IndexData();
        }

        /// <summary>
        /// The command list's calls by their bare method names, as APICallEntryDX12 parses a call and the
        /// frame debugger compares it; the queue's ExecuteCommandLists keeps its interface and is no draw call there.
        /// </summary>
        public override string[] GetDrawCalls()
        {
            // ConvertAll applies Replace to each name in turn. For example,
            // ID3D12GraphicsCommandList_DrawInstanced becomes DrawInstanced, and
            // ID3D12CommandQueue_ExecuteCommandLists has no such prefix, so it passes through
            // unchanged. CopyTiles and ResolveSubresource come out twice because the source array
            // lists them twice. Replace removes the prefix wherever it occurs in a name, not only
            // at its start.
            string[] drawFunctions = System.Array.ConvertAll(drawCallFuncs, name => name.Replace("ID3D12GraphicsCommandList_", string.Empty));
            // ConvertAll builds a new array on every call, so a caller that changes the returned
            // array leaves drawCallFuncs untouched.
            return drawFunctions;
        }
    }
}
