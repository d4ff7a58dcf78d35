/*
 * Picks the XMLParse wrapper for a DX12 create-info element by its name and builds it from the
 * given node. The factory only dispatches and reads nothing from the node itself, so all parsing,
 * and whatever happens with a null or unexpected node, is up to the wrapper's constructor.
 */
using System.Xml;
using GPUPerfClient;

namespace Client.XMLPropertyObjects.DX12
{
    /// <summary>
    /// Maps a DX12 create-info element name to the wrapper that parses it: the API structures of
    /// MonitorStruct.cs and GPUPerfClient/XMLParse.cs. The match is exact and case-sensitive; any
    /// other name returns null, so the caller tries the custom factory next.
    /// </summary>
    public class DX12CorePropertyObjectFactory
    {
        /// <summary>
        /// A null inWrapperType matches no case and returns null, as does any difference in case:
        /// "D3D12_VIEWPORT" builds a D3D12_VIEWPORT wrapper, while "d3d12_viewport" returns null.
        /// </summary>
        static public XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
        {
            XMLParse rPropObj = null;

            // Case order has no effect, since a string switch matches exact values, and the same
            // string in two cases does not compile; a new structure needs one case here whose
            // wrapper constructor takes the XmlNode.
            switch (inWrapperType)
            {
                // Queue, input-layout, stream-output, viewport and box structures: simple pieces
                // that the pipeline descriptions further down are built from, or that commands
                // take directly.
                case "D3D12_COMMAND_QUEUE_DESC":
                    rPropObj = new D3D12_COMMAND_QUEUE_DESC(inParentNode);
                    break;
                case "D3D12_INPUT_ELEMENT_DESC":
                    rPropObj = new D3D12_INPUT_ELEMENT_DESC(inParentNode);
                    break;
                case "D3D12_SO_DECLARATION_ENTRY":
                    rPropObj = new D3D12_SO_DECLARATION_ENTRY(inParentNode);
                    break;
                case "D3D12_VIEWPORT":
                    rPropObj = new D3D12_VIEWPORT(inParentNode);
                    break;
                case "D3D12_BOX":
                    rPropObj = new D3D12_BOX(inParentNode);
                    break;
                // In Direct3D 12 the depth-stencil description holds one depth-stencil-op
                // description per face, and the blend description holds an array of render-target
                // blend descriptions, so both the inner and the outer structures have their own
                // cases.
                case "D3D12_DEPTH_STENCILOP_DESC":
                    rPropObj = new D3D12_DEPTH_STENCILOP_DESC(inParentNode);
                    break;
                case "D3D12_DEPTH_STENCIL_DESC":
                    rPropObj = new D3D12_DEPTH_STENCIL_DESC(inParentNode);
                    break;
                case "D3D12_RENDER_TARGET_BLEND_DESC":
                    rPropObj = new D3D12_RENDER_TARGET_BLEND_DESC(inParentNode);
                    break;
                case "D3D12_BLEND_DESC":
                    rPropObj = new D3D12_BLEND_DESC(inParentNode);
                    break;
                case "D3D12_RASTERIZER_DESC":
                    rPropObj = new D3D12_RASTERIZER_DESC(inParentNode);
                    break;
                case "D3D12_SHADER_BYTECODE":
                    rPropObj = new D3D12_SHADER_BYTECODE(inParentNode);
                    break;
                case "D3D12_STREAM_OUTPUT_DESC":
                    rPropObj = new D3D12_STREAM_OUTPUT_DESC(inParentNode);
                    break;
                case "D3D12_INPUT_LAYOUT_DESC":
                    rPropObj = new D3D12_INPUT_LAYOUT_DESC(inParentNode);
                    break;
                case "D3D12_CACHED_PIPELINE_STATE":
                    rPropObj = new D3D12_CACHED_PIPELINE_STATE(inParentNode);
                    break;
                // The graphics pipeline state description embeds the shader bytecode, stream
                // output, blend, rasterizer, depth-stencil, input layout and cached pipeline state
                // structures listed above; the compute one embeds a shader bytecode and a cached
                // state.
                case "D3D12_GRAPHICS_PIPELINE_STATE_DESC":
                    rPropObj = new D3D12_GRAPHICS_PIPELINE_STATE_DESC(inParentNode);
                    break;
                case "D3D12_COMPUTE_PIPELINE_STATE_DESC":
                    rPropObj = new D3D12_COMPUTE_PIPELINE_STATE_DESC(inParentNode);
                    break;
                // Feature-data structures are the results of a device CheckFeatureSupport query,
                // one case per query kind that has a wrapper.
                case "D3D12_FEATURE_DATA_D3D12_OPTIONS":
                    rPropObj = new D3D12_FEATURE_DATA_D3D12_OPTIONS(inParentNode);
                    break;
                case "D3D12_FEATURE_DATA_ARCHITECTURE":
                    rPropObj = new D3D12_FEATURE_DATA_ARCHITECTURE(inParentNode);
                    break;
                case "D3D12_FEATURE_DATA_FEATURE_LEVELS":
                    rPropObj = new D3D12_FEATURE_DATA_FEATURE_LEVELS(inParentNode);
                    break;
                case "D3D12_FEATURE_DATA_FORMAT_SUPPORT":
                    rPropObj = new D3D12_FEATURE_DATA_FORMAT_SUPPORT(inParentNode);
                    break;
                case "D3D12_FEATURE_DATA_MULTISAMPLE_QUALITY_LEVELS":
                    rPropObj = new D3D12_FEATURE_DATA_MULTISAMPLE_QUALITY_LEVELS(inParentNode);
                    break;
                case "D3D12_FEATURE_DATA_FORMAT_INFO":
                    rPropObj = new D3D12_FEATURE_DATA_FORMAT_INFO(inParentNode);
                    break;
                case "D3D12_FEATURE_DATA_GPU_VIRTUAL_ADDRESS_SUPPORT":
                    rPropObj = new D3D12_FEATURE_DATA_GPU_VIRTUAL_ADDRESS_SUPPORT(inParentNode);
                    break;
                // Resource, heap and clear-value structures; a clear value holds either a colour
                // or a D3D12_DEPTH_STENCIL_VALUE.
                case "D3D12_RESOURCE_ALLOCATION_INFO":
                    rPropObj = new D3D12_RESOURCE_ALLOCATION_INFO(inParentNode);
                    break;
                case "D3D12_HEAP_PROPERTIES":
                    rPropObj = new D3D12_HEAP_PROPERTIES(inParentNode);
                    break;
                case "D3D12_HEAP_DESC":
                    rPropObj = new D3D12_HEAP_DESC(inParentNode);
                    break;
                case "D3D12_RESOURCE_DESC":
                    rPropObj = new D3D12_RESOURCE_DESC(inParentNode);
                    break;
                case "D3D12_DEPTH_STENCIL_VALUE":
                    rPropObj = new D3D12_DEPTH_STENCIL_VALUE(inParentNode);
                    break;
                case "D3D12_CLEAR_VALUE":
                    rPropObj = new D3D12_CLEAR_VALUE(inParentNode);
                    break;
                case "D3D12_RANGE":
                    rPropObj = new D3D12_RANGE(inParentNode);
                    break;
                case "D3D12_SUBRESOURCE_INFO":
                    rPropObj = new D3D12_SUBRESOURCE_INFO(inParentNode);
                    break;
                // Tiled-resource structures, used by tile mapping and tiling queries.
                case "D3D12_TILED_RESOURCE_COORDINATE":
                    rPropObj = new D3D12_TILED_RESOURCE_COORDINATE(inParentNode);
                    break;
                case "D3D12_TILE_REGION_SIZE":
                    rPropObj = new D3D12_TILE_REGION_SIZE(inParentNode);
                    break;
                case "D3D12_SUBRESOURCE_TILING":
                    rPropObj = new D3D12_SUBRESOURCE_TILING(inParentNode);
                    break;
                case "D3D12_TILE_SHAPE":
                    rPropObj = new D3D12_TILE_SHAPE(inParentNode);
                    break;
                case "D3D12_PACKED_MIP_INFO":
                    rPropObj = new D3D12_PACKED_MIP_INFO(inParentNode);
                    break;
                // The three barrier kinds come before D3D12_RESOURCE_BARRIER, which in Direct3D 12
                // holds exactly one of them, chosen by its type.
                case "D3D12_RESOURCE_TRANSITION_BARRIER":
                    rPropObj = new D3D12_RESOURCE_TRANSITION_BARRIER(inParentNode);
                    break;
                case "D3D12_RESOURCE_ALIASING_BARRIER":
                    rPropObj = new D3D12_RESOURCE_ALIASING_BARRIER(inParentNode);
                    break;
                case "D3D12_RESOURCE_UAV_BARRIER":
                    rPropObj = new D3D12_RESOURCE_UAV_BARRIER(inParentNode);
                    break;
                case "D3D12_RESOURCE_BARRIER":
                    rPropObj = new D3D12_RESOURCE_BARRIER(inParentNode);
                    break;
                // Copy structures: a texture copy location names either a subresource index or a
                // placed footprint, which wraps a subresource footprint with an offset.
                case "D3D12_SUBRESOURCE_FOOTPRINT":
                    rPropObj = new D3D12_SUBRESOURCE_FOOTPRINT(inParentNode);
                    break;
                case "D3D12_PLACED_SUBRESOURCE_FOOTPRINT":
                    rPropObj = new D3D12_PLACED_SUBRESOURCE_FOOTPRINT(inParentNode);
                    break;
                case "D3D12_TEXTURE_COPY_LOCATION":
                    rPropObj = new D3D12_TEXTURE_COPY_LOCATION(inParentNode);
                    break;
                // Of the shader-resource-view parts only the buffer and one-dimensional texture
                // views have cases; other view structures return null here.
                case "D3D12_BUFFER_SRV":
                    rPropObj = new D3D12_BUFFER_SRV(inParentNode);
                    break;
                case "D3D12_TEX1D_SRV":
                    rPropObj = new D3D12_TEX1D_SRV(inParentNode);
                    break;
                // DXGI_SAMPLE_DESC is a DXGI structure rather than a D3D12 one, but Direct3D 12
                // resource descriptions embed it for multisampling, so it is wrapped here.
                case "DXGI_SAMPLE_DESC":
                    rPropObj = new DXGI_SAMPLE_DESC(inParentNode);
                    break;
            }

            return rPropObj;
        }
    }
}
