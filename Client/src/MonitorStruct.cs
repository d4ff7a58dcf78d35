/*
 * Turns XML describing Direct3D 12 structures into read-only objects, one class per structure,
 * each built from an XmlNode whose child elements carry a name attribute equal to the field name.
 * Every constructor pulls its scalar fields through the Extract helpers inherited from XMLParse,
 * using an XPath that matches direct children by that name attribute. Nested structures are built
 * by handing a selected child node to another class's constructor, while repeated entries are
 * gathered by element tag into private lists and exposed as arrays. Each class carries
 * ExpandableObjectConverter, so a PropertyGrid can unfold nested objects and arrays into child
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;

/// <summary>
/// Command queue settings: the type and flags stay as the text found in the XML, Priority is read
/// as a signed 32-bit value and NodeMask as an unsigned one.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_COMMAND_QUEUE_DESC : XMLParse
{

   public  D3D12_COMMAND_QUEUE_DESC(XmlNode inParentNode)
    {
        Type = ExtractString(inParentNode,"./*[@name='Type']");
        Priority = ExtractInt32(inParentNode, "./*[@name='Priority']");
        Flags = ExtractString(inParentNode, "./*[@name='Flags']");
        NodeMask = ExtractUInt32(inParentNode, "./*[@name='NodeMask']");
    }

    public string Type
    {
        get;
        private set;
    }
    public Int32 Priority
    {
        get;
        private set;
    }
    public string Flags
    {
        get;
        private set;
    }
    public UInt32 NodeMask
    {
        get;
        private set;
    }
}

/// <summary>
/// One vertex input element: the semantic name, format and slot class are kept as strings, while
/// the index, slot, byte offset and step rate are unsigned 32-bit values.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_INPUT_ELEMENT_DESC : XMLParse
{
    public D3D12_INPUT_ELEMENT_DESC(XmlNode inParentNode)
    {
        SemanticName = ExtractString(inParentNode, "./*[@name='SemanticName']");
        SemanticIndex = ExtractUInt32(inParentNode, "./*[@name='SemanticIndex']");
        Format = ExtractString(inParentNode, "./*[@name='Format']");
        InputSlot= ExtractUInt32(inParentNode, "./*[@name='InputSlot']");
        AlignedByteOffset = ExtractUInt32(inParentNode, "./*[@name='AlignedByteOffset']");
        InputSlotClass = ExtractString(inParentNode, "./*[@name='InputSlotClass']");
        InstanceDataStepRate= ExtractUInt32(inParentNode, "./*[@name='InstanceDataStepRate']");

    }

    public string SemanticName
    {
        get;
        private set;
    }
    public UInt32 SemanticIndex
    {
        get;
        private set;
    }
    public string Format
    {
        get;
        private set;
    }
    public UInt32 InputSlot
    {
        get;
        private set;
    }
    public UInt32 AlignedByteOffset
    {
        get;
        private set;
    }
    public string InputSlotClass
    {
        get;
        private set;
    }
    public UInt32 InstanceDataStepRate
    {
        get;
        private set;
    }
}

/// <summary>
/// One stream output declaration entry: stream and semantic index are 32-bit, while the component
/// start, count and output slot are read through ExtractByte and stored as bytes.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_SO_DECLARATION_ENTRY : XMLParse
{

    public D3D12_SO_DECLARATION_ENTRY(XmlNode inParentNode)
    {
        Stream = ExtractUInt32(inParentNode, "./*[@name='Stream']");
        SemanticName = ExtractString(inParentNode, "./*[@name='SemanticName']");
        SemanticIndex = ExtractUInt32(inParentNode, "./*[@name='SemanticIndex']");
        StartComponent = ExtractByte(inParentNode, "./*[@name='StartComponent']");
        ComponentCount= ExtractByte(inParentNode, "./*[@name='ComponentCount']");
        OutputSlot = ExtractByte(inParentNode, "./*[@name='OutputSlot']");
    }

    public UInt32 Stream
    {
        get;
        private set;
    }
    public string SemanticName
    {
        get;
        private set;
    }

    public UInt32 SemanticIndex
    {
        get;
        private set;
    }

    public byte StartComponent
    {
        get;
        private set;
    }

    public byte ComponentCount
    {
        get;
        private set;
    }

    public byte OutputSlot
    {
        get;
        private set;
    }
}

/// <summary>
/// Viewport rectangle and depth range, all six fields read as floats from the children named
/// TopLeftX through MaxDepth.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_VIEWPORT : XMLParse
{

    public D3D12_VIEWPORT(XmlNode inParentNode)
    {
        TopLeftX = ExtractFloat(inParentNode, "./*[@name='TopLeftX']");
        TopLeftY = ExtractFloat(inParentNode, "./*[@name='TopLeftY']");
        Width = ExtractFloat(inParentNode, "./*[@name='Width']");
        Height = ExtractFloat(inParentNode, "./*[@name='Height']");
        MinDepth = ExtractFloat(inParentNode, "./*[@name='MinDepth']");
        MaxDepth = ExtractFloat(inParentNode, "./*[@name='MaxDepth']");
    }

    public float TopLeftX
    {
        get;
        private set;
    }
    public float TopLeftY
    {
        get;
        private set;
    }

    public float Width
    {
        get;
        private set;
    }
    public float Height
    {
        get;
        private set;
    }

    public float MinDepth
    {
        get;
        private set;
    }
    public float MaxDepth
    {
        get;
        private set;
    }
}

/// <summary>
/// Box bounds as six unsigned 32-bit values. The lowercase property names are also the name
/// attributes searched for, and XPath string comparison is case-sensitive, so a child named Left
/// would not match.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_BOX : XMLParse
{

    public D3D12_BOX(XmlNode inParentNode)
    {
        left = ExtractUInt32(inParentNode, "./*[@name='left']");
        top = ExtractUInt32(inParentNode, "./*[@name='top']");
        front = ExtractUInt32(inParentNode, "./*[@name='front']");
        right = ExtractUInt32(inParentNode, "./*[@name='right']");
        bottom = ExtractUInt32(inParentNode, "./*[@name='bottom']");
        back = ExtractUInt32(inParentNode, "./*[@name='back']");
    }

    public UInt32 left
    {
        get;
        private set;
    }
    public UInt32 top
    {
        get;
        private set;
    }

    public UInt32 front
    {
        get;
        private set;
    }
    public UInt32 right
    {
        get;
        private set;
    }

    public UInt32 bottom
    {
        get;
        private set;
    }
    public UInt32 back
    {
        get;
        private set;
    }
}

/// <summary>
/// Stencil operations for one face, all four kept as strings; D3D12_DEPTH_STENCIL_DESC builds two
/// of these, one for each face.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_DEPTH_STENCILOP_DESC : XMLParse
{
    public D3D12_DEPTH_STENCILOP_DESC(XmlNode inParentNode)
    {
        StencilFailOp = ExtractString(inParentNode, "./*[@name='StencilFailOp']");
        StencilDepthFailOp = ExtractString(inParentNode, "./*[@name='StencilDepthFailOp']");
        StencilPassOp = ExtractString(inParentNode, "./*[@name='StencilPassOp']");
        StencilFunc = ExtractString(inParentNode, "./*[@name='StencilFunc']");
    }

    public string StencilFailOp
    {
        get;
        private set;
    }
    public string StencilDepthFailOp
    {
        get;
        private set;
    }
    public string StencilPassOp
    {
        get;
        private set;
    }
    public string StencilFunc
    {
        get;
        private set;
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_DEPTH_STENCIL_DESC : XMLParse
{
    /// <summary>
    /// Depth and stencil state: enable flags as bools, the read and write masks as bytes,
    /// comparison and write-mask settings as strings, plus one nested stencil operation object per
    /// face.
    /// </summary>
    public D3D12_DEPTH_STENCIL_DESC(XmlNode inParentNode)
    {
        DepthEnable = ExtractBool(inParentNode, "./*[@name='DepthEnable']");
        DepthWriteMask = ExtractString(inParentNode, "./*[@name='DepthWriteMask']");
        DepthFunc = ExtractString(inParentNode, "./*[@name='DepthFunc']");
        StencilEnable = ExtractBool(inParentNode, "./*[@name='StencilEnable']");
        StencilReadMask = ExtractByte(inParentNode, "./*[@name='StencilReadMask']");
        StencilWriteMask = ExtractByte(inParentNode, "./*[@name='StencilWriteMask']");
        // The FrontFace child itself is passed on, so the four stencil fields are looked up among
        // its own children, which are grandchildren of this node.
        XmlNode frontFaceNode = inParentNode.SelectSingleNode("./*[@name='FrontFace']");
        FrontFace = new D3D12_DEPTH_STENCILOP_DESC(frontFaceNode);
        // BackFace follows the same pattern as FrontFace, so both faces share one layout in the
        // XML.
        XmlNode backFaceNode = inParentNode.SelectSingleNode("./*[@name='BackFace']");
        BackFace = new D3D12_DEPTH_STENCILOP_DESC(backFaceNode);

    }

    public bool DepthEnable
    {
        get;
        private set;
    }
    public string DepthWriteMask
    {
        get;
        private set;
    }
    public string DepthFunc
    {
        get;
        private set;
    }
    public bool StencilEnable
    {
        get;
        private set;
    }
    public byte StencilReadMask
    {
        get;
        private set;
    }

    public byte StencilWriteMask
    {
        get;
        private set;
    }
    public D3D12_DEPTH_STENCILOP_DESC FrontFace
    {
        get;
        private set;
    }
    public D3D12_DEPTH_STENCILOP_DESC BackFace
    {
        get;
        private set;
    }
}

/// <summary>
/// Blend settings for one render target: two enable flags, the blend factors and operations as
/// strings, and the write mask as a byte.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_RENDER_TARGET_BLEND_DESC : XMLParse
{
    public D3D12_RENDER_TARGET_BLEND_DESC(XmlNode inParentNode)
    {
        BlendEnable = ExtractBool(inParentNode, "./*[@name='BlendEnable']");
        LogicOpEnable = ExtractBool(inParentNode, "./*[@name='LogicOpEnable']");
        SrcBlend = ExtractString(inParentNode, "./*[@name='SrcBlend']");
        DestBlend = ExtractString(inParentNode, "./*[@name='DestBlend']");
        BlendOp = ExtractString(inParentNode, "./*[@name='BlendOp']");
        SrcBlendAlpha = ExtractString(inParentNode, "./*[@name='SrcBlendAlpha']");
        DestBlendAlpha = ExtractString(inParentNode, "./*[@name='DestBlendAlpha']");
        BlendOpAlpha = ExtractString(inParentNode, "./*[@name='BlendOpAlpha']");
        LogicOp = ExtractString(inParentNode, "./*[@name='LogicOp']");
        RenderTargetWriteMask = ExtractByte(inParentNode, "./*[@name='RenderTargetWriteMask']");
    }

    public bool BlendEnable
    {
        get;
        private set;
    }
    public bool LogicOpEnable
    {
        get;
        private set;
    }
    public string SrcBlend
    {
        get;
        private set;
    }
    public string DestBlend
    {
        get;
        private set;
    }
    public string BlendOp
    {
        get;
        private set;
    }
    public string SrcBlendAlpha
    {
        get;
        private set;
    }
    public string DestBlendAlpha
    {
        get;
        private set;
    }
    public string BlendOpAlpha
    {
        get;
        private set;
    }
    public string LogicOp
    {
        get;
        private set;
    }
    public byte RenderTargetWriteMask
    {
        get;
        private set;
    }
}

/// <summary>
/// Blend state: two global flags plus one render target entry for each matching child element.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_BLEND_DESC : XMLParse
{
    /// <summary>
    /// Filled only by the constructor and read only through RenderTarget; it is created there even
    /// when no entries exist.
    /// </summary>
    List<D3D12_RENDER_TARGET_BLEND_DESC> _RenderTarget = null;
    public D3D12_BLEND_DESC(XmlNode inParentNode)
    {
        AlphaToCoverageEnable = ExtractBool(inParentNode, "./*[@name='AlphaToCoverageEnable']");
        IndependentBlendEnable = ExtractBool(inParentNode, "./*[@name='IndependentBlendEnable']");
        _RenderTarget = new List<D3D12_RENDER_TARGET_BLEND_DESC>();
        // This path matches direct children by element tag rather than by name attribute, in
        // document order; three such children give three entries, none gives an empty array.
        foreach (XmlNode childNode in inParentNode.SelectNodes("D3D12_RENDER_TARGET_BLEND_DESC"))
        {
            _RenderTarget.Add(new D3D12_RENDER_TARGET_BLEND_DESC(childNode));
        }

    }

    public bool AlphaToCoverageEnable{get; private set;}
    public bool IndependentBlendEnable{get; private set;}

    /// <summary>
    /// ToArray builds a new array on each get, so edits to the returned array never reach the
    /// stored list.
    /// </summary>
    public D3D12_RENDER_TARGET_BLEND_DESC[] RenderTarget { get { return _RenderTarget.ToArray(); } }
}

/// <summary>
/// Rasterizer state: the fill, cull and conservative modes as strings, DepthBias as a signed
/// integer, the two bias factors as floats, and the remaining switches as bools and an unsigned
/// sample count.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_RASTERIZER_DESC : XMLParse
{
    public D3D12_RASTERIZER_DESC(XmlNode inParentNode)
    {

        FillMode = ExtractString(inParentNode, "./*[@name='FillMode']");
        CullMode = ExtractString(inParentNode, "./*[@name='CullMode']");
        FrontCounterClockwise = ExtractBool(inParentNode, "./*[@name='FrontCounterClockwise']");
        DepthBias = ExtractInt32(inParentNode, "./*[@name='DepthBias']");
        DepthBiasClamp = ExtractFloat(inParentNode, "./*[@name='DepthBiasClamp']");
        SlopeScaledDepthBias = ExtractFloat(inParentNode, "./*[@name='SlopeScaledDepthBias']");
        DepthClipEnable = ExtractBool(inParentNode, "./*[@name='DepthClipEnable']");
        MultisampleEnable = ExtractBool(inParentNode, "./*[@name='MultisampleEnable']");
        AntialiasedLineEnable = ExtractBool(inParentNode, "./*[@name='AntialiasedLineEnable']");
        ForcedSampleCount = ExtractUInt32(inParentNode, "./*[@name='ForcedSampleCount']");
        ConservativeRaster = ExtractString(inParentNode, "./*[@name='ConservativeRaster']");
    }

    public string FillMode
    {
        get;
        private set;
    }
    public string CullMode
    {
        get;
        private set;
    }
    public bool FrontCounterClockwise
    {
        get;
        private set;
    }
    public Int32 DepthBias
    {
        get;
        private set;
    }
    public float DepthBiasClamp
    {
        get;
        private set;
    }
    public float SlopeScaledDepthBias
    {
        get;
        private set;
    }
    public bool DepthClipEnable
    {
        get;
        private set;
    }
    public bool MultisampleEnable
    {
        get;
        private set;
    }
    public bool AntialiasedLineEnable
    {
        get;
        private set;
    }
    public UInt32 ForcedSampleCount
    {
        get;
        private set;
    }
    public string ConservativeRaster
    {
        get;
        private set;
    }
}

/// <summary>
/// Only the bytecode length is read, as an unsigned 64-bit value; no bytecode content is kept.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_SHADER_BYTECODE : XMLParse
{
    public D3D12_SHADER_BYTECODE(XmlNode inParentNode)
    {
        BytecodeLength = ExtractUInt64(inParentNode, "./*[@name='BytecodeLength']");
    }
    public UInt64 BytecodeLength
    {
        get;
        private set;
    }
}

/// <summary>
/// Stream output state: declaration entries collected from child elements by tag, plus counts and
/// stride values read by name attribute.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_STREAM_OUTPUT_DESC : XMLParse
{
    List<D3D12_SO_DECLARATION_ENTRY> _pSODeclaration = null;
    public D3D12_STREAM_OUTPUT_DESC(XmlNode inParentNode)
    {
        _pSODeclaration = new List<D3D12_SO_DECLARATION_ENTRY>();
        // Entries are matched by the D3D12_SO_DECLARATION_ENTRY tag among direct children, in
        // document order, as in D3D12_BLEND_DESC.
        foreach (XmlNode childNode in inParentNode.SelectNodes("D3D12_SO_DECLARATION_ENTRY"))
        {
            _pSODeclaration.Add(new D3D12_SO_DECLARATION_ENTRY(childNode));
        }
        // NumEntries is read as its own value from the XML and is not derived from how many
        // entries the loop above collected.
        NumEntries = ExtractUInt32(inParentNode, "./*[@name='NumEntries']");
        // pBufferStrides is read as one unsigned 32-bit value, not as a list of strides.
        pBufferStrides = ExtractUInt32(inParentNode, "./*[@name='pBufferStrides']");
        NumStrides = ExtractUInt32(inParentNode, "./*[@name='NumStrides']");
        RasterizedStream = ExtractUInt32(inParentNode, "./*[@name='RasterizedStream']");
    }

    /// <summary>
    /// Like RenderTarget, each read returns a new array built from the list.
    /// </summary>
    public D3D12_SO_DECLARATION_ENTRY[] pSODeclaration { get { return _pSODeclaration.ToArray(); } }
    public UInt32 NumEntries
    {
        get;
        private set;
    }
    public UInt32 pBufferStrides
    {
        get;
        private set;
    }
    public UInt32 NumStrides
    {
        get;
        private set;
    }
    public UInt32 RasterizedStream
    {
        get;
        private set;
    }
}

/// <summary>
/// Input layout: element descriptions gathered by tag, plus the element count read separately.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_INPUT_LAYOUT_DESC : XMLParse
{
    List<D3D12_INPUT_ELEMENT_DESC> _pInputElementDescs = null;

    public D3D12_INPUT_LAYOUT_DESC(XmlNode inParentNode)
    {
        _pInputElementDescs = new List<D3D12_INPUT_ELEMENT_DESC>();

        // Each matching direct child becomes one D3D12_INPUT_ELEMENT_DESC, in document order; with
        // no matches the array is empty.
        foreach (XmlNode childNode in inParentNode.SelectNodes("D3D12_INPUT_ELEMENT_DESC"))
        {
            _pInputElementDescs.Add(new D3D12_INPUT_ELEMENT_DESC(childNode));
        }

        // NumElements comes from the named child and stays independent of the length of
        // pInputElementDescs.
        NumElements = ExtractUInt32(inParentNode, "./*[@name='NumElements']");
    }
    public D3D12_INPUT_ELEMENT_DESC[] pInputElementDescs { get { return _pInputElementDescs.ToArray(); } }

    public UInt32 NumElements
    {
        get;
        private set;
    }

}

/// <summary>
/// Cached pipeline state, kept only as the blob size in bytes, an unsigned 64-bit value.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class D3D12_CACHED_PIPELINE_STATE : XMLParse
{
    public D3D12_CACHED_PIPELINE_STATE(XmlNode inParentNode)
    {
        CachedBlobSizeInBytes = ExtractUInt64(inParentNode, "./*[@name='CachedBlobSizeInBytes']");
    }
    public UInt64 CachedBlobSizeInBytes
    {
        get;
        private set;
    }
}
