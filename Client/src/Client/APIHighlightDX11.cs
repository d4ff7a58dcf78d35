/*
 * Gives the trace views the Direct3D 11 colour groups and the list of calls that count as draw
 * calls. The constructor hands each name list and its colour to the base class's ColorKeys and
 * only then calls IndexData, so every group is registered first. The coloured names carry their
 * interface prefix, while the draw-call list holds bare method names. The trace view tests a call
 * against that list by both its bare name and its Interface_Call key, so either form can match.
 */
namespace Client
{
    /// <summary>
    /// Colour groups for D3D11 calls, keyed by Interface_Method names as the trace view builds
    /// them. GetDrawCalls returns the bare method names, which is how the frame debugger compares
    /// a traced call.
    /// </summary>
    public class APIHighlightDX11 : APIHighlight
    {
        /// <summary>
        /// Draws, dispatches, clears and copies: the calls the frame debugger can stop on.
        /// </summary>
        string[] sharedDrawFunctions = { "Draw", "DrawIndexed", "DrawInstanced", "DrawIndexedInstanced", "DrawAuto",
                                         "DrawInstancedIndirect", "DrawIndexedInstancedIndirect", "Dispatch", "DispatchIndirect",
                                         "ClearRenderTargetView", "ClearDepthStencilView", "ClearUnorderedAccessViewUint",
                                         "ClearUnorderedAccessViewFloat", "CopyResource", "CopySubresourceRegion", "ResolveSubresource" };

        /// <summary>
        /// The same calls as sharedDrawFunctions with their interface prefix, as they are coloured.
        /// </summary>
        string[] drawFunctions = { "ID3D11DeviceContext_Draw", "ID3D11DeviceContext_DrawIndexed", "ID3D11DeviceContext_DrawInstanced",
                                   "ID3D11DeviceContext_DrawIndexedInstanced", "ID3D11DeviceContext_DrawAuto",
                                   "ID3D11DeviceContext_DrawInstancedIndirect", "ID3D11DeviceContext_DrawIndexedInstancedIndirect",
                                   "ID3D11DeviceContext_Dispatch", "ID3D11DeviceContext_DispatchIndirect",
                                   "ID3D11DeviceContext_ClearRenderTargetView", "ID3D11DeviceContext_ClearDepthStencilView",
                                   "ID3D11DeviceContext_ClearUnorderedAccessViewUint", "ID3D11DeviceContext_ClearUnorderedAccessViewFloat",
                                   "ID3D11DeviceContext_CopyResource", "ID3D11DeviceContext_CopySubresourceRegion",
                                   "ID3D11DeviceContext_ResolveSubresource" };

        /// <summary>
        /// Shader binding plus per-stage constant buffer, resource and sampler calls. The last
        /// three kinds are listed only for the vertex, pixel and compute stages, so hull, domain
        /// and geometry binds of those kinds take no colour from these lists.
        /// </summary>
        string[] shaderFunctions = { "ID3D11DeviceContext_VSSetShader", "ID3D11DeviceContext_HSSetShader", "ID3D11DeviceContext_DSSetShader",
                                     "ID3D11DeviceContext_GSSetShader", "ID3D11DeviceContext_PSSetShader", "ID3D11DeviceContext_CSSetShader",
                                     "ID3D11DeviceContext_VSSetConstantBuffers", "ID3D11DeviceContext_PSSetConstantBuffers",
                                     "ID3D11DeviceContext_CSSetConstantBuffers", "ID3D11DeviceContext_VSSetShaderResources",
                                     "ID3D11DeviceContext_PSSetShaderResources", "ID3D11DeviceContext_CSSetShaderResources",
                                     "ID3D11DeviceContext_VSSetSamplers", "ID3D11DeviceContext_PSSetSamplers", "ID3D11DeviceContext_CSSetSamplers" };

