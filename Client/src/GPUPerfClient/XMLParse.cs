using System;
using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{
    /// <summary>
    /// Parses a graphics pipeline description, the most deeply nested class here. Shader stages,
    /// stream output, blend, rasterizer, depth-stencil, input layout, sample and cached-state parts
    /// each become nested objects. Handles, enum-like values and the format list are kept as plain
    /// strings. Everything is built eagerly, so one constructor call also constructs every nested
    /// object.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_GRAPHICS_PIPELINE_STATE_DESC : XMLParse
    {
        #region properties
        /// <summary>
        /// Stored as text rather than as a reference to another parsed object; the result of
        /// ExtractString for the pRootSignature child is kept as returned.
        /// </summary>
        public string pRootSignature { get; private set; }
        /// <summary>
        /// The constructor calls D3D12_SHADER_BYTECODE for all five stages, present or not. When a
        /// stage's child is absent, SelectSingleNode yields null, and that null is exactly what the
        /// nested constructor receives.
        /// </summary>
        public D3D12_SHADER_BYTECODE VS { get; private set; }
        public D3D12_SHADER_BYTECODE PS { get; private set; }
        public D3D12_SHADER_BYTECODE DS { get; private set; }
        public D3D12_SHADER_BYTECODE HS { get; private set; }
        public D3D12_SHADER_BYTECODE GS { get; private set; }
        public D3D12_STREAM_OUTPUT_DESC StreamOutput { get; private set; }
        public D3D12_BLEND_DESC BlendState { get; private set; }
        public uint SampleMask { get; private set; }
        public D3D12_RASTERIZER_DESC RasterizerState { get; private set; }
        public D3D12_DEPTH_STENCIL_DESC DepthStencilState { get; private set; }
        public D3D12_INPUT_LAYOUT_DESC InputLayout { get; private set; }
        public string IBStripCutValue { get; private set; }
        public string PrimitiveTopologyType { get; private set; }
        public uint NumRenderTargets { get; private set; }
        /// <summary>
        /// Held as one string even though the name is plural. NumRenderTargets is read separately,
        /// and nothing here checks the two against each other.
        /// </summary>
        public string RTVFormats { get; private set; }
        public string DSVFormat { get; private set; }
        public DXGI_SAMPLE_DESC SampleDesc { get; private set; }
        public uint NodeMask { get; private set; }
        public D3D12_CACHED_PIPELINE_STATE CachedPSO { get; private set; }
        public string Flags { get; private set; }
        #endregion
        /// <summary>
        /// Precondition: inParentNode must be non-null, because SelectSingleNode is called on it
        /// directly and a null parent throws NullReferenceException there. The ./ prefix makes
        /// every query relative, so only direct children of this node match and the element's tag
        /// name is ignored. For example, &lt;member name="SampleMask"&gt; and &lt;field
        /// name="SampleMask"&gt; both match.
        /// </summary>
        public D3D12_GRAPHICS_PIPELINE_STATE_DESC(XmlNode inParentNode)
        {
            this.pRootSignature = base.ExtractString(inParentNode, "./*[@name='pRootSignature']");
            // SelectSingleNode returns the first matching child in document order. If two children
            // share name='VS', only the first is parsed and the second is ignored.
            XmlNode VSNode = inParentNode.SelectSingleNode("./*[@name='VS']");
            this.VS = new D3D12_SHADER_BYTECODE(VSNode);
            XmlNode PSNode = inParentNode.SelectSingleNode("./*[@name='PS']");
            this.PS = new D3D12_SHADER_BYTECODE(PSNode);
            XmlNode DSNode = inParentNode.SelectSingleNode("./*[@name='DS']");
            this.DS = new D3D12_SHADER_BYTECODE(DSNode);
            XmlNode HSNode = inParentNode.SelectSingleNode("./*[@name='HS']");
            this.HS = new D3D12_SHADER_BYTECODE(HSNode);
            XmlNode GSNode = inParentNode.SelectSingleNode("./*[@name='GS']");
            this.GS = new D3D12_SHADER_BYTECODE(GSNode);
            XmlNode StreamOutputNode = inParentNode.SelectSingleNode("./*[@name='StreamOutput']");
            this.StreamOutput = new D3D12_STREAM_OUTPUT_DESC(StreamOutputNode);
            XmlNode BlendStateNode = inParentNode.SelectSingleNode("./*[@name='BlendState']");
            this.BlendState = new D3D12_BLEND_DESC(BlendStateNode);
            // SampleMask is a plain number rather than a nested structure, so it is read straight
            // from this node through the base helper instead of by selecting a child and
            // constructing an object.
            this.SampleMask = base.ExtractUInt32(inParentNode, "./*[@name='SampleMask']");
            XmlNode RasterizerStateNode = inParentNode.SelectSingleNode("./*[@name='RasterizerState']");
            this.RasterizerState = new D3D12_RASTERIZER_DESC(RasterizerStateNode);
            XmlNode DepthStencilStateNode = inParentNode.SelectSingleNode("./*[@name='DepthStencilState']");
            this.DepthStencilState = new D3D12_DEPTH_STENCIL_DESC(DepthStencilStateNode);
            XmlNode InputLayoutNode = inParentNode.SelectSingleNode("./*[@name='InputLayout']");
            this.InputLayout = new D3D12_INPUT_LAYOUT_DESC(InputLayoutNode);
            this.IBStripCutValue = base.ExtractString(inParentNode, "./*[@name='IBStripCutValue']");
            this.PrimitiveTopologyType = base.ExtractString(inParentNode, "./*[@name='PrimitiveTopologyType']");
            this.NumRenderTargets = base.ExtractUInt32(inParentNode, "./*[@name='NumRenderTargets']");
            this.RTVFormats = base.ExtractString(inParentNode, "./*[@name='RTVFormats']");
            this.DSVFormat = base.ExtractString(inParentNode, "./*[@name='DSVFormat']");
            // DXGI_SAMPLE_DESC is also built by D3D12_RESOURCE_DESC below. Both pass it the node
            // found under their own parent, so one class parses the sample settings in either
            // context.
            XmlNode SampleDescNode = inParentNode.SelectSingleNode("./*[@name='SampleDesc']");
            this.SampleDesc = new DXGI_SAMPLE_DESC(SampleDescNode);
            this.NodeMask = base.ExtractUInt32(inParentNode, "./*[@name='NodeMask']");
            // CachedPSO follows the same pattern as the shader stages: select the child named
            // CachedPSO and hand whatever was found, possibly null, to the nested constructor.
            XmlNode CachedPSONode = inParentNode.SelectSingleNode("./*[@name='CachedPSO']");
            this.CachedPSO = new D3D12_CACHED_PIPELINE_STATE(CachedPSONode);
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
        }
    }
    /// <summary>
    /// Compute counterpart of the graphics description, with a single shader stage (CS) and no
    /// fixed-function state. The root signature, node mask, cached-state and flags fields use the
    /// same child names and the same helpers as the graphics class, so matching children are read
    /// the same way in both.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_COMPUTE_PIPELINE_STATE_DESC : XMLParse
    {
        public string pRootSignature { get; private set; }
        public D3D12_SHADER_BYTECODE CS { get; private set; }
        public uint NodeMask { get; private set; }
        public D3D12_CACHED_PIPELINE_STATE CachedPSO { get; private set; }
        public string Flags { get; private set; }
        public D3D12_COMPUTE_PIPELINE_STATE_DESC(XmlNode inParentNode)
        {
            this.pRootSignature = base.ExtractString(inParentNode, "./*[@name='pRootSignature']");
            // CS is the only nested shader object here. Its child node is selected relative to
            // this parent, so a VS or PS child under the same node is never looked at.
            XmlNode CSNode = inParentNode.SelectSingleNode("./*[@name='CS']");
            this.CS = new D3D12_SHADER_BYTECODE(CSNode);
            this.NodeMask = base.ExtractUInt32(inParentNode, "./*[@name='NodeMask']");
            XmlNode CachedPSONode = inParentNode.SelectSingleNode("./*[@name='CachedPSO']");
            this.CachedPSO = new D3D12_CACHED_PIPELINE_STATE(CachedPSONode);
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
        }
    }
    /// <summary>
    /// Feature-support record built from one node. Yes/no capabilities go through ExtractBool, tier
    /// values stay as strings and the one bit count goes through ExtractUInt32. How a child's text
    /// maps to true or false is decided in the base helper, not here.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_D3D12_OPTIONS : XMLParse
    {
        public bool DoublePrecisionFloatShaderOps { get; private set; }
        public bool OutputMergerLogicOp { get; private set; }
        public string MinPrecisionSupport { get; private set; }
        public string TiledResourcesTier { get; private set; }
        public string ResourceBindingTier { get; private set; }
        public bool PSSpecifiedStencilRefSupported { get; private set; }
        public bool TypedUAVLoadAdditionalFormats { get; private set; }
        public bool ROVsSupported { get; private set; }
        public string ConservativeRasterizationTier { get; private set; }
        /// <summary>
        /// Shares its child name with D3D12_FEATURE_DATA_GPU_VIRTUAL_ADDRESS_SUPPORT, but each
        /// class reads it from its own node, and the two values are never compared.
        /// </summary>
        public uint MaxGPUVirtualAddressBitsPerResource { get; private set; }
        public bool StandardSwizzle64KBSupported { get; private set; }
        public string CrossNodeSharingTier { get; private set; }
        public bool CrossAdapterRowMajorTextureSupported { get; private set; }
        public bool VPAndRTArrayIndexFromAnyShaderFeedingRasterizerSupportedWithoutGSEmulation { get; private set; }
        public string ResourceHeapTier { get; private set; }
        public D3D12_FEATURE_DATA_D3D12_OPTIONS(XmlNode inParentNode)
        {
            this.DoublePrecisionFloatShaderOps = base.ExtractBool(inParentNode, "./*[@name='DoublePrecisionFloatShaderOps']");
            this.OutputMergerLogicOp = base.ExtractBool(inParentNode, "./*[@name='OutputMergerLogicOp']");
            this.MinPrecisionSupport = base.ExtractString(inParentNode , "./*[@name='MinPrecisionSupport']");
            this.TiledResourcesTier = base.ExtractString(inParentNode, "./*[@name='TiledResourcesTier']");
            this.ResourceBindingTier = base.ExtractString(inParentNode, "./*[@name='ResourceBindingTier']");
            this.PSSpecifiedStencilRefSupported = base.ExtractBool(inParentNode, "./*[@name='PSSpecifiedStencilRefSupported']");
            this.TypedUAVLoadAdditionalFormats = base.ExtractBool(inParentNode, "./*[@name='TypedUAVLoadAdditionalFormats']");
            this.ROVsSupported = base.ExtractBool(inParentNode, "./*[@name='ROVsSupported']");
            this.ConservativeRasterizationTier = base.ExtractString(inParentNode, "./*[@name='ConservativeRasterizationTier']");
            this.MaxGPUVirtualAddressBitsPerResource = base.ExtractUInt32(inParentNode, "./*[@name='MaxGPUVirtualAddressBitsPerResource']");
            this.StandardSwizzle64KBSupported = base.ExtractBool(inParentNode, "./*[@name='StandardSwizzle64KBSupported']");
            this.CrossNodeSharingTier = base.ExtractString(inParentNode, "./*[@name='CrossNodeSharingTier']");
            this.CrossAdapterRowMajorTextureSupported = base.ExtractBool(inParentNode, "./*[@name='CrossAdapterRowMajorTextureSupported']");
            // The XPath literal must repeat the property name character for character. A typo
            // still compiles; it simply queries a name that is not present under the node.
            this.VPAndRTArrayIndexFromAnyShaderFeedingRasterizerSupportedWithoutGSEmulation = base.ExtractBool(inParentNode, "./*[@name='VPAndRTArrayIndexFromAnyShaderFeedingRasterizerSupportedWithoutGSEmulation']");
            this.ResourceHeapTier = base.ExtractString(inParentNode, "./*[@name='ResourceHeapTier']");
        }
    }
    /// <summary>
    /// Four flat fields with no nesting: NodeIndex is numeric and the other three are booleans. The
    /// object depends only on the direct children of inParentNode.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_ARCHITECTURE : XMLParse
    {
        public uint NodeIndex { get; private set; }
        public bool TileBasedRenderer { get; private set; }
        public bool UMA { get; private set; }
        public bool CacheCoherentUMA { get; private set; }
        public D3D12_FEATURE_DATA_ARCHITECTURE(XmlNode inParentNode)
        {
            this.NodeIndex = base.ExtractUInt32(inParentNode, "./*[@name='NodeIndex']");
            this.TileBasedRenderer = base.ExtractBool(inParentNode, "./*[@name='TileBasedRenderer']");
            this.UMA = base.ExtractBool(inParentNode, "./*[@name='UMA']");
            this.CacheCoherentUMA = base.ExtractBool(inParentNode, "./*[@name='CacheCoherentUMA']");
        }
    }
    /// <summary>
    /// Reads only the count child. Any other children under the node are left unparsed.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_FEATURE_LEVELS : XMLParse
    {
        public uint NumFeatureLevels { get; private set; }
        public D3D12_FEATURE_DATA_FEATURE_LEVELS(XmlNode inParentNode)
        {
            this.NumFeatureLevels = base.ExtractUInt32(inParentNode, "./*[@name='NumFeatureLevels']");
        }
    }
    /// <summary>
    /// Format and both support fields are kept as strings, so the flag combinations in Support1 and
    /// Support2 are not decoded into individual bits here.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_FORMAT_SUPPORT : XMLParse
    {
        public string Format { get; private set; }
        public string Support1 { get; private set; }
        public string Support2 { get; private set; }
        public D3D12_FEATURE_DATA_FORMAT_SUPPORT(XmlNode inParentNode)
        {
            this.Format = base.ExtractString(inParentNode, "./*[@name='Format']");
            this.Support1 = base.ExtractString(inParentNode, "./*[@name='Support1']");
            this.Support2 = base.ExtractString(inParentNode, "./*[@name='Support2']");
        }
    }
    /// <summary>
    /// Mixes text and numbers. Format and Flags go through ExtractString, while SampleCount and
    /// NumQualityLevels go through ExtractUInt32, each queried independently on the same node.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_MULTISAMPLE_QUALITY_LEVELS : XMLParse
    {
        public string Format { get; private set; }
        public uint SampleCount { get; private set; }
        public string Flags { get; private set; }
        public uint NumQualityLevels { get; private set; }
        public D3D12_FEATURE_DATA_MULTISAMPLE_QUALITY_LEVELS(XmlNode inParentNode)
        {
            this.Format = base.ExtractString(inParentNode, "./*[@name='Format']");
            this.SampleCount = base.ExtractUInt32(inParentNode, "./*[@name='SampleCount']");
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
            this.NumQualityLevels = base.ExtractUInt32(inParentNode, "./*[@name='NumQualityLevels']");
        }
    }
    /// <summary>
    /// PlaneCount is read through ExtractByte to match its byte property. A wider property type
    /// would need the matching wider helper for the value to be read at that width.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_FORMAT_INFO : XMLParse
    {
        public string Format { get; private set; }
        public byte PlaneCount { get; private set; }
        public D3D12_FEATURE_DATA_FORMAT_INFO(XmlNode inParentNode)
        {
            this.Format = base.ExtractString(inParentNode, "./*[@name='Format']");
            this.PlaneCount = base.ExtractByte(inParentNode, "./*[@name='PlaneCount']");
        }
    }
    /// <summary>
    /// Two 32-bit bit counts read from sibling children of the same node. Nothing relates one to
    /// the other here.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_FEATURE_DATA_GPU_VIRTUAL_ADDRESS_SUPPORT : XMLParse
    {
        public uint MaxGPUVirtualAddressBitsPerResource { get; private set; }
        public uint MaxGPUVirtualAddressBitsPerProcess { get; private set; }
        public D3D12_FEATURE_DATA_GPU_VIRTUAL_ADDRESS_SUPPORT(XmlNode inParentNode)
        {
            this.MaxGPUVirtualAddressBitsPerResource = base.ExtractUInt32(inParentNode, "./*[@name='MaxGPUVirtualAddressBitsPerResource']");
            this.MaxGPUVirtualAddressBitsPerProcess = base.ExtractUInt32(inParentNode, "./*[@name='MaxGPUVirtualAddressBitsPerProcess']");
        }
    }
    /// <summary>
    /// SizeInBytes and Alignment are 64-bit and read with ExtractUInt64, so values above
    /// UInt32.MaxValue, 4294967295, fit in these properties.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RESOURCE_ALLOCATION_INFO : XMLParse
    {
        public UInt64 SizeInBytes { get; private set; }
        public UInt64 Alignment { get; private set; }
        public D3D12_RESOURCE_ALLOCATION_INFO(XmlNode inParentNode)
        {
            this.SizeInBytes = base.ExtractUInt64(inParentNode, "./*[@name='SizeInBytes']");
            this.Alignment = base.ExtractUInt64(inParentNode, "./*[@name='Alignment']");
        }
    }
    /// <summary>
    /// Used on its own and as the Properties child of D3D12_HEAP_DESC. Heap type, CPU page and pool
    /// choices are text, while the creation and visibility masks are numbers.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_HEAP_PROPERTIES : XMLParse
    {
        public string Type { get; private set; }
        public string CPUPageProperty { get; private set; }
        public string MemoryPoolPreference { get; private set; }
        public uint CreationNodeMask { get; private set; }
        public uint VisibleNodeMask { get; private set; }
        public D3D12_HEAP_PROPERTIES(XmlNode inParentNode)
        {
            this.Type = base.ExtractString(inParentNode, "./*[@name='Type']");
            this.CPUPageProperty = base.ExtractString(inParentNode, "./*[@name='CPUPageProperty']");
            this.MemoryPoolPreference = base.ExtractString(inParentNode, "./*[@name='MemoryPoolPreference']");
            this.CreationNodeMask = base.ExtractUInt32(inParentNode, "./*[@name='CreationNodeMask']");
            this.VisibleNodeMask = base.ExtractUInt32(inParentNode, "./*[@name='VisibleNodeMask']");
        }
    }
    /// <summary>
    /// Reads its own size, alignment and flags from inParentNode, but builds Properties from the
    /// child named Properties. The nested Type, CPUPageProperty and masks are then looked up under
    /// that child. For example, an element with name='Type' placed directly under the heap node is
    /// not seen; it must sit inside the Properties element.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_HEAP_DESC : XMLParse
    {
        public UInt64 SizeInBytes { get; private set; }
        public D3D12_HEAP_PROPERTIES Properties { get; private set; }
        public UInt64 Alignment { get; private set; }
        public string Flags { get; private set; }
        public D3D12_HEAP_DESC(XmlNode inParentNode)
        {
            this.SizeInBytes = base.ExtractUInt64(inParentNode, "./*[@name='SizeInBytes']");
            XmlNode PropertiesNode = inParentNode.SelectSingleNode("./*[@name='Properties']");
            // The Properties child is passed on as found, so a heap node without one hands null to
            // the D3D12_HEAP_PROPERTIES constructor.
            this.Properties = new D3D12_HEAP_PROPERTIES(PropertiesNode);
            this.Alignment = base.ExtractUInt64(inParentNode, "./*[@name='Alignment']");
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
        }
    }
    /// <summary>
    /// The widths of the size fields differ: Width and Alignment are 64-bit, Height is 32-bit, and
    /// DepthOrArraySize and MipLevels are 16-bit. Each is filled by the helper of matching width,
    /// so a property's type and its Extract call must change together.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RESOURCE_DESC : XMLParse
    {
        public string Dimension { get; private set; }
        public UInt64 Alignment { get; private set; }
        public UInt64 Width { get; private set; }
        public uint Height { get; private set; }
        public UInt16 DepthOrArraySize { get; private set; }
        public UInt16 MipLevels { get; private set; }
        public string Format { get; private set; }
        public DXGI_SAMPLE_DESC SampleDesc { get; private set; }
        public string Layout { get; private set; }
        public string Flags { get; private set; }
        public D3D12_RESOURCE_DESC(XmlNode inParentNode)
        {
            this.Dimension = base.ExtractString(inParentNode, "./*[@name='Dimension']");
            this.Alignment = base.ExtractUInt64(inParentNode, "./*[@name='Alignment']");
            this.Width = base.ExtractUInt64(inParentNode, "./*[@name='Width']");
            this.Height = base.ExtractUInt32(inParentNode, "./*[@name='Height']");
            this.DepthOrArraySize = base.ExtractUInt16(inParentNode, "./*[@name='DepthOrArraySize']");
            this.MipLevels = base.ExtractUInt16(inParentNode, "./*[@name='MipLevels']");
            this.Format = base.ExtractString(inParentNode, "./*[@name='Format']");
            // SampleDesc is the only nested object in a resource description. It is parsed
            // relative to its own child, so its fields never collide with the Format or Flags
            // children of this node.
            XmlNode SampleDescNode = inParentNode.SelectSingleNode("./*[@name='SampleDesc']");
            this.SampleDesc = new DXGI_SAMPLE_DESC(SampleDescNode);
            this.Layout = base.ExtractString(inParentNode, "./*[@name='Layout']");
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
        }
    }
    /// <summary>
    /// Depth comes through ExtractFloat and Stencil through ExtractByte. How the text is parsed
    /// into those types is left to the base helpers.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_DEPTH_STENCIL_VALUE : XMLParse
    {
        public float Depth { get; private set; }
        public byte Stencil { get; private set; }
        public D3D12_DEPTH_STENCIL_VALUE(XmlNode inParentNode)
        {
            this.Depth = base.ExtractFloat(inParentNode, "./*[@name='Depth']");
            this.Stencil = base.ExtractByte(inParentNode, "./*[@name='Stencil']");
        }
    }
    /// <summary>
    /// Holds only the Format child of its node; no other child is read.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_CLEAR_VALUE : XMLParse
    {
        public string Format { get; private set; }
        public D3D12_CLEAR_VALUE(XmlNode inParentNode)
        {
            this.Format = base.ExtractString(inParentNode, "./*[@name='Format']");
        }
    }
    /// <summary>
    /// Begin and End are read independently. Nothing here requires Begin &lt;= End, so a node with
    /// Begin 64 and End 0 yields exactly those two values.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RANGE : XMLParse
    {
        public UInt64 Begin { get; private set; }
        public UInt64 End { get; private set; }
        public D3D12_RANGE(XmlNode inParentNode)
        {
            this.Begin = base.ExtractUInt64(inParentNode, "./*[@name='Begin']");
            this.End = base.ExtractUInt64(inParentNode, "./*[@name='End']");
        }
    }
    /// <summary>
    /// Offset is 64-bit while the two pitches are 32-bit, each read with the helper of its own
    /// width.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_SUBRESOURCE_INFO : XMLParse
    {
        public UInt64 Offset { get; private set; }
        public uint RowPitch { get; private set; }
        public uint DepthPitch { get; private set; }
        public D3D12_SUBRESOURCE_INFO(XmlNode inParentNode)
        {
            this.Offset = base.ExtractUInt64(inParentNode, "./*[@name='Offset']");
            this.RowPitch = base.ExtractUInt32(inParentNode, "./*[@name='RowPitch']");
            this.DepthPitch = base.ExtractUInt32(inParentNode, "./*[@name='DepthPitch']");
        }
    }
    /// <summary>
    /// Four independent 32-bit values. X, Y, Z and Subresource are read with the same helper, each
    /// from its own named child.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_TILED_RESOURCE_COORDINATE : XMLParse
    {
        public uint X { get; private set; }
        public uint Y { get; private set; }
        public uint Z { get; private set; }
        public uint Subresource { get; private set; }
        public D3D12_TILED_RESOURCE_COORDINATE(XmlNode inParentNode)
        {
            this.X = base.ExtractUInt32(inParentNode, "./*[@name='X']");
            this.Y = base.ExtractUInt32(inParentNode, "./*[@name='Y']");
            this.Z = base.ExtractUInt32(inParentNode, "./*[@name='Z']");
            this.Subresource = base.ExtractUInt32(inParentNode, "./*[@name='Subresource']");
        }
    }
    /// <summary>
    /// All five fields are filled regardless of UseBox. The constructor makes no choice based on
    /// it, so Width, Height and Depth are read even when UseBox comes back false.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_TILE_REGION_SIZE : XMLParse
    {
        public uint NumTiles { get; private set; }
        public bool UseBox { get; private set; }
        public uint Width { get; private set; }
        /// <summary>
        /// Height and Depth are 16-bit while Width is 32-bit, so these two go through ExtractUInt16
        /// rather than ExtractUInt32.
        /// </summary>
        public UInt16 Height { get; private set; }
        public UInt16 Depth { get; private set; }
        public D3D12_TILE_REGION_SIZE(XmlNode inParentNode)
        {
            this.NumTiles = base.ExtractUInt32(inParentNode, "./*[@name='NumTiles']");
            this.UseBox = base.ExtractBool(inParentNode, "./*[@name='UseBox']");
            this.Width = base.ExtractUInt32(inParentNode, "./*[@name='Width']");
            this.Height = base.ExtractUInt16(inParentNode, "./*[@name='Height']");
            this.Depth = base.ExtractUInt16(inParentNode, "./*[@name='Depth']");
        }
    }
    /// <summary>
    /// Widths again differ by field: WidthInTiles and StartTileIndexInOverallResource are 32-bit,
    /// while the height and depth tile counts are 16-bit.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_SUBRESOURCE_TILING : XMLParse
    {
        public uint WidthInTiles { get; private set; }
        public UInt16 HeightInTiles { get; private set; }
        public UInt16 DepthInTiles { get; private set; }
        public uint StartTileIndexInOverallResource { get; private set; }
        public D3D12_SUBRESOURCE_TILING(XmlNode inParentNode)
        {
            this.WidthInTiles = base.ExtractUInt32(inParentNode, "./*[@name='WidthInTiles']");
            this.HeightInTiles = base.ExtractUInt16(inParentNode, "./*[@name='HeightInTiles']");
            this.DepthInTiles = base.ExtractUInt16(inParentNode, "./*[@name='DepthInTiles']");
            this.StartTileIndexInOverallResource = base.ExtractUInt32(inParentNode, "./*[@name='StartTileIndexInOverallResource']");
        }
    }
    /// <summary>
    /// Three 32-bit texel counts read from sibling children; nothing is nested or derived.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_TILE_SHAPE : XMLParse
    {
        public uint WidthInTexels { get; private set; }
        public uint HeightInTexels { get; private set; }
        public uint DepthInTexels { get; private set; }
        public D3D12_TILE_SHAPE(XmlNode inParentNode)
        {
            this.WidthInTexels = base.ExtractUInt32(inParentNode, "./*[@name='WidthInTexels']");
            this.HeightInTexels = base.ExtractUInt32(inParentNode, "./*[@name='HeightInTexels']");
            this.DepthInTexels = base.ExtractUInt32(inParentNode, "./*[@name='DepthInTexels']");
        }
    }
    /// <summary>
    /// Two byte counts and two 32-bit values, each read with the helper of its own width. The byte
    /// type limits NumStandardMips and NumPackedMips to the range 0 to 255.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_PACKED_MIP_INFO : XMLParse
    {
        public byte NumStandardMips { get; private set; }
        public byte NumPackedMips { get; private set; }
        public uint NumTilesForPackedMips { get; private set; }
        public uint StartTileIndexInOverallResource { get; private set; }
        public D3D12_PACKED_MIP_INFO(XmlNode inParentNode)
        {
            this.NumStandardMips = base.ExtractByte(inParentNode, "./*[@name='NumStandardMips']");
            this.NumPackedMips = base.ExtractByte(inParentNode, "./*[@name='NumPackedMips']");
            this.NumTilesForPackedMips = base.ExtractUInt32(inParentNode, "./*[@name='NumTilesForPackedMips']");
            this.StartTileIndexInOverallResource = base.ExtractUInt32(inParentNode, "./*[@name='StartTileIndexInOverallResource']");
        }
    }
    /// <summary>
    /// The resource is held as the text of its pResource child, not as a link to a parsed object.
    /// Subresource is numeric, and the before and after states are strings.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RESOURCE_TRANSITION_BARRIER : XMLParse
    {
        public string pResource { get; private set; }
        public uint Subresource { get; private set; }
        public string StateBefore { get; private set; }
        public string StateAfter { get; private set; }
        public D3D12_RESOURCE_TRANSITION_BARRIER(XmlNode inParentNode)
        {
            this.pResource = base.ExtractString(inParentNode, "./*[@name='pResource']");
            this.Subresource = base.ExtractUInt32(inParentNode, "./*[@name='Subresource']");
            this.StateBefore = base.ExtractString(inParentNode, "./*[@name='StateBefore']");
            this.StateAfter = base.ExtractString(inParentNode, "./*[@name='StateAfter']");
        }
    }
    /// <summary>
    /// Both resource fields are stored as text from their own children. No parsed resource object
    /// is looked up or shared.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RESOURCE_ALIASING_BARRIER : XMLParse
    {
        public string pResourceBefore { get; private set; }
        public string pResourceAfter { get; private set; }
        public D3D12_RESOURCE_ALIASING_BARRIER(XmlNode inParentNode)
        {
            this.pResourceBefore = base.ExtractString(inParentNode, "./*[@name='pResourceBefore']");
            this.pResourceAfter = base.ExtractString(inParentNode, "./*[@name='pResourceAfter']");
        }
    }
    /// <summary>
    /// A single text field; the only query runs against the pResource child.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RESOURCE_UAV_BARRIER : XMLParse
    {
        public string pResource { get; private set; }
        public D3D12_RESOURCE_UAV_BARRIER(XmlNode inParentNode)
        {
            this.pResource = base.ExtractString(inParentNode, "./*[@name='pResource']");
        }
    }
    /// <summary>
    /// Holds only the Type and Flags texts of its node. No nested barrier object is built here.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_RESOURCE_BARRIER : XMLParse
    {
        public string Type { get; private set; }
        public string Flags { get; private set; }
        public D3D12_RESOURCE_BARRIER(XmlNode inParentNode)
        {
            this.Type = base.ExtractString(inParentNode, "./*[@name='Type']");
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
        }
    }
    /// <summary>
    /// Format is text and the four size fields are 32-bit. Used on its own and as the nested
    /// Footprint of D3D12_PLACED_SUBRESOURCE_FOOTPRINT.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_SUBRESOURCE_FOOTPRINT : XMLParse
    {
        public string Format { get; private set; }
        public uint Width { get; private set; }
        public uint Height { get; private set; }
        public uint Depth { get; private set; }
        public uint RowPitch { get; private set; }
        public D3D12_SUBRESOURCE_FOOTPRINT(XmlNode inParentNode)
        {
            this.Format = base.ExtractString(inParentNode, "./*[@name='Format']");
            this.Width = base.ExtractUInt32(inParentNode, "./*[@name='Width']");
            this.Height = base.ExtractUInt32(inParentNode, "./*[@name='Height']");
            this.Depth = base.ExtractUInt32(inParentNode, "./*[@name='Depth']");
            this.RowPitch = base.ExtractUInt32(inParentNode, "./*[@name='RowPitch']");
        }
    }
    /// <summary>
    /// Offset is read from this node, but Format, Width, Height, Depth and RowPitch come from the
    /// child named Footprint. For example, a Width element directly under the placed node is
    /// ignored; only the one inside Footprint is read.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_PLACED_SUBRESOURCE_FOOTPRINT : XMLParse
    {
        public UInt64 Offset { get; private set; }
        public D3D12_SUBRESOURCE_FOOTPRINT Footprint { get; private set; }
        public D3D12_PLACED_SUBRESOURCE_FOOTPRINT(XmlNode inParentNode)
        {
            this.Offset = base.ExtractUInt64(inParentNode, "./*[@name='Offset']");
            XmlNode FootprintNode = inParentNode.SelectSingleNode("./*[@name='Footprint']");
            this.Footprint = new D3D12_SUBRESOURCE_FOOTPRINT(FootprintNode);
        }
    }
    /// <summary>
    /// Only pResource and Type are read, both as text from direct children.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_TEXTURE_COPY_LOCATION : XMLParse
    {
        public string pResource { get; private set; }
        public string Type { get; private set; }
        public D3D12_TEXTURE_COPY_LOCATION(XmlNode inParentNode)
        {
            this.pResource = base.ExtractString(inParentNode, "./*[@name='pResource']");
            this.Type = base.ExtractString(inParentNode, "./*[@name='Type']");
        }
    }
    /// <summary>
    /// FirstElement is 64-bit while NumElements and StructureByteStride are 32-bit, and Flags stays
    /// as text. Each field is read with its matching helper.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_BUFFER_SRV : XMLParse
    {
        public UInt64 FirstElement { get; private set; }
        public uint NumElements { get; private set; }
        public uint StructureByteStride { get; private set; }
        public string Flags { get; private set; }
        public D3D12_BUFFER_SRV(XmlNode inParentNode)
        {
            this.FirstElement = base.ExtractUInt64(inParentNode, "./*[@name='FirstElement']");
            this.NumElements = base.ExtractUInt32(inParentNode, "./*[@name='NumElements']");
            this.StructureByteStride = base.ExtractUInt32(inParentNode, "./*[@name='StructureByteStride']");
            this.Flags = base.ExtractString(inParentNode, "./*[@name='Flags']");
        }
    }
    /// <summary>
    /// Two 32-bit mip values and a float clamp. ResourceMinLODClamp is the one field here that goes
    /// through ExtractFloat.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class D3D12_TEX1D_SRV : XMLParse
    {
        public uint MostDetailedMip { get; private set; }
        public uint MipLevels { get; private set; }
        public float ResourceMinLODClamp { get; private set; }
        public D3D12_TEX1D_SRV(XmlNode inParentNode)
        {
            this.MostDetailedMip = base.ExtractUInt32(inParentNode, "./*[@name='MostDetailedMip']");
            this.MipLevels = base.ExtractUInt32(inParentNode, "./*[@name='MipLevels']");
            this.ResourceMinLODClamp = base.ExtractFloat(inParentNode, "./*[@name='ResourceMinLODClamp']");
        }
    }
}
