/*
 * Builds read-only objects from XML nodes that describe structures.
 * CorePropertyObjectFactory.CreateInstance maps a type name to the matching class and passes it
 * the XML node unchanged. Each constructor then reads its fields from that node's direct children,
 * matching them by their name attribute. The values come through the ExtractString, ExtractInt32,
 * ExtractUInt32, ExtractUInt64, ExtractFloat and ExtractBool helpers inherited from XMLParse.
 * Nested structures such as GR_RECT and GR_DEVICE_CREATE_INFO build child objects from sub-nodes
 * in the same way. Values are set once in the constructor, and the ExpandableObjectConverter
 * attribute lets property grids expand each object into its fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.ComponentModel;
using GPUPerfClient;

/// <summary>
/// Central lookup from a structure type name to the class that parses it; it holds no state, so
/// calls are independent and can come in any order.
/// </summary>
public class CorePropertyObjectFactory
{
    /// <summary>
    /// Picks the class by an exact, case-sensitive match of inWrapperType against the listed names,
    /// then constructs it from inParentNode. The constructor reads its fields from the children of
    /// that node. A name not listed, including null, matches no case, so rPropObj keeps its initial
    /// null and null is returned; callers must check the result before use.
    /// </summary>
    static public XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
    {
        // Declared as the shared base type so every case can assign into it; it stays null when no
        // case matches, because the switch has no default branch.
        XMLParse rPropObj = null;
        // String switches compare ordinally: "GR_RECT" builds a GR_RECT, while "gr_rect" or
        // "GR_RECT " with a trailing space falls through every case and the method returns null.
        switch (inWrapperType)
        {
            // Each case label is spelled exactly like the class it builds, so supporting another
            // structure needs both a class and a case with the same spelling here.
            case "GR_FORMAT":
                {
                    rPropObj = new GR_FORMAT(inParentNode);
                    break;
                }

            case "GR_OFFSET2D":
                {
                    rPropObj = new GR_OFFSET2D(inParentNode);
                    break;
                }

            case "GR_OFFSET3D":
                {
                    rPropObj = new GR_OFFSET3D(inParentNode);
                    break;
                }

            case "GR_EXTENT2D":
                {
                    rPropObj = new GR_EXTENT2D(inParentNode);
                    break;
                }

            case "GR_EXTENT3D":
                {
                    rPropObj = new GR_EXTENT3D(inParentNode);
                    break;
                }

            case "GR_VIEWPORT":
                {
                    rPropObj = new GR_VIEWPORT(inParentNode);
                    break;
                }

            case "GR_RECT":
                {
                    rPropObj = new GR_RECT(inParentNode);
                    break;
                }

            // Each case creates a new object per call; two calls with the same node produce two
            // separate instances with no caching.
            case "GR_PHYSICAL_GPU_PROPERTIES":
                {
                    rPropObj = new GR_PHYSICAL_GPU_PROPERTIES(inParentNode);
                    break;
                }

            case "GR_PHYSICAL_GPU_PERFORMANCE":
                {
                    rPropObj = new GR_PHYSICAL_GPU_PERFORMANCE(inParentNode);
                    break;
                }

            case "GR_GPU_COMPATIBILITY_INFO":
                {
                    rPropObj = new GR_GPU_COMPATIBILITY_INFO(inParentNode);
                    break;
                }

            case "GR_APPLICATION_INFO":
                {
                    rPropObj = new GR_APPLICATION_INFO(inParentNode);
                    break;
                }

            case "GR_ALLOC_CALLBACKS":
                {
                    rPropObj = new GR_ALLOC_CALLBACKS(inParentNode);
                    break;
                }

            case "GR_DEVICE_QUEUE_CREATE_INFO":
                {
                    rPropObj = new GR_DEVICE_QUEUE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DEVICE_CREATE_INFO":
                {
                    rPropObj = new GR_DEVICE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_PHYSICAL_GPU_QUEUE_PROPERTIES":
                {
                    rPropObj = new GR_PHYSICAL_GPU_QUEUE_PROPERTIES(inParentNode);
                    break;
                }

            case "GR_PHYSICAL_GPU_MEMORY_PROPERTIES":
                {
                    rPropObj = new GR_PHYSICAL_GPU_MEMORY_PROPERTIES(inParentNode);
                    break;
                }

            case "GR_PHYSICAL_GPU_IMAGE_PROPERTIES":
                {
                    rPropObj = new GR_PHYSICAL_GPU_IMAGE_PROPERTIES(inParentNode);
                    break;
                }

            case "GR_MEMORY_HEAP_PROPERTIES":
                {
                    rPropObj = new GR_MEMORY_HEAP_PROPERTIES(inParentNode);
                    break;
                }

            case "GR_PARENT_DEVICE":
                {
                    rPropObj = new GR_PARENT_DEVICE(inParentNode);
                    break;
                }

            case "GR_MEMORY_ALLOC_INFO":
                {
                    rPropObj = new GR_MEMORY_ALLOC_INFO(inParentNode);
                    break;
                }

            case "GR_MEMORY_OPEN_INFO":
                {
                    rPropObj = new GR_MEMORY_OPEN_INFO(inParentNode);
                    break;
                }

            case "GR_PEER_MEMORY_OPEN_INFO":
                {
                    rPropObj = new GR_PEER_MEMORY_OPEN_INFO(inParentNode);
                    break;
                }

            case "GR_VIRTUAL_MEMORY_REMAP_RANGE":
                {
                    rPropObj = new GR_VIRTUAL_MEMORY_REMAP_RANGE(inParentNode);
                    break;
                }

            case "GR_MEMORY_REQUIREMENTS":
                {
                    rPropObj = new GR_MEMORY_REQUIREMENTS(inParentNode);
                    break;
                }

            case "GR_FORMAT_PROPERTIES":
                {
                    rPropObj = new GR_FORMAT_PROPERTIES(inParentNode);
                    break;
                }

            case "GR_MEMORY_VIEW_ATTACH_INFO":
                {
                    rPropObj = new GR_MEMORY_VIEW_ATTACH_INFO(inParentNode);
                    break;
                }

            case "GR_IMAGE_VIEW_ATTACH_INFO":
                {
                    rPropObj = new GR_IMAGE_VIEW_ATTACH_INFO(inParentNode);
                    break;
                }

            case "GR_MEMORY_STATE_TRANSITION":
                {
                    rPropObj = new GR_MEMORY_STATE_TRANSITION(inParentNode);
                    break;
                }

            case "GR_IMAGE_SUBRESOURCE":
                {
                    rPropObj = new GR_IMAGE_SUBRESOURCE(inParentNode);
                    break;
                }

            case "GR_IMAGE_SUBRESOURCE_RANGE":
                {
                    rPropObj = new GR_IMAGE_SUBRESOURCE_RANGE(inParentNode);
                    break;
                }

            case "GR_IMAGE_STATE_TRANSITION":
                {
                    rPropObj = new GR_IMAGE_STATE_TRANSITION(inParentNode);
                    break;
                }

            case "GR_IMAGE_CREATE_INFO":
                {
                    rPropObj = new GR_IMAGE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_PEER_IMAGE_OPEN_INFO":
                {
                    rPropObj = new GR_PEER_IMAGE_OPEN_INFO(inParentNode);
                    break;
                }

            case "GR_SUBRESOURCE_LAYOUT":
                {
                    rPropObj = new GR_SUBRESOURCE_LAYOUT(inParentNode);
                    break;
                }

            case "GR_CHANNEL_MAPPING":
                {
                    rPropObj = new GR_CHANNEL_MAPPING(inParentNode);
                    break;
                }

            case "GR_IMAGE_VIEW_CREATE_INFO":
                {
                    rPropObj = new GR_IMAGE_VIEW_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_COLOR_TARGET_VIEW_CREATE_INFO":
                {
                    rPropObj = new GR_COLOR_TARGET_VIEW_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DEPTH_STENCIL_VIEW_CREATE_INFO":
                {
                    rPropObj = new GR_DEPTH_STENCIL_VIEW_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_COLOR_TARGET_BIND_INFO":
                {
                    rPropObj = new GR_COLOR_TARGET_BIND_INFO(inParentNode);
                    break;
                }

            case "GR_DEPTH_STENCIL_BIND_INFO":
                {
                    rPropObj = new GR_DEPTH_STENCIL_BIND_INFO(inParentNode);
                    break;
                }

            case "GR_MEMORY_COPY":
                {
                    rPropObj = new GR_MEMORY_COPY(inParentNode);
                    break;
                }

            case "GR_IMAGE_COPY":
                {
                    rPropObj = new GR_IMAGE_COPY(inParentNode);
                    break;
                }

            case "GR_MEMORY_IMAGE_COPY":
                {
                    rPropObj = new GR_MEMORY_IMAGE_COPY(inParentNode);
                    break;
                }

            case "GR_IMAGE_RESOLVE":
                {
                    rPropObj = new GR_IMAGE_RESOLVE(inParentNode);
                    break;
                }

            case "GR_SHADER_CREATE_INFO":
                {
                    rPropObj = new GR_SHADER_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DESCRIPTOR_SET_MAPPING":
                {
                    rPropObj = new GR_DESCRIPTOR_SET_MAPPING(inParentNode);
                    break;
                }

            case "GR_LINK_CONST_BUFFER":
                {
                    rPropObj = new GR_LINK_CONST_BUFFER(inParentNode);
                    break;
                }

            case "GR_DYNAMIC_MEMORY_VIEW_SLOT_INFO":
                {
                    rPropObj = new GR_DYNAMIC_MEMORY_VIEW_SLOT_INFO(inParentNode);
                    break;
                }

            case "GR_PIPELINE_SHADER":
                {
                    rPropObj = new GR_PIPELINE_SHADER(inParentNode);
                    break;
                }

            case "GR_COMPUTE_PIPELINE_CREATE_INFO":
                {
                    rPropObj = new GR_COMPUTE_PIPELINE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_PIPELINE_IA_STATE":
                {
                    rPropObj = new GR_PIPELINE_IA_STATE(inParentNode);
                    break;
                }

            case "GR_PIPELINE_TESS_STATE":
                {
                    rPropObj = new GR_PIPELINE_TESS_STATE(inParentNode);
                    break;
                }

            case "GR_PIPELINE_RS_STATE":
                {
                    rPropObj = new GR_PIPELINE_RS_STATE(inParentNode);
                    break;
                }

            case "GR_PIPELINE_CB_TARGET_STATE":
                {
                    rPropObj = new GR_PIPELINE_CB_TARGET_STATE(inParentNode);
                    break;
                }

            case "GR_PIPELINE_CB_STATE":
                {
                    rPropObj = new GR_PIPELINE_CB_STATE(inParentNode);
                    break;
                }

            case "GR_PIPELINE_DB_STATE":
                {
                    rPropObj = new GR_PIPELINE_DB_STATE(inParentNode);
                    break;
                }

            case "GR_GRAPHICS_PIPELINE_CREATE_INFO":
                {
                    rPropObj = new GR_GRAPHICS_PIPELINE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_SAMPLER_CREATE_INFO":
                {
                    rPropObj = new GR_SAMPLER_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DESCRIPTOR_SET_CREATE_INFO":
                {
                    rPropObj = new GR_DESCRIPTOR_SET_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DESCRIPTOR_SET_ATTACH_INFO":
                {
                    rPropObj = new GR_DESCRIPTOR_SET_ATTACH_INFO(inParentNode);
                    break;
                }

            case "GR_VIEWPORT_STATE_CREATE_INFO":
                {
                    rPropObj = new GR_VIEWPORT_STATE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_RASTER_STATE_CREATE_INFO":
                {
                    rPropObj = new GR_RASTER_STATE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_MSAA_STATE_CREATE_INFO":
                {
                    rPropObj = new GR_MSAA_STATE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_COLOR_TARGET_BLEND_STATE":
                {
                    rPropObj = new GR_COLOR_TARGET_BLEND_STATE(inParentNode);
                    break;
                }

            case "GR_COLOR_BLEND_STATE_CREATE_INFO":
                {
                    rPropObj = new GR_COLOR_BLEND_STATE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DEPTH_STENCIL_OP":
                {
                    rPropObj = new GR_DEPTH_STENCIL_OP(inParentNode);
                    break;
                }

            case "GR_DEPTH_STENCIL_STATE_CREATE_INFO":
                {
                    rPropObj = new GR_DEPTH_STENCIL_STATE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_CMD_BUFFER_CREATE_INFO":
                {
                    rPropObj = new GR_CMD_BUFFER_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_MEMORY_REF":
                {
                    rPropObj = new GR_MEMORY_REF(inParentNode);
                    break;
                }

            case "GR_EVENT_CREATE_INFO":
                {
                    rPropObj = new GR_EVENT_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_FENCE_CREATE_INFO":
                {
                    rPropObj = new GR_FENCE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_QUEUE_SEMAPHORE_CREATE_INFO":
                {
                    rPropObj = new GR_QUEUE_SEMAPHORE_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_QUEUE_SEMAPHORE_OPEN_INFO":
                {
                    rPropObj = new GR_QUEUE_SEMAPHORE_OPEN_INFO(inParentNode);
                    break;
                }

            case "GR_PIPELINE_STATISTICS_DATA":
                {
                    rPropObj = new GR_PIPELINE_STATISTICS_DATA(inParentNode);
                    break;
                }

            case "GR_QUERY_POOL_CREATE_INFO":
                {
                    rPropObj = new GR_QUERY_POOL_CREATE_INFO(inParentNode);
                    break;
                }

            case "GR_DRAW_INDIRECT_ARG":
                {
                    rPropObj = new GR_DRAW_INDIRECT_ARG(inParentNode);
                    break;
                }

            case "GR_DRAW_INDEXED_INDIRECT_ARG":
                {
                    rPropObj = new GR_DRAW_INDEXED_INDIRECT_ARG(inParentNode);
                    break;
                }

            case "GR_DISPATCH_INDIRECT_ARG":
                {
                    rPropObj = new GR_DISPATCH_INDIRECT_ARG(inParentNode);
                    break;
                }
        }

        // Either the newly constructed object, or null when inWrapperType matched none of the
        // cases above.
        return rPropObj;
    }
}


/// <summary>
/// ExpandableObjectConverter makes a property grid show this object as an expandable node whose
/// public properties become child rows; the other classes use it the same way.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_FORMAT : XMLParse
{
    /// <summary>
    /// Both format parts are stored as strings, as extracted, with no conversion to numbers or
    /// enums here.
    /// </summary>
    public GR_FORMAT(XmlNode inParentNode)
    {
        channelFormat = ExtractString(inParentNode, "./*[@name='channelFormat']");
        numericFormat = ExtractString(inParentNode, "./*[@name='numericFormat']");
    }

    /// <summary>
    /// The private setter means the value can only be assigned inside this class, in practice by
    /// the constructor, so the object is read-only to other code.
    /// </summary>
    public string channelFormat { get; private set; }
    public string numericFormat { get; private set; }
}

/// <summary>
/// Offsets are signed Int32, so negative coordinates can be held, unlike the UInt32 counts and
/// sizes used by the GPU property classes.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_OFFSET2D : XMLParse
{
    public GR_OFFSET2D(XmlNode inParentNode)
    {
        // x and y are looked up separately by name, so the order of the children in the XML does
        // not matter.
        x = ExtractInt32(inParentNode, "./*[@name='x']");
        y = ExtractInt32(inParentNode, "./*[@name='y']");
    }

    public Int32 x { get; private set; }
    public Int32 y { get; private set; }
}

/// <summary>
/// The same pattern as GR_OFFSET2D with a third, z, lookup; all three are signed Int32.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_OFFSET3D : XMLParse
{
    public GR_OFFSET3D(XmlNode inParentNode)
    {
        x = ExtractInt32(inParentNode, "./*[@name='x']");
        y = ExtractInt32(inParentNode, "./*[@name='y']");
        z = ExtractInt32(inParentNode, "./*[@name='z']");
    }

    public Int32 x { get; private set; }
    public Int32 y { get; private set; }
    public Int32 z { get; private set; }
}

/// <summary>
/// Width and height are stored as signed Int32 here, while GR_VIEWPORT keeps its width and height
/// as float.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_EXTENT2D : XMLParse
{
    public GR_EXTENT2D(XmlNode inParentNode)
    {
        width = ExtractInt32(inParentNode, "./*[@name='width']");
        height = ExtractInt32(inParentNode, "./*[@name='height']");
    }

    public Int32 width { get; private set; }
    public Int32 height { get; private set; }
}

/// <summary>
/// The same lookups as GR_EXTENT2D plus depth, each read independently by its name attribute.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_EXTENT3D : XMLParse
{
    public GR_EXTENT3D(XmlNode inParentNode)
    {
        width = ExtractInt32(inParentNode, "./*[@name='width']");
        height = ExtractInt32(inParentNode, "./*[@name='height']");
        depth = ExtractInt32(inParentNode, "./*[@name='depth']");
    }

    public Int32 width { get; private set; }
    public Int32 height { get; private set; }
    public Int32 depth { get; private set; }
}

/// <summary>
/// All six values go through ExtractFloat and are held as single-precision float, so fractional
/// origins and depth ranges keep their fractions.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_VIEWPORT : XMLParse
{
    public GR_VIEWPORT(XmlNode inParentNode)
    {
        // Origin, size and the minDepth/maxDepth pair are read independently; no check is made
        // here that minDepth is at most maxDepth or that sizes are positive.
        originX = ExtractFloat(inParentNode, "./*[@name='originX']");
        originY = ExtractFloat(inParentNode, "./*[@name='originY']");
        width = ExtractFloat(inParentNode, "./*[@name='width']");
        height = ExtractFloat(inParentNode, "./*[@name='height']");
        minDepth = ExtractFloat(inParentNode, "./*[@name='minDepth']");
        maxDepth = ExtractFloat(inParentNode, "./*[@name='maxDepth']");
    }

    public float originX { get; private set; }
    public float originY { get; private set; }
    public float width { get; private set; }
    public float height { get; private set; }
    public float minDepth { get; private set; }
    public float maxDepth { get; private set; }
}

/// <summary>
/// Holds two nested objects instead of flat values, so a property grid shows offset and extent as
/// their own expandable sub-nodes.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_RECT : XMLParse
{
    /// <summary>
    /// Descends one level for each part. For a node such as &lt;r&gt;&lt;s name="offset"&gt;&lt;i
    /// name="x"/&gt;&lt;i name="y"/&gt;&lt;/s&gt;&lt;s name="extent"&gt;…&lt;/s&gt;&lt;/r&gt;, the
    /// offset child becomes the parent that GR_OFFSET2D searches, so x and y are read from under
    /// it, not from inParentNode.
    /// </summary>
    public GR_RECT(XmlNode inParentNode)
    {
        // SelectSingleNode returns the first direct child whose name attribute is offset, or null
        // when there is none; that result is passed on as is.
        XmlNode valueNode = inParentNode.SelectSingleNode("./*[@name='offset']");
        offset = new GR_OFFSET2D(valueNode);
        // Looked up the same way as offset, independently of it, so the two children may appear in
        // either order.
        XmlNode extentNode = inParentNode.SelectSingleNode("./*[@name='extent']");
        extent = new GR_EXTENT2D(extentNode);
    }

    public GR_OFFSET2D offset { get; private set; }
    public GR_EXTENT2D extent { get; private set; }
}

/// <summary>
/// Mixes widths by field: the versions, ids and most limits are UInt32; reserved,
/// maxInlineMemoryUpdateSize and timestampFrequency are UInt64; gpuType and gpuName are strings;
/// multiColorTargetClears is a bool.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PHYSICAL_GPU_PROPERTIES : XMLParse
{
    public GR_PHYSICAL_GPU_PROPERTIES(XmlNode inParentNode)
    {
        // Version numbers are kept as the raw UInt32 values; nothing here splits them into parts.
        apiVersion = ExtractUInt32(inParentNode, "./*[@name='apiVersion']");
        driverVersion = ExtractUInt32(inParentNode, "./*[@name='driverVersion']");
        vendorId = ExtractUInt32(inParentNode, "./*[@name='vendorId']");
        deviceId = ExtractUInt32(inParentNode, "./*[@name='deviceId']");
        gpuType = ExtractString(inParentNode, "./*[@name='gpuType']");
        gpuName = ExtractString(inParentNode, "./*[@name='gpuName']");
        maxMemRefsPerSubmission = ExtractUInt32(inParentNode, "./*[@name='maxMemRefsPerSubmission']");
        reserved = ExtractUInt64(inParentNode, "./*[@name='reserved']");
        maxInlineMemoryUpdateSize = ExtractUInt64(inParentNode, "./*[@name='maxInlineMemoryUpdateSize']");
        maxBoundDescriptorSets = ExtractUInt32(inParentNode, "./*[@name='maxBoundDescriptorSets']");
        maxThreadGroupSize = ExtractUInt32(inParentNode, "./*[@name='maxThreadGroupSize']");
        // timestampFrequency is read as UInt64 because it is declared with that width; a value
        // beyond the UInt32 range still fits.
        timestampFrequency = ExtractUInt64(inParentNode, "./*[@name='timestampFrequency']");
        multiColorTargetClears = ExtractBool(inParentNode, "./*[@name='multiColorTargetClears']");
    }

    public UInt32 apiVersion { get; private set; }
    public UInt32 driverVersion { get; private set; }
    public UInt32 vendorId { get; private set; }
    public UInt32 deviceId { get; private set; }
    public string gpuType { get; private set; }
    public string gpuName { get; private set; }
    public UInt32 maxMemRefsPerSubmission { get; private set; }
    public UInt64 reserved { get; private set; }
    public UInt64 maxInlineMemoryUpdateSize { get; private set; }
    public UInt32 maxBoundDescriptorSets { get; private set; }
    public UInt32 maxThreadGroupSize { get; private set; }
    public UInt64 timestampFrequency { get; private set; }
    public bool multiColorTargetClears { get; private set; }
}

/// <summary>
/// Every rate is read through ExtractFloat and kept as float; no derived figure, such as a clock
/// times a per-clock rate, is computed here.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PHYSICAL_GPU_PERFORMANCE : XMLParse
{
    public GR_PHYSICAL_GPU_PERFORMANCE(XmlNode inParentNode)
    {
        maxGpuClock = ExtractFloat(inParentNode, "./*[@name='maxGpuClock']");
        aluPerClock = ExtractFloat(inParentNode, "./*[@name='aluPerClock']");
        texPerClock = ExtractFloat(inParentNode, "./*[@name='texPerClock']");
        primsPerClock = ExtractFloat(inParentNode, "./*[@name='primsPerClock']");
        pixelsPerClock = ExtractFloat(inParentNode, "./*[@name='pixelsPerClock']");
    }

    public float maxGpuClock { get; private set; }
    public float aluPerClock { get; private set; }
    public float texPerClock { get; private set; }
    public float primsPerClock { get; private set; }
    public float pixelsPerClock { get; private set; }
}

/// <summary>
/// The flags are kept as one string, as extracted, and are not split into separate bits or values
/// here.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_GPU_COMPATIBILITY_INFO : XMLParse
{
    public GR_GPU_COMPATIBILITY_INFO(XmlNode inParentNode)
    {
        compatibilityFlags = ExtractString(inParentNode, "./*[@name='compatibilityFlags']");
    }

    public string compatibilityFlags { get; private set; }
}

/// <summary>
/// The two names are strings and the three versions raw UInt32 values, each read by its own name
/// attribute.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_APPLICATION_INFO : XMLParse
{
    public GR_APPLICATION_INFO(XmlNode inParentNode)
    {
        pAppName = ExtractString(inParentNode, "./*[@name='pAppName']");
        appVersion = ExtractUInt32(inParentNode, "./*[@name='appVersion']");
        pEngineName = ExtractString(inParentNode, "./*[@name='pEngineName']");
        engineVersion = ExtractUInt32(inParentNode, "./*[@name='engineVersion']");
        apiVersion = ExtractUInt32(inParentNode, "./*[@name='apiVersion']");
    }

    public string pAppName { get; private set; }
    public UInt32 appVersion { get; private set; }
    public string pEngineName { get; private set; }
    public UInt32 engineVersion { get; private set; }
    public UInt32 apiVersion { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_ALLOC_CALLBACKS : XMLParse
{
    /// <summary>
    /// The constructor takes the node but reads nothing from it, so the object exposes no
    /// properties of its own and looks the same for any input node.
    /// </summary>
    public GR_ALLOC_CALLBACKS(XmlNode inParentNode)
    {

    }
}

/// <summary>
/// Built either directly by the factory or by GR_DEVICE_CREATE_INFO once per requested-queue child;
/// both paths read the same two fields.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DEVICE_QUEUE_CREATE_INFO : XMLParse
{
    public GR_DEVICE_QUEUE_CREATE_INFO(XmlNode inParentNode)
    {
        queueType = ExtractString(inParentNode, "./*[@name='queueType']");
        queueCount = ExtractUInt32(inParentNode, "./*[@name='queueCount']");
    }

    public string queueType { get; private set; }
    public UInt32 queueCount { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DEVICE_CREATE_INFO : XMLParse
{
    /// <summary>
    /// Reads flat fields by name attribute as elsewhere, but gathers the requested queues by
    /// element tag into a list of nested GR_DEVICE_QUEUE_CREATE_INFO objects.
    /// </summary>
    public GR_DEVICE_CREATE_INFO(XmlNode inParentNode)
    {
        // queueRecordCount is stored exactly as read and is not used to size or check the list
        // below; with three matching children and a count of 2, the list still holds three
        // entries.
        queueRecordCount = ExtractUInt32(inParentNode, "./*[@name='queueRecordCount']");
        // The list is created before the loop, so pRequestedQueues is never null; with no matching
        // children it yields an empty array.
        _pRequestedQueues = new List<GR_DEVICE_QUEUE_CREATE_INFO>();

        // Unlike the other lookups, this path matches direct children by element tag
        // GR_DEVICE_QUEUE_CREATE_INFO, not by name attribute, and SelectNodes returns them in
        // document order.
        foreach (XmlNode i in inParentNode.SelectNodes("GR_DEVICE_QUEUE_CREATE_INFO"))
        {
            // Each matching child element is itself the parent node for the nested constructor,
            // which then reads queueType and queueCount from that child's own children.
            _pRequestedQueues.Add(new GR_DEVICE_QUEUE_CREATE_INFO(i));
        }

        extensionCount = ExtractUInt32(inParentNode, "./*[@name='extensionCount']");
        // The extension names are held in one string, not a list, and are not matched against
        // extensionCount.
        ppEnabledExtensionNames = ExtractString(inParentNode, "./*[@name='ppEnabledExtensionNames']");
        maxValidationLevel = ExtractString(inParentNode, "./*[@name='maxValidationLevel']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }

    /// <summary>
    /// Backing store for pRequestedQueues, filled only in the constructor.
    /// </summary>
    private List<GR_DEVICE_QUEUE_CREATE_INFO> _pRequestedQueues;

    public UInt32 queueRecordCount { get; private set; }
    /// <summary>
    /// ToArray builds a new array on each read: callers can change the returned array without
    /// touching the stored list, but each access allocates a copy.
    /// </summary>
    public GR_DEVICE_QUEUE_CREATE_INFO[] pRequestedQueues { get { return _pRequestedQueues.ToArray(); } }
    public UInt32 extensionCount { get; private set; }
    public string ppEnabledExtensionNames { get; private set; }
    public string maxValidationLevel { get; private set; }
    public string flags { get; private set; }
}

/// <summary>
/// Shares the queueType and queueCount lookups with GR_DEVICE_QUEUE_CREATE_INFO and adds
/// maxAtomicCounters and the supportsTimestamps bool.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PHYSICAL_GPU_QUEUE_PROPERTIES : XMLParse
{
    public GR_PHYSICAL_GPU_QUEUE_PROPERTIES(XmlNode inParentNode)
    {
        queueType = ExtractString(inParentNode, "./*[@name='queueType']");
        queueCount = ExtractUInt32(inParentNode, "./*[@name='queueCount']");
        maxAtomicCounters = ExtractUInt32(inParentNode, "./*[@name='maxAtomicCounters']");
        supportsTimestamps = ExtractBool(inParentNode, "./*[@name='supportsTimestamps']");
    }

    public string queueType { get; private set; }
    public UInt32 queueCount { get; private set; }
    public UInt32 maxAtomicCounters { get; private set; }
    public bool supportsTimestamps { get; private set; }
}

/// <summary>
/// The three sizes are UInt64, while flags is kept as a string and not decoded into separate bits.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PHYSICAL_GPU_MEMORY_PROPERTIES : XMLParse
{
    public GR_PHYSICAL_GPU_MEMORY_PROPERTIES(XmlNode inParentNode)
    {
        flags = ExtractString(inParentNode, "./*[@name='flags']");
        virtualMemPageSize = ExtractUInt64(inParentNode, "./*[@name='virtualMemPageSize']");
        maxVirtualMemSize = ExtractUInt64(inParentNode, "./*[@name='maxVirtualMemSize']");
        maxPhysicalMemSize = ExtractUInt64(inParentNode, "./*[@name='maxPhysicalMemSize']");
    }

    public string flags { get; private set; }
    public UInt64 virtualMemPageSize { get; private set; }
    public UInt64 maxVirtualMemSize { get; private set; }
    public UInt64 maxPhysicalMemSize { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PHYSICAL_GPU_IMAGE_PROPERTIES : XMLParse
{
    /// <summary>
    /// Most limits are UInt32; only maxMemoryAlignment is UInt64. reserved1 and reserved2 are read
    /// and exposed like any other field, and flags stays a string.
    /// </summary>
    public GR_PHYSICAL_GPU_IMAGE_PROPERTIES(XmlNode inParentNode)
    {
        maxSliceWidth = ExtractUInt32(inParentNode, "./*[@name='maxSliceWidth']");
        maxSliceHeight = ExtractUInt32(inParentNode, "./*[@name='maxSliceHeight']");
        maxDepth = ExtractUInt32(inParentNode, "./*[@name='maxDepth']");
        maxArraySlices = ExtractUInt32(inParentNode, "./*[@name='maxArraySlices']");
        reserved1 = ExtractUInt32(inParentNode, "./*[@name='reserved1']");
        reserved2 = ExtractUInt32(inParentNode, "./*[@name='reserved2']");
        maxMemoryAlignment = ExtractUInt64(inParentNode, "./*[@name='maxMemoryAlignment']");
        sparseImageSupportLevel = ExtractUInt32(inParentNode, "./*[@name='sparseImageSupportLevel']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }

    public UInt32 maxSliceWidth { get; private set; }
    public UInt32 maxSliceHeight { get; private set; }
    public UInt32 maxDepth { get; private set; }
    public UInt32 maxArraySlices { get; private set; }
    public UInt32 reserved1 { get; private set; }
    public UInt32 reserved2 { get; private set; }
    public UInt64 maxMemoryAlignment { get; private set; }
    public UInt32 sparseImageSupportLevel { get; private set; }
    public string flags { get; private set; }
}

/// <summary>
/// Heap size and page size are UInt64, the memory type and flags are strings, and the four
/// performance ratings are floats; the ratings are not compared with or scaled against each other
/// here.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_HEAP_PROPERTIES : XMLParse
{
    public GR_MEMORY_HEAP_PROPERTIES(XmlNode inParentNode)
    {
        heapMemoryType = ExtractString(inParentNode, "./*[@name='heapMemoryType']");
        heapSize = ExtractUInt64(inParentNode, "./*[@name='heapSize']");
        pageSize = ExtractUInt64(inParentNode, "./*[@name='pageSize']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
        gpuReadPerfRating = ExtractFloat(inParentNode, "./*[@name='gpuReadPerfRating']");
        gpuWritePerfRating = ExtractFloat(inParentNode, "./*[@name='gpuWritePerfRating']");
        cpuReadPerfRating = ExtractFloat(inParentNode, "./*[@name='cpuReadPerfRating']");
        cpuWritePerfRating = ExtractFloat(inParentNode, "./*[@name='cpuWritePerfRating']");
    }

    public string heapMemoryType { get; private set; }
    public UInt64 heapSize { get; private set; }
    public UInt64 pageSize { get; private set; }
    public string flags { get; private set; }
    public float gpuReadPerfRating { get; private set; }
    public float gpuWritePerfRating { get; private set; }
    public float cpuReadPerfRating { get; private set; }
    public float cpuWritePerfRating { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PARENT_DEVICE : XMLParse
{
    /// <summary>
    /// The device is held as the extracted string, not as a reference to another object, so nothing
    /// here links it to a device object elsewhere.
    /// </summary>
    public GR_PARENT_DEVICE(XmlNode inParentNode)
    {
        device = ExtractString(inParentNode, "./*[@name='device']");
    }

    public string device { get; private set; }
}

/// <summary>
/// Sizes are UInt64, heapCount and heaps are single UInt32 values, and flags and memPriority are
/// strings.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_ALLOC_INFO : XMLParse
{
    public GR_MEMORY_ALLOC_INFO(XmlNode inParentNode)
    {
        size = ExtractUInt64(inParentNode, "./*[@name='size']");
        alignment = ExtractUInt64(inParentNode, "./*[@name='alignment']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
        heapCount = ExtractUInt32(inParentNode, "./*[@name='heapCount']");
        // heaps is read as one UInt32, separately from heapCount; no list of heaps is built from
        // it.
        heaps = ExtractUInt32(inParentNode, "./*[@name='heaps']");
        memPriority = ExtractString(inParentNode, "./*[@name='memPriority']");
    }

    public UInt64 size { get; private set; }
    public UInt64 alignment { get; private set; }
    public string flags { get; private set; }
    public UInt32 heapCount { get; private set; }
    public UInt32 heaps { get; private set; }
    public string memPriority { get; private set; }
}

/// <summary>
/// sharedMem is held as a string, so it is shown as extracted, not resolved to another object.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MEMORY_OPEN_INFO : XMLParse
{
    public GR_MEMORY_OPEN_INFO(XmlNode inParentNode)
    {
        sharedMem = ExtractString(inParentNode, "./*[@name='sharedMem']");
    }

    public string sharedMem { get; private set; }
}

/// <summary>
/// originalMem is held as a string in the same way as sharedMem in GR_MEMORY_OPEN_INFO.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PEER_MEMORY_OPEN_INFO : XMLParse
{
    public GR_PEER_MEMORY_OPEN_INFO(XmlNode inParentNode)
    {
        originalMem = ExtractString(inParentNode, "./*[@name='originalMem']");
    }

    public string originalMem { get; private set; }
}

/// <summary>
/// Both memory objects are strings, and the start pages and page count are UInt64. No derived
/// value, such as an end page, is computed; a range with virtualStartPage 4 and pageCount 3 is
/// stored as those two numbers.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_VIRTUAL_MEMORY_REMAP_RANGE : XMLParse
{
    public GR_VIRTUAL_MEMORY_REMAP_RANGE(XmlNode inParentNode)
    {
        // The five fields are read independently by name attribute, so the virtual and real halves
        // need not appear in any order in the XML.
        virtualMem = ExtractString(inParentNode, "./*[@name='virtualMem']");
        virtualStartPage = ExtractUInt64(inParentNode, "./*[@name='virtualStartPage']");
        realMem = ExtractString(inParentNode, "./*[@name='realMem']");
        realStartPage = ExtractUInt64(inParentNode, "./*[@name='realStartPage']");
        pageCount = ExtractUInt64(inParentNode, "./*[@name='pageCount']");
    }

    public string virtualMem { get; private set; }
    public UInt64 virtualStartPage { get; private set; }
    public string realMem { get; private set; }
    public UInt64 realStartPage { get; private set; }
    public UInt64 pageCount { get; private set; }
}