        /// <summary>
        /// Creation calls are keyed on ID3D11Device rather than on the device context.
        /// </summary>
        string[] createFunctions = { "ID3D11Device_CreateBuffer", "ID3D11Device_CreateTexture1D", "ID3D11Device_CreateTexture2D",
                                     "ID3D11Device_CreateTexture3D", "ID3D11Device_CreateShaderResourceView", "ID3D11Device_CreateRenderTargetView",
                                     "ID3D11Device_CreateDepthStencilView", "ID3D11Device_CreateUnorderedAccessView", "ID3D11Device_CreateInputLayout",
                                     "ID3D11Device_CreateVertexShader", "ID3D11Device_CreatePixelShader", "ID3D11Device_CreateComputeShader",
                                     "ID3D11Device_CreateGeometryShader", "ID3D11Device_CreateHullShader", "ID3D11Device_CreateDomainShader",
                                     "ID3D11Device_CreateBlendState", "ID3D11Device_CreateDepthStencilState", "ID3D11Device_CreateRasterizerState",
                                     "ID3D11Device_CreateSamplerState", "ID3D11Device_CreateQuery", "ID3D11Device_CreateDeferredContext" };

        string[] inputAssemblyFunctions = { "ID3D11DeviceContext_IASetInputLayout", "ID3D11DeviceContext_IASetVertexBuffers",
                                            "ID3D11DeviceContext_IASetIndexBuffer", "ID3D11DeviceContext_IASetPrimitiveTopology" };

        /// <summary>
        /// Rasterizer and output-merger state share this colour with Map, Unmap, UpdateSubresource
        /// and the query Begin and End calls.
        /// </summary>
        string[] renderStatesFunctions = { "ID3D11DeviceContext_RSSetState", "ID3D11DeviceContext_RSSetViewports",
                                           "ID3D11DeviceContext_RSSetScissorRects", "ID3D11DeviceContext_OMSetRenderTargets",
                                           "ID3D11DeviceContext_OMSetRenderTargetsAndUnorderedAccessViews", "ID3D11DeviceContext_OMSetBlendState",
                                           "ID3D11DeviceContext_OMSetDepthStencilState", "ID3D11DeviceContext_Map", "ID3D11DeviceContext_Unmap",
                                           "ID3D11DeviceContext_UpdateSubresource", "ID3D11DeviceContext_Begin", "ID3D11DeviceContext_End" };

        /// <summary>
        /// Present belongs to IDXGISwapChain, not the device context, but is grouped here with the
        /// command-list calls.
        /// </summary>
        string[] commandListFunctions = { "ID3D11DeviceContext_FinishCommandList", "ID3D11DeviceContext_ExecuteCommandList",
                                          "IDXGISwapChain_Present" };

        /// <summary>
        /// This entry has no interface prefix. The trace view keys a call that has no interface
        /// name by its bare name, so this entry still matches that call.
        /// </summary>
        string[] warningFunctions = { "OutputDebugString" };

        public APIHighlightDX11()
            : base()
        {
            // A name listed twice takes the colour of the list added last.
            ColorKeys.Add(new ColorKeys(0xD8181F, drawFunctions));
            ColorKeys.Add(new ColorKeys(0xA31515, shaderFunctions));
            ColorKeys.Add(new ColorKeys(0x009933, createFunctions));
            ColorKeys.Add(new ColorKeys(0x0080FF, inputAssemblyFunctions));
            ColorKeys.Add(new ColorKeys(0xA315FF, renderStatesFunctions));
            ColorKeys.Add(new ColorKeys(0x18B2D8, commandListFunctions));
            ColorKeys.Add(new ColorKeys(0xFF8000, warningFunctions));
            // Comes after the last Add so that IndexData runs over every group.
            IndexData();
        }

        /// <summary>
        /// Returns the bare-name array itself, not a copy. The trace view tests a call's bare name
        /// and its Interface_Call key against this array. A traced ID3D11DeviceContext DrawIndexed
        /// therefore misses on the key but matches on "DrawIndexed", and it is numbered as a draw
        /// call.
        /// </summary>
        public override string[] GetDrawCalls()
        {
            return sharedDrawFunctions;
        }
    }
}
