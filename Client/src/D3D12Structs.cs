/*
 * Turns XML nodes that describe Direct3D 12 structures into read-only objects whose properties can
 * be expanded in a property grid. Each constructor takes the node for one structure and fills its
 * scalar properties from child elements whose name attribute matches, using extraction helpers
 * inherited from XMLParse. Nested structures and arrays are built by passing child nodes to the
 * matching class's constructor. Every property has a private setter, so values are fixed once
 * construction ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

/// <summary>
/// ExpandableObjectConverter lets a PropertyGrid show the object as a collapsible entry with its
/// own properties instead of a single text value, which is what allows nested members such as
/// Placement to be opened.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_PACKED_MIP_DESC : XMLParse
{
    public D3D12_PACKED_MIP_DESC(XmlNode inParentNode)
    {
        // The two mip counts use byte extraction while the tile fields use 32-bit extraction; a
        // property's extractor has to change along with its type.
        NumStandardMips = ExtractByte(inParentNode, "./*[@name='NumStandardMips']");
        NumPackedMips = ExtractByte(inParentNode, "./*[@name='NumPackedMips']");
        NumTilesForPackedMips = ExtractUInt32(inParentNode, "./*[@name='NumTilesForPackedMips']");
        StartTileIndexInOverallResource = ExtractUInt32(inParentNode, "./*[@name='StartTileIndexInOverallResource']");
    }

    public byte NumStandardMips { get; private set; }
    public byte NumPackedMips { get; private set; }
    public uint NumTilesForPackedMips { get; private set; }
    public uint StartTileIndexInOverallResource { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_RESOURCE_TRANSITION_BARRIER_DESC : XMLParse
{
    public D3D12_RESOURCE_TRANSITION_BARRIER_DESC(XmlNode inParentNode)
    {
        // The resource pointer is kept as the text found in the XML, not resolved to an object, so
        // it can only be shown or compared as a string.
        pResource = ExtractString(inParentNode, "./*[@name='pResource']");
        Subresource = ExtractUInt32(inParentNode, "./*[@name='Subresource']");
        // Resource states stay as raw unsigned numbers, with no flag names attached.
        StateBefore = ExtractUInt32(inParentNode, "./*[@name='StateBefore']");
        StateAfter = ExtractUInt32(inParentNode, "./*[@name='StateAfter']");
    }

    public string pResource { get; private set; }
    public uint Subresource { get; private set; }
    public uint StateBefore { get; private set; }
    public uint StateAfter { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_RESOURCE_ALIASING_BARRIER_DESC : XMLParse
{
    public D3D12_RESOURCE_ALIASING_BARRIER_DESC(XmlNode inParentNode)
    {
        pResourceBefore = ExtractString(inParentNode, "./*[@name='pResourceBefore']");
        pResourceAfter = ExtractString(inParentNode, "./*[@name='pResourceAfter']");
    }

    public string pResourceBefore { get; private set; }
    public string pResourceAfter { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_RESOURCE_UAV_BARRIER_DESC : XMLParse
{
    public D3D12_RESOURCE_UAV_BARRIER_DESC(XmlNode inParentNode)
    {
        pResource = ExtractString(inParentNode, "./*[@name='pResource']");
    }

    public string pResource { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_PITCHED_SUBRESOURCE_DESC : XMLParse
{
    public D3D12_PITCHED_SUBRESOURCE_DESC(XmlNode inParentNode)
    {
        // Each dimension and the row pitch are read on their own; nothing relates RowPitch to
        // Width.
        Width = ExtractUInt32(inParentNode, "./*[@name='Width']");
        Height = ExtractUInt32(inParentNode, "./*[@name='Height']");
        Depth = ExtractUInt32(inParentNode, "./*[@name='Depth']");
        RowPitch = ExtractUInt32(inParentNode, "./*[@name='RowPitch']");
    }

    public uint Width { get; private set; }
    public uint Height { get; private set; }
    public uint Depth { get; private set; }
    public uint RowPitch { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_PLACED_PITCHED_SUBRESOURCE_DESC : XMLParse
{
    public D3D12_PLACED_PITCHED_SUBRESOURCE_DESC(XmlNode inParentNode)
    {
        // Offset uses the 64-bit extractor to match its ulong property.
        Offset = ExtractUInt64(inParentNode, "./*[@name='Offset']");
        // SelectSingleNode returns the first child whose name attribute is Placement, or null when
        // there is none, and that result is passed straight to the nested constructor, whose
        // lookups then run relative to it.
        XmlNode xmlNode = inParentNode.SelectSingleNode("./*[@name='Placement']");
        Placement = new D3D12_PITCHED_SUBRESOURCE_DESC(xmlNode);
    }

    public ulong Offset { get; private set; }
    public D3D12_PITCHED_SUBRESOURCE_DESC Placement { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_STATIC_SAMPLER : XMLParse
{
    public D3D12_STATIC_SAMPLER(XmlNode inParentNode)
    {
        // Enumerated settings such as the filter and address modes stay as text, while the bias
        // and LOD bounds use float extraction and anisotropy and registers use uint.
        Filter = ExtractString(inParentNode, "./*[@name='Filter']");
        AddressU = ExtractString(inParentNode, "./*[@name='AddressU']");
        AddressV = ExtractString(inParentNode, "./*[@name='AddressV']");
        AddressW = ExtractString(inParentNode, "./*[@name='AddressW']");
        MipLODBias = ExtractFloat(inParentNode, "./*[@name='MipLODBias']");
        MaxAnisotropy = ExtractUInt32(inParentNode, "./*[@name='MaxAnisotropy']");
        ComparisonFunc = ExtractString(inParentNode, "./*[@name='ComparisonFunc']");
        BorderColor = ExtractString(inParentNode, "./*[@name='BorderColor']");
        MinLOD = ExtractFloat(inParentNode, "./*[@name='MinLOD']");
        MaxLOD = ExtractFloat(inParentNode, "./*[@name='MaxLOD']");
        ShaderRegister = ExtractUInt32(inParentNode, "./*[@name='ShaderRegister']");
        RegisterSpace = ExtractUInt32(inParentNode, "./*[@name='RegisterSpace']");
        ShaderVisibility = ExtractString(inParentNode, "./*[@name='ShaderVisibility']");
    }

    public string Filter { get; private set; }
    public string AddressU { get; private set; }
    public string AddressV { get; private set; }
    public string AddressW { get; private set; }
    public float MipLODBias { get; private set; }
    public uint MaxAnisotropy { get; private set; }
    public string ComparisonFunc { get; private set; }
    public string BorderColor { get; private set; }
    public float MinLOD { get; private set; }
    public float MaxLOD { get; private set; }
    public uint ShaderRegister { get; private set; }
    public uint RegisterSpace { get; private set; }
    public string ShaderVisibility { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_ROOT_SIGNATURE : XMLParse
{
    public D3D12_ROOT_SIGNATURE(XmlNode inParentNode)
    {
        // NumParameters comes from its own element and is not compared with the number of
        // parameter nodes collected below, so the two can differ.
        NumParameters = ExtractUInt32(inParentNode, "./*[@name='NumParameters']");
        _pParameters = new List<D3D12_ROOT_PARAMETER>();

        // A bare element name matches only direct children called D3D12_ROOT_PARAMETER, in
        // document order, unlike the name-attribute lookups used for scalars; with no such
        // children the list stays empty.
        XmlNodeList childNodeList = inParentNode.SelectNodes("D3D12_ROOT_PARAMETER");
        foreach (XmlNode childNode in childNodeList)
        {
            _pParameters.Add(new D3D12_ROOT_PARAMETER(childNode));
        }

        NumStaticSamplers = ExtractUInt32(inParentNode, "./*[@name='NumStaticSamplers']");
        _pStaticSamplers = new List<D3D12_STATIC_SAMPLER>();

        // Static samplers are gathered the same way, each matching child building one
        // D3D12_STATIC_SAMPLER with its thirteen fields.
        XmlNodeList childNodeList2 = inParentNode.SelectNodes("D3D12_STATIC_SAMPLER");
        foreach (XmlNode childNode in childNodeList2)
        {
            _pStaticSamplers.Add(new D3D12_STATIC_SAMPLER(childNode));
        }

        Flags = ExtractString(inParentNode, "./*[@name='Flags']");
    }

    public uint NumParameters { get; private set; }

    private List<D3D12_ROOT_PARAMETER> _pParameters;
    /// <summary>
    /// ToArray builds a new array on every read, so callers cannot change the stored list, and two
    /// reads give two separate arrays holding the same elements.
    /// </summary>
    public D3D12_ROOT_PARAMETER[] pParameters { get { return _pParameters.ToArray(); } }
    public uint NumStaticSamplers { get; private set; }

    private List<D3D12_STATIC_SAMPLER> _pStaticSamplers;
    public D3D12_STATIC_SAMPLER[] pStaticSamplers { get { return _pStaticSamplers.ToArray(); } }
    public string Flags { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_DISCARD_RESOURCE_DESC : XMLParse
{
    public D3D12_DISCARD_RESOURCE_DESC(XmlNode inParentNode)
    {
        NumRects = ExtractUInt32(inParentNode, "./*[@name='NumRects']");
        // The three values are read independently; nothing checks the subresource range against
        // NumRects or against each other.
        FirstSubresource = ExtractUInt32(inParentNode, "./*[@name='FirstSubresource']");
        NumSubresources = ExtractUInt32(inParentNode, "./*[@name='NumSubresources']");
    }

    public uint NumRects { get; private set; }
    public uint FirstSubresource { get; private set; }
    public uint NumSubresources { get; private set; }
}

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_COMMAND_SIGNATURE : XMLParse
{
    public D3D12_COMMAND_SIGNATURE(XmlNode inParentNode)
    {
        ByteStride = ExtractUInt32(inParentNode, "./*[@name='ByteStride']");
        // ParameterCount, like NumParameters in the root signature, is not checked against how
        // many D3D12_INDIRECT_PARAMETER children are collected below.
        ParameterCount = ExtractUInt32(inParentNode, "./*[@name='ParameterCount']");
        _pParameters = new List<D3D12_INDIRECT_PARAMETER>();

        // Each direct child named D3D12_INDIRECT_PARAMETER becomes one entry, in document order.
        XmlNodeList childNodeList = inParentNode.SelectNodes("D3D12_INDIRECT_PARAMETER");
        foreach (XmlNode childNode in childNodeList)
        {
            _pParameters.Add(new D3D12_INDIRECT_PARAMETER(childNode));
        }
    }

    public uint ByteStride { get; private set; }
    public uint ParameterCount { get; private set; }

    private List<D3D12_INDIRECT_PARAMETER> _pParameters;
    /// <summary>
    /// Returns a fresh copy of the list on every read, as the root signature's arrays do.
    /// </summary>
    public D3D12_INDIRECT_PARAMETER[] pParameters { get { return _pParameters.ToArray(); } }
}


[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_RESOURCE_BARRIER_DESC : XMLParse
{
    public D3D12_RESOURCE_BARRIER_DESC(XmlNode inParentNode)
    {

    }
}
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class D3D12_INDIRECT_PARAMETER : XMLParse
{
    public D3D12_INDIRECT_PARAMETER(XmlNode inParentNode)
    {
    }
}
