/*
 * Turns XML nodes that describe graphics API structures into read-only objects whose properties
 * match the structure fields one for one. Each constructor takes the node of one structure and
 * finds each field as a direct child element whose name attribute equals the field name. Scalar
 * values are read with the inherited Extract helpers, and nested structures are built by passing
 * the child node to another of these classes. Array fields are collected from direct children
 * whose element name is the type name, kept in a private list and handed out as a new array. Every
 * class carries ExpandableObjectConverter, so a PropertyGrid shows nested objects as expandable
 * rows, and private setters fix all values once the constructor returns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using GPUPerfClient;

/// <summary>
/// ExpandableObjectConverter lets a PropertyGrid expand an instance of this class into rows for its
/// public properties; the same attribute on every class below makes the whole nested tree
/// browsable.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_REQUIREMENTS : XMLParse
{
    /// <summary>
    /// The 64-bit fields use ulong so values above 4 GiB fit; the two count-like fields below are
    /// read as 32-bit uint.
    /// </summary>
    public ulong size { get; private set; }
    public ulong alignment { get; private set; }
    public uint heapCount { get; private set; }
    public uint heaps { get; private set; }

    public GR_MEMORY_REQUIREMENTS(XmlNode inParentNode)
    {
        // The XPath matches any direct child element, whatever its tag, whose name attribute is
        // exactly "size"; only the attribute decides the match, so an element such as <field
        // name="size"> is found while <size> without that attribute is not.
        size = ExtractUInt64(inParentNode, "./*[@name='size']");
        alignment = ExtractUInt64(inParentNode, "./*[@name='alignment']");
        heapCount = ExtractUInt32(inParentNode, "./*[@name='heapCount']");
        heaps = ExtractUInt32(inParentNode, "./*[@name='heaps']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_FORMAT_PROPERTIES : XMLParse
{
    public string linearTilingFeatures { get; private set; }
    public string optimalTilingFeatures { get; private set; }

    public GR_FORMAT_PROPERTIES(XmlNode inParentNode)
    {
        // Both tiling feature sets are kept as raw strings, so any flag text in the node is shown
        // as written, with no parsing into individual bits.
        linearTilingFeatures = ExtractString(inParentNode, "./*[@name='linearTilingFeatures']");
        optimalTilingFeatures = ExtractString(inParentNode, "./*[@name='optimalTilingFeatures']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_VIEW_ATTACH_INFO : XMLParse
{
    public string mem { get; private set; }
    public ulong offset { get; private set; }
    public ulong range { get; private set; }
    public ulong stride { get; private set; }
    public GR_FORMAT format { get; private set; }
    public string state { get; private set; }

    public GR_MEMORY_VIEW_ATTACH_INFO(XmlNode inParentNode)
    {
        mem = ExtractString(inParentNode, "./*[@name='mem']");
        offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
        range = ExtractUInt64(inParentNode, "./*[@name='range']");
        stride = ExtractUInt64(inParentNode, "./*[@name='stride']");
        // SelectSingleNode returns the first matching child, or null when there is none, and that
        // result goes unchecked into the GR_FORMAT constructor, so a missing format field is
        // handled however that constructor treats a null node.
        XmlNode formatNode = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(formatNode);
        // The state field is read after the nested format; the order does not matter here because
        // each lookup is an independent XPath query on the same parent node.
        state = ExtractString(inParentNode, "./*[@name='state']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_VIEW_ATTACH_INFO : XMLParse
{
    /// <summary>
    /// Refers to the view by the string value found in the node, not by a parsed object, so no link
    /// to any view-creation record is made here.
    /// </summary>
    public string view { get; private set; }
    public string state { get; private set; }

    public GR_IMAGE_VIEW_ATTACH_INFO(XmlNode inParentNode)
    {
        view = ExtractString(inParentNode, "./*[@name='view']");
        state = ExtractString(inParentNode, "./*[@name='state']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_STATE_TRANSITION : XMLParse
{
    /// <summary>
    /// Like the memory view attach info, mem is kept as the raw string from the node.
    /// </summary>
    public string mem { get; private set; }
    public string oldState { get; private set; }
    public string newState { get; private set; }
    public ulong offset { get; private set; }
    public ulong regionSize { get; private set; }

    public GR_MEMORY_STATE_TRANSITION(XmlNode inParentNode)
    {
        // oldState and newState are read as separate strings from sibling children named oldState
        // and newState, so the pair appears side by side in a property grid.
        mem = ExtractString(inParentNode, "./*[@name='mem']");
        oldState = ExtractString(inParentNode, "./*[@name='oldState']");
        newState = ExtractString(inParentNode, "./*[@name='newState']");
        offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
        // offset and regionSize are taken as separate 64-bit values; no end offset is derived from
        // them here.
        regionSize = ExtractUInt64(inParentNode, "./*[@name='regionSize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_SUBRESOURCE : XMLParse
{
    public string aspect { get; private set; }
    public uint mipLevel { get; private set; }
    public uint arraySlice { get; private set; }

    public GR_IMAGE_SUBRESOURCE(XmlNode inParentNode)
    {
        // aspect stays a string, while mipLevel and arraySlice are parsed as 32-bit unsigned
        // numbers by ExtractUInt32.
        aspect = ExtractString(inParentNode, "./*[@name='aspect']");
        mipLevel = ExtractUInt32(inParentNode, "./*[@name='mipLevel']");
        arraySlice = ExtractUInt32(inParentNode, "./*[@name='arraySlice']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_SUBRESOURCE_RANGE : XMLParse
{
    public string aspect { get; private set; }
    public uint baseMipLevel { get; private set; }
    public uint mipLevels { get; private set; }
    public uint baseArraySlice { get; private set; }
    public uint arraySize { get; private set; }

    /// <summary>
    /// The range is stored as a start plus a count for both mips and slices: for example
    /// baseMipLevel 2 with mipLevels 3 would span mips 2, 3 and 4, but this constructor only stores
    /// the four numbers and computes nothing from them.
    /// </summary>
    public GR_IMAGE_SUBRESOURCE_RANGE(XmlNode inParentNode)
    {
        aspect = ExtractString(inParentNode, "./*[@name='aspect']");
        baseMipLevel = ExtractUInt32(inParentNode, "./*[@name='baseMipLevel']");
        mipLevels = ExtractUInt32(inParentNode, "./*[@name='mipLevels']");
        baseArraySlice = ExtractUInt32(inParentNode, "./*[@name='baseArraySlice']");
        arraySize = ExtractUInt32(inParentNode, "./*[@name='arraySize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_STATE_TRANSITION : XMLParse
{
    public string image { get; private set; }
    public string oldState { get; private set; }
    public string newState { get; private set; }
    public GR_IMAGE_SUBRESOURCE_RANGE subresourceRange { get; private set; }

    public GR_IMAGE_STATE_TRANSITION(XmlNode inParentNode)
    {
        image = ExtractString(inParentNode, "./*[@name='image']");
        oldState = ExtractString(inParentNode, "./*[@name='oldState']");
        newState = ExtractString(inParentNode, "./*[@name='newState']");
        // The nested range is looked up by its name attribute and parsed by
        // GR_IMAGE_SUBRESOURCE_RANGE, whose constructor only calls Extract helpers, so a null from
        // a missing child is handed to those helpers.
        XmlNode subresourceRangeNode = inParentNode.SelectSingleNode("./*[@name='subresourceRange']");
        subresourceRange = new GR_IMAGE_SUBRESOURCE_RANGE(subresourceRangeNode);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_CREATE_INFO : XMLParse
{
    public string imageType { get; private set; }
    public GR_FORMAT format { get; private set; }
    public GR_EXTENT3D extent { get; private set; }
    public uint mipLevels { get; private set; }
    public uint arraySize { get; private set; }
    public uint samples { get; private set; }
    public string tiling { get; private set; }
    public string usage { get; private set; }
    public string flags { get; private set; }

    public GR_IMAGE_CREATE_INFO(XmlNode inParentNode)
    {
        imageType = ExtractString(inParentNode, "./*[@name='imageType']");
        // format and extent are nested objects, each built from its own child node found by name
        // attribute, while the other fields are read directly from this node.
        XmlNode formatNode = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(formatNode);
        XmlNode extentNode = inParentNode.SelectSingleNode("./*[@name='extent']");
        extent = new GR_EXTENT3D(extentNode);
        mipLevels = ExtractUInt32(inParentNode, "./*[@name='mipLevels']");
        arraySize = ExtractUInt32(inParentNode, "./*[@name='arraySize']");
        samples = ExtractUInt32(inParentNode, "./*[@name='samples']");
        // tiling, usage and flags are kept as strings, so flag combinations appear exactly as the
        // XML spells them.
        tiling = ExtractString(inParentNode, "./*[@name='tiling']");
        usage = ExtractString(inParentNode, "./*[@name='usage']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PEER_IMAGE_OPEN_INFO : XMLParse
{
    /// <summary>
    /// Holds only one string field, read from the child whose name attribute is originalImage.
    /// </summary>
    public string originalImage { get; private set; }

    public GR_PEER_IMAGE_OPEN_INFO(XmlNode inParentNode)
    {
        originalImage = ExtractString(inParentNode, "./*[@name='originalImage']");
    }
}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_SUBRESOURCE_LAYOUT : XMLParse
{
    public ulong offset { get; private set; }
    public ulong size { get; private set; }
    public ulong rowPitch { get; private set; }
    public ulong depthPitch { get; private set; }

    /// <summary>
    /// All four layout values are read as independent 64-bit numbers; rowPitch and depthPitch are
    /// not checked against size.
    /// </summary>
    public GR_SUBRESOURCE_LAYOUT(XmlNode inParentNode)
    {
        offset = ExtractUInt64(inParentNode, "./*[@name='offset']");
        size = ExtractUInt64(inParentNode, "./*[@name='size']");
        rowPitch = ExtractUInt64(inParentNode, "./*[@name='rowPitch']");
        depthPitch = ExtractUInt64(inParentNode, "./*[@name='depthPitch']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_CHANNEL_MAPPING : XMLParse
{
    public string r { get; private set; }
    public string g { get; private set; }
    public string b { get; private set; }
    public string a { get; private set; }

    /// <summary>
    /// Each of the four channel fields is a string read from the child of the same single-letter
    /// name attribute.
    /// </summary>
    public GR_CHANNEL_MAPPING(XmlNode inParentNode)
    {
        r = ExtractString(inParentNode, "./*[@name='r']");
        g = ExtractString(inParentNode, "./*[@name='g']");
        b = ExtractString(inParentNode, "./*[@name='b']");
        a = ExtractString(inParentNode, "./*[@name='a']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_VIEW_CREATE_INFO : XMLParse
{
    public string image { get; private set; }
    public string viewType { get; private set; }
    public GR_FORMAT format { get; private set; }
    public GR_CHANNEL_MAPPING channels { get; private set; }
    public GR_IMAGE_SUBRESOURCE_RANGE subresourceRange { get; private set; }
    public float minLod { get; private set; }

    /// <summary>
    /// This record nests three parsed objects (format, channel mapping and subresource range)
    /// around scalar fields; each nested child is found by name attribute and handed unchecked to
    /// its own constructor.
    /// </summary>
    public GR_IMAGE_VIEW_CREATE_INFO(XmlNode inParentNode)
    {
        image = ExtractString(inParentNode, "./*[@name='image']");
        viewType = ExtractString(inParentNode, "./*[@name='viewType']");
        XmlNode formatNode = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(formatNode);
        XmlNode channelsNode = inParentNode.SelectSingleNode("./*[@name='channels']");
        channels = new GR_CHANNEL_MAPPING(channelsNode);
        XmlNode subresourceRangeNode = inParentNode.SelectSingleNode("./*[@name='subresourceRange']");
        subresourceRange = new GR_IMAGE_SUBRESOURCE_RANGE(subresourceRangeNode);
        // minLod is the only floating-point field in this record and goes through ExtractFloat
        // instead of an integer helper.
        minLod = ExtractFloat(inParentNode, "./*[@name='minLod']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_COLOR_TARGET_VIEW_CREATE_INFO : XMLParse
{
    public string image { get; private set; }
    public GR_FORMAT format { get; private set; }
    public uint mipLevel { get; private set; }
    public uint baseArraySlice { get; private set; }
    public uint arraySize { get; private set; }

    /// <summary>
    /// Unlike the image view, a color target view stores a single mipLevel plus a slice range
    /// instead of a full subresource range object.
    /// </summary>
    public GR_COLOR_TARGET_VIEW_CREATE_INFO(XmlNode inParentNode)
    {
        image = ExtractString(inParentNode, "./*[@name='image']");
        XmlNode formatNode = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(formatNode);
        mipLevel = ExtractUInt32(inParentNode, "./*[@name='mipLevel']");
        baseArraySlice = ExtractUInt32(inParentNode, "./*[@name='baseArraySlice']");
        arraySize = ExtractUInt32(inParentNode, "./*[@name='arraySize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DEPTH_STENCIL_VIEW_CREATE_INFO : XMLParse
{
    public string image { get; private set; }
    public uint mipLevel { get; private set; }
    public uint baseArraySlice { get; private set; }
    public uint arraySize { get; private set; }
    public string flags { get; private set; }

    /// <summary>
    /// Has the same mip and slice fields as the color target view but no format, and adds a flags
    /// string.
    /// </summary>
    public GR_DEPTH_STENCIL_VIEW_CREATE_INFO(XmlNode inParentNode)
    {
        image = ExtractString(inParentNode, "./*[@name='image']");
        mipLevel = ExtractUInt32(inParentNode, "./*[@name='mipLevel']");
        baseArraySlice = ExtractUInt32(inParentNode, "./*[@name='baseArraySlice']");
        arraySize = ExtractUInt32(inParentNode, "./*[@name='arraySize']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_COLOR_TARGET_BIND_INFO : XMLParse
{
    public string view { get; private set; }
    /// <summary>
    /// Named colorTargetState in the XML, not state, so the XPath must use that exact attribute
    /// value.
    /// </summary>
    public string colorTargetState { get; private set; }

    public GR_COLOR_TARGET_BIND_INFO(XmlNode inParentNode)
    {
        view = ExtractString(inParentNode, "./*[@name='view']");
        colorTargetState = ExtractString(inParentNode, "./*[@name='colorTargetState']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DEPTH_STENCIL_BIND_INFO : XMLParse
{
    public string view { get; private set; }
    public string depthState { get; private set; }
    public string stencilState { get; private set; }

    /// <summary>
    /// depthState and stencilState are read as two separate strings from their own name-attributed
    /// children.
    /// </summary>
    public GR_DEPTH_STENCIL_BIND_INFO(XmlNode inParentNode)
    {
        view = ExtractString(inParentNode, "./*[@name='view']");
        depthState = ExtractString(inParentNode, "./*[@name='depthState']");
        stencilState = ExtractString(inParentNode, "./*[@name='stencilState']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_COPY : XMLParse
{
    public ulong srcOffset { get; private set; }
    public ulong destOffset { get; private set; }
    public ulong copySize { get; private set; }

    /// <summary>
    /// Copies are described by two offsets and one shared copySize, each parsed as a 64-bit
    /// unsigned number.
    /// </summary>
    public GR_MEMORY_COPY(XmlNode inParentNode)
    {
        srcOffset = ExtractUInt64(inParentNode, "./*[@name='srcOffset']");
        destOffset = ExtractUInt64(inParentNode, "./*[@name='destOffset']");
        copySize = ExtractUInt64(inParentNode, "./*[@name='copySize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_COPY : XMLParse
{
    public GR_IMAGE_SUBRESOURCE srcSubresource { get; private set; }
    public GR_OFFSET3D srcOffset { get; private set; }
    public GR_IMAGE_SUBRESOURCE destSubresource { get; private set; }
    public GR_OFFSET3D destOffset { get; private set; }
    public GR_EXTENT3D extent { get; private set; }

    /// <summary>
    /// Source and destination use the same two classes and are told apart only by the name
    /// attribute of their child nodes, so swapping the names in the XML would swap the two sides.
    /// </summary>
    public GR_IMAGE_COPY(XmlNode inParentNode)
    {
        XmlNode srcSubresourceNode = inParentNode.SelectSingleNode("./*[@name='srcSubresource']");
        srcSubresource = new GR_IMAGE_SUBRESOURCE(srcSubresourceNode);
        XmlNode srcOffsetNode = inParentNode.SelectSingleNode("./*[@name='srcOffset']");
        srcOffset = new GR_OFFSET3D(srcOffsetNode);
        XmlNode destSubresourceNode = inParentNode.SelectSingleNode("./*[@name='destSubresource']");
        destSubresource = new GR_IMAGE_SUBRESOURCE(destSubresourceNode);
        XmlNode destOffsetNode = inParentNode.SelectSingleNode("./*[@name='destOffset']");
        destOffset = new GR_OFFSET3D(destOffsetNode);
        XmlNode extentNode = inParentNode.SelectSingleNode("./*[@name='extent']");
        extent = new GR_EXTENT3D(extentNode);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_IMAGE_COPY : XMLParse
{
    public ulong memOffset { get; private set; }
    public GR_IMAGE_SUBRESOURCE imageSubresource { get; private set; }
    public GR_OFFSET3D imageOffset { get; private set; }
    public GR_EXTENT3D imageExtent { get; private set; }

    /// <summary>
    /// Only memOffset is a plain number; the image side of the copy is three nested objects, each
    /// built from its own named child.
    /// </summary>
    public GR_MEMORY_IMAGE_COPY(XmlNode inParentNode)
    {
        memOffset = ExtractUInt64(inParentNode, "./*[@name='memOffset']");
        XmlNode imageSubresourceNode = inParentNode.SelectSingleNode("./*[@name='imageSubresource']");
        imageSubresource = new GR_IMAGE_SUBRESOURCE(imageSubresourceNode);
        XmlNode imageOffsetNode = inParentNode.SelectSingleNode("./*[@name='imageOffset']");
        imageOffset = new GR_OFFSET3D(imageOffsetNode);
        XmlNode imageExtentNode = inParentNode.SelectSingleNode("./*[@name='imageExtent']");
        imageExtent = new GR_EXTENT3D(imageExtentNode);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_IMAGE_RESOLVE : XMLParse
{
    public GR_IMAGE_SUBRESOURCE srcSubresource { get; private set; }
    public GR_OFFSET2D srcOffset { get; private set; }
    public GR_IMAGE_SUBRESOURCE destSubresource { get; private set; }
    public GR_OFFSET2D destOffset { get; private set; }
    public GR_EXTENT2D extent { get; private set; }

    /// <summary>
    /// Mirrors GR_IMAGE_COPY but with 2D offset and extent types, so any third coordinate in the
    /// XML is not read by this class.
    /// </summary>
    public GR_IMAGE_RESOLVE(XmlNode inParentNode)
    {
        XmlNode srcSubresourceNode = inParentNode.SelectSingleNode("./*[@name='srcSubresource']");
        srcSubresource = new GR_IMAGE_SUBRESOURCE(srcSubresourceNode);
        XmlNode srcOffsetNode = inParentNode.SelectSingleNode("./*[@name='srcOffset']");
        srcOffset = new GR_OFFSET2D(srcOffsetNode);
        XmlNode destSubresourceNode = inParentNode.SelectSingleNode("./*[@name='destSubresource']");
        destSubresource = new GR_IMAGE_SUBRESOURCE(destSubresourceNode);
        XmlNode destOffsetNode = inParentNode.SelectSingleNode("./*[@name='destOffset']");
        destOffset = new GR_OFFSET2D(destOffsetNode);
        XmlNode extentNode = inParentNode.SelectSingleNode("./*[@name='extent']");
        extent = new GR_EXTENT2D(extentNode);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_SHADER_CREATE_INFO : XMLParse
{
    public ulong codeSize { get; private set; }
    public string flags { get; private set; }

    /// <summary>
    /// codeSize is taken as a 64-bit number; no shader code bytes are read by this constructor.
    /// </summary>
    public GR_SHADER_CREATE_INFO(XmlNode inParentNode)
    {
        codeSize = ExtractUInt64(inParentNode, "./*[@name='codeSize']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DESCRIPTOR_SET_MAPPING : XMLParse
{
    public uint descriptorCount { get; private set; }

    /// <summary>
    /// Backing list filled once in the constructor; the public property exposes it only as a copy.
    /// </summary>
    private List<GR_DESCRIPTOR_SLOT_INFO> _pDescriptorInfo;
    /// <summary>
    /// Each get calls ToArray and returns a new array, so changing the returned array never alters
    /// the list, though the elements in it are the same objects as in the list.
    /// </summary>
    public GR_DESCRIPTOR_SLOT_INFO[] pDescriptorInfo { get { return _pDescriptorInfo.ToArray(); } }

    public GR_DESCRIPTOR_SET_MAPPING(XmlNode inParentNode)
    {
        // descriptorCount is read as its own field and is never compared with the number of
        // entries collected below, so the two can differ if the XML disagrees.
        descriptorCount = ExtractUInt32(inParentNode, "./*[@name='descriptorCount']");
        _pDescriptorInfo = new List<GR_DESCRIPTOR_SLOT_INFO>();
        // The relative path GR_DESCRIPTOR_SLOT_INFO selects only direct children whose element
        // name is that type name, in document order, ignoring name attributes; with none, the list
        // stays empty and the property returns a zero-length array, not null.
        XmlNodeList pDescriptorInfoNodes = inParentNode.SelectNodes("GR_DESCRIPTOR_SLOT_INFO");
        foreach (XmlNode node in pDescriptorInfoNodes)
        {
            _pDescriptorInfo.Add(new GR_DESCRIPTOR_SLOT_INFO(node));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_LINK_CONST_BUFFER : XMLParse
{
    public uint bufferId { get; private set; }
    public ulong bufferSize { get; private set; }

    public GR_LINK_CONST_BUFFER(XmlNode inParentNode)
    {
        bufferId = ExtractUInt32(inParentNode, "./*[@name='bufferId']");
        bufferSize = ExtractUInt64(inParentNode, "./*[@name='bufferSize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DYNAMIC_MEMORY_VIEW_SLOT_INFO : XMLParse
{
    public string slotObjectType { get; private set; }
    public uint shaderEntityIndex { get; private set; }

    /// <summary>
    /// slotObjectType stays a string and shaderEntityIndex is parsed as a 32-bit unsigned number.
    /// </summary>
    public GR_DYNAMIC_MEMORY_VIEW_SLOT_INFO(XmlNode inParentNode)
    {
        slotObjectType = ExtractString(inParentNode, "./*[@name='slotObjectType']");
        shaderEntityIndex = ExtractUInt32(inParentNode, "./*[@name='shaderEntityIndex']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_SHADER : XMLParse
{
    public string shader { get; private set; }

    private List<GR_DESCRIPTOR_SET_MAPPING> _descriptorSetMapping;
    public GR_DESCRIPTOR_SET_MAPPING[] descriptorSetMapping { get { return _descriptorSetMapping.ToArray(); } }

    public uint linkConstBufferCount { get; private set; }
    
    private List<GR_LINK_CONST_BUFFER> _pLinkConstBufferInfo;
    public GR_LINK_CONST_BUFFER[] pLinkConstBufferInfo { get { return _pLinkConstBufferInfo.ToArray(); } }

    public GR_DYNAMIC_MEMORY_VIEW_SLOT_INFO dynamicMemoryViewMapping { get; private set; }

    /// <summary>
    /// Builds a small tree: each GR_DESCRIPTOR_SET_MAPPING child collects its own
    /// GR_DESCRIPTOR_SLOT_INFO children, so shader, mappings and slots sit three element levels
    /// deep.
    /// </summary>
    public GR_PIPELINE_SHADER(XmlNode inParentNode)
    {
        // The node must not be null, because the SelectNodes calls below are made on it directly
        // and would throw NullReferenceException if they ran on a null reference.
        shader = ExtractString(inParentNode, "./*[@name='shader']");
        _descriptorSetMapping = new List<GR_DESCRIPTOR_SET_MAPPING>();
        // Only direct children named GR_DESCRIPTOR_SET_MAPPING are taken; for example, two such
        // children give a descriptorSetMapping array of length 2 in document order.
        foreach (XmlNode node in inParentNode.SelectNodes("GR_DESCRIPTOR_SET_MAPPING"))
        {
            _descriptorSetMapping.Add(new GR_DESCRIPTOR_SET_MAPPING(node));
        }
        // linkConstBufferCount is stored next to the collected list but not used to size or check
        // it.
        linkConstBufferCount = ExtractUInt32(inParentNode, "./*[@name='linkConstBufferCount']");
        _pLinkConstBufferInfo = new List<GR_LINK_CONST_BUFFER>();
        // Link buffer entries are matched by element name like the mappings above, not by a name
        // attribute, so their order is document order.
        foreach (XmlNode node in inParentNode.SelectNodes("GR_LINK_CONST_BUFFER"))
        {
            _pLinkConstBufferInfo.Add(new GR_LINK_CONST_BUFFER(node));
        }
        // dynamicMemoryViewMapping is a single nested object found by name attribute, unlike the
        // two lists, which are found by element name.
        XmlNode dynamicMemoryViewMappingNode = inParentNode.SelectSingleNode("./*[@name='dynamicMemoryViewMapping']");
        dynamicMemoryViewMapping = new GR_DYNAMIC_MEMORY_VIEW_SLOT_INFO(dynamicMemoryViewMappingNode);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_COMPUTE_PIPELINE_CREATE_INFO : XMLParse
{
    public GR_PIPELINE_SHADER cs { get; private set; }
    public string flags { get; private set; }

    public GR_COMPUTE_PIPELINE_CREATE_INFO(XmlNode inParentNode)
    {
        // If no child has name="cs", null is passed to GR_PIPELINE_SHADER, whose direct
        // SelectNodes call then throws NullReferenceException unless an Extract helper has already
        // thrown.
        XmlNode csNode = inParentNode.SelectSingleNode("./*[@name='cs']");
        cs = new GR_PIPELINE_SHADER(csNode);
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_IA_STATE : XMLParse
{
    public string topology { get; private set; }
    /// <summary>
    /// disableVertexReuse is parsed into a bool by ExtractBool instead of being kept as text like
    /// topology.
    /// </summary>
    public bool disableVertexReuse { get; private set; }

    public GR_PIPELINE_IA_STATE(XmlNode inParentNode)
    {
        topology = ExtractString(inParentNode, "./*[@name='topology']");
        disableVertexReuse = ExtractBool(inParentNode, "./*[@name='disableVertexReuse']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_TESS_STATE : XMLParse
{
    public uint patchControlPoints { get; private set; }
    /// <summary>
    /// optimalTessFactor is read with ExtractFloat and patchControlPoints with ExtractUInt32.
    /// </summary>
    public float optimalTessFactor { get; private set; }

    public GR_PIPELINE_TESS_STATE(XmlNode inParentNode)
    {
        patchControlPoints = ExtractUInt32(inParentNode, "./*[@name='patchControlPoints']");
        optimalTessFactor = ExtractFloat(inParentNode, "./*[@name='optimalTessFactor']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_RS_STATE : XMLParse
{
    /// <summary>
    /// Holds a single flag read from the child named depthClipEnable.
    /// </summary>
    public bool depthClipEnable { get; private set; }

    public GR_PIPELINE_RS_STATE(XmlNode inParentNode)
    {
        depthClipEnable = ExtractBool(inParentNode, "./*[@name='depthClipEnable']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_CB_TARGET_STATE : XMLParse
{
    public bool blendEnable { get; private set; }
	public GR_FORMAT format { get; private set; }
    public byte channelWriteMask { get; private set; }

    public GR_PIPELINE_CB_TARGET_STATE(XmlNode inParentNode)
    {
        // blendEnable, format and channelWriteMask are read from this target node's own children,
        // so each target in the parent list keeps its own format.
        blendEnable = ExtractBool(inParentNode, "./*[@name='blendEnable']");
        XmlNode formatNode = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(formatNode);
        // channelWriteMask is stored as a byte, so only values 0 to 255 fit; how larger text
        // values are handled depends on ExtractByte.
        channelWriteMask = ExtractByte(inParentNode, "./*[@name='channelWriteMask']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_CB_STATE : XMLParse
{
    public bool alphaToCoverageEnable { get; private set; }
    public bool dualSourceBlendEnable { get; private set; }
    public string logicOp { get; private set; }
    
    private List<GR_PIPELINE_CB_TARGET_STATE> _target;
    public GR_PIPELINE_CB_TARGET_STATE[] target { get { return _target.ToArray(); } }

    public GR_PIPELINE_CB_STATE(XmlNode inParentNode)
    {
        // The three scalar settings apply to the whole blend state, while per-target settings come
        // from the child elements collected below.
        alphaToCoverageEnable = ExtractBool(inParentNode, "./*[@name='alphaToCoverageEnable']");
        dualSourceBlendEnable = ExtractBool(inParentNode, "./*[@name='dualSourceBlendEnable']");
        logicOp = ExtractString(inParentNode, "./*[@name='logicOp']");
        _target = new List<GR_PIPELINE_CB_TARGET_STATE>();
        // Each direct child element named GR_PIPELINE_CB_TARGET_STATE becomes one entry; for
        // example, three such children give a target array of length 3, with index 0 being the
        // first child in the document.
        foreach (XmlNode node in inParentNode.SelectNodes("GR_PIPELINE_CB_TARGET_STATE"))
        {
            _target.Add(new GR_PIPELINE_CB_TARGET_STATE(node));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PIPELINE_DB_STATE : XMLParse
{
    public GR_FORMAT format { get; private set; }

    public GR_PIPELINE_DB_STATE(XmlNode inParentNode)
    {
        // The depth state record holds only a nested format, built from the child whose name
        // attribute is format.
        XmlNode formatNode = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(formatNode);
    }
}
