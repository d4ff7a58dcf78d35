/*
 * Each debug command recorded in XML becomes a read-only object that a property grid can expand.
 * Each constructor takes the command's XML element and fills its properties once. Scalar fields
 * come from child elements picked by their name attribute, and nested references go to
 * GR_DBG_OBJECT_REF. Where a command carries an array, the count field and the array are read
 * separately. The list gets one entry per child element whose tag names the item type, so its
 * length comes from the XML rather than from the count. The classes share no state.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// ExpandableObjectConverter lets a PropertyGrid show this object's properties, including nested
/// references and arrays, as expandable rows.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_COPY_IMAGE : XMLParse
{
    /// <summary>
    /// Built from the first child whose name attribute is srcImage; SelectSingleNode yields null
    /// when there is none, and that null is passed as is to GR_DBG_OBJECT_REF.
    /// </summary>
    public GR_DBG_OBJECT_REF srcImage { get; private set; }
    public GR_DBG_OBJECT_REF destImage { get; private set; }
    public uint regionCount { get; private set; }
    /// <summary>
    /// Backing list, filled only in the constructor; callers reach it only through regions.
    /// </summary>
    private List<GR_IMAGE_COPY> _regions;
    /// <summary>
    /// ToArray copies the list on every read, so changing the returned array does not change the
    /// parsed regions, though the GR_IMAGE_COPY items themselves are shared.
    /// </summary>
    public GR_IMAGE_COPY[] regions { get { return _regions.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_COPY_IMAGE(XmlNode inParentNode)
    {
        XmlNode srcImageNode = inParentNode.SelectSingleNode("./*[@name='srcImage']");
        srcImage = new GR_DBG_OBJECT_REF(srcImageNode);
        XmlNode destImageNode = inParentNode.SelectSingleNode("./*[@name='destImage']");
        destImage = new GR_DBG_OBJECT_REF(destImageNode);
        // regionCount is stored as recorded; it is neither compared with the list below nor used
        // to size it.
        regionCount = this.ExtractUInt32(inParentNode, "./*[@name='regionCount']");

        _regions = new List<GR_IMAGE_COPY>();
        // Matches direct child elements whose tag is GR_IMAGE_COPY, in document order, and
        // SelectNodes gives an empty list when there are none, so regions becomes an empty array
        // rather than null. For example, a node with three such children yields three regions even
        // if regionCount reads 2.
        foreach (XmlNode regionsNode in inParentNode.SelectNodes("GR_IMAGE_COPY"))
        {
            _regions.Add(new GR_IMAGE_COPY(regionsNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_COPY_MEMORY_TO_IMAGE : XMLParse
{
    /// <summary>
    /// The source memory is kept only as text, unlike destImage, which becomes a GR_DBG_OBJECT_REF.
    /// </summary>
    public string srcMem { get; private set; }
    public GR_DBG_OBJECT_REF destImage { get; private set; }
    public uint regionCount { get; private set; }
    private List<GR_MEMORY_IMAGE_COPY> _regions;
    public GR_MEMORY_IMAGE_COPY[] regions { get { return _regions.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_COPY_MEMORY_TO_IMAGE(XmlNode inParentNode)
    {
        srcMem = this.ExtractString(inParentNode, "./*[@name='srcMem']");
        XmlNode destImageNode = inParentNode.SelectSingleNode("./*[@name='destImage']");
        destImage = new GR_DBG_OBJECT_REF(destImageNode);
        regionCount = this.ExtractUInt32(inParentNode, "./*[@name='regionCount']");

        _regions = new List<GR_MEMORY_IMAGE_COPY>();
        // Items are GR_MEMORY_IMAGE_COPY children, the same element type the image-to-memory
        // command reads below.
        foreach (XmlNode regionsNode in inParentNode.SelectNodes("GR_MEMORY_IMAGE_COPY"))
        {
            _regions.Add(new GR_MEMORY_IMAGE_COPY(regionsNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_COPY_IMAGE_TO_MEMORY : XMLParse
{
    public GR_DBG_OBJECT_REF srcImage { get; private set; }
    public string destMem { get; private set; }
    public uint regionCount { get; private set; }
    private List<GR_MEMORY_IMAGE_COPY> _regions;
    public GR_MEMORY_IMAGE_COPY[] regions { get { return _regions.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_COPY_IMAGE_TO_MEMORY(XmlNode inParentNode)
    {
        XmlNode srcImageNode = inParentNode.SelectSingleNode("./*[@name='srcImage']");
        srcImage = new GR_DBG_OBJECT_REF(srcImageNode);
        // destMem stays text, so the memory target is not turned into an object reference.
        destMem = this.ExtractString(inParentNode, "./*[@name='destMem']");
        regionCount = this.ExtractUInt32(inParentNode, "./*[@name='regionCount']");

        _regions = new List<GR_MEMORY_IMAGE_COPY>();
        foreach (XmlNode regionsNode in inParentNode.SelectNodes("GR_MEMORY_IMAGE_COPY"))
        {
            _regions.Add(new GR_MEMORY_IMAGE_COPY(regionsNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_CLONE_IMAGE_DATA : XMLParse
{
    public GR_DBG_OBJECT_REF srcImage { get; private set; }
    /// <summary>
    /// Image states are kept as strings and are not parsed into a type.
    /// </summary>
    public string srcImageState { get; private set; }
    public GR_DBG_OBJECT_REF destImage { get; private set; }
    public string destImageState { get; private set; }
    
    /// <summary>
    /// Unlike the copy commands, this one has no array; it reads four named children and nothing
    /// else.
    /// </summary>
    public GR_DBG_OP_DATA_CMD_CLONE_IMAGE_DATA(XmlNode inParentNode)
    {
        XmlNode srcImageNode = inParentNode.SelectSingleNode("./*[@name='srcImage']");
        srcImage = new GR_DBG_OBJECT_REF(srcImageNode);
        srcImageState = this.ExtractString(inParentNode, "./*[@name='srcImageState']");
        XmlNode destImageNode = inParentNode.SelectSingleNode("./*[@name='destImage']");
        destImage = new GR_DBG_OBJECT_REF(destImageNode);
        destImageState = this.ExtractString(inParentNode, "./*[@name='destImageState']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_UPDATE_MEMORY : XMLParse
{
    public string destMem { get; private set; }
    public UInt64 destOffset { get; private set; }
    public UInt64 dataSize { get; private set; }
    /// <summary>
    /// data is a single 32-bit value from the child named data, while dataSize is a separate 64-bit
    /// field; the two are not checked against each other.
    /// </summary>
    public uint data { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_UPDATE_MEMORY(XmlNode inParentNode)
    {
        destMem = this.ExtractString(inParentNode, "./*[@name='destMem']");
        destOffset = this.ExtractUInt64(inParentNode, "./*[@name='destOffset']");
        dataSize = this.ExtractUInt64(inParentNode, "./*[@name='dataSize']");
        data = this.ExtractUInt32(inParentNode, "./*[@name='data']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_FILL_MEMORY : XMLParse
{
    public string destMem { get; private set; }
    public UInt64 destOffset { get; private set; }
    public UInt64 fillSize { get; private set; }
    /// <summary>
    /// The fill value is one 32-bit word, while fillSize and destOffset are 64-bit.
    /// </summary>
    public uint data { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_FILL_MEMORY(XmlNode inParentNode)
    {
        destMem = this.ExtractString(inParentNode, "./*[@name='destMem']");
        destOffset = this.ExtractUInt64(inParentNode, "./*[@name='destOffset']");
        fillSize = this.ExtractUInt64(inParentNode, "./*[@name='fillSize']");
        data = this.ExtractUInt32(inParentNode, "./*[@name='data']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE : XMLParse
{
    public GR_DBG_OBJECT_REF image { get; private set; }
    /// <summary>
    /// Read as a single float from the child named color; the RAW variant below reads the same
    /// child name as a uint.
    /// </summary>
    public float color { get; private set; }
    public uint rangeCount { get; private set; }
    private List<GR_IMAGE_SUBRESOURCE_RANGE> _ranges;
    public GR_IMAGE_SUBRESOURCE_RANGE[] ranges { get { return _ranges.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE(XmlNode inParentNode)
    {
        XmlNode imageNode = inParentNode.SelectSingleNode("./*[@name='image']");
        image = new GR_DBG_OBJECT_REF(imageNode);
        color = this.ExtractFloat(inParentNode, "./*[@name='color']");
        rangeCount = this.ExtractUInt32(inParentNode, "./*[@name='rangeCount']");

        _ranges = new List<GR_IMAGE_SUBRESOURCE_RANGE>();
        foreach (XmlNode rangesNode in inParentNode.SelectNodes("GR_IMAGE_SUBRESOURCE_RANGE"))
        {
            _ranges.Add(new GR_IMAGE_SUBRESOURCE_RANGE(rangesNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE_RAW : XMLParse
{
    public GR_DBG_OBJECT_REF image { get; private set; }
    /// <summary>
    /// Same layout as the float clear, except that color is parsed as an unsigned 32-bit integer.
    /// </summary>
    public uint color { get; private set; }
    public uint rangeCount { get; private set; }
    private List<GR_IMAGE_SUBRESOURCE_RANGE> _ranges;
    public GR_IMAGE_SUBRESOURCE_RANGE[] ranges { get { return _ranges.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_CLEAR_COLOR_IMAGE_RAW(XmlNode inParentNode)
    {
        XmlNode imageNode = inParentNode.SelectSingleNode("./*[@name='image']");
        image = new GR_DBG_OBJECT_REF(imageNode);
        color = this.ExtractUInt32(inParentNode, "./*[@name='color']");
        rangeCount = this.ExtractUInt32(inParentNode, "./*[@name='rangeCount']");

        _ranges = new List<GR_IMAGE_SUBRESOURCE_RANGE>();
        foreach (XmlNode rangesNode in inParentNode.SelectNodes("GR_IMAGE_SUBRESOURCE_RANGE"))
        {
            _ranges.Add(new GR_IMAGE_SUBRESOURCE_RANGE(rangesNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_CLEAR_DEPTH_STENCIL : XMLParse
{
    public GR_DBG_OBJECT_REF image { get; private set; }
    public float depth { get; private set; }
    /// <summary>
    /// Parsed through ExtractByte, so the stencil value is held in a byte.
    /// </summary>
    public byte stencil { get; private set; }
    public uint rangeCount { get; private set; }
    private List<GR_IMAGE_SUBRESOURCE_RANGE> _ranges;
    public GR_IMAGE_SUBRESOURCE_RANGE[] ranges { get { return _ranges.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_CLEAR_DEPTH_STENCIL(XmlNode inParentNode)
    {
        XmlNode imageNode = inParentNode.SelectSingleNode("./*[@name='image']");
        image = new GR_DBG_OBJECT_REF(imageNode);
        depth = this.ExtractFloat(inParentNode, "./*[@name='depth']");
        stencil = this.ExtractByte(inParentNode, "./*[@name='stencil']");
        rangeCount = this.ExtractUInt32(inParentNode, "./*[@name='rangeCount']");

        _ranges = new List<GR_IMAGE_SUBRESOURCE_RANGE>();
        foreach (XmlNode rangesNode in inParentNode.SelectNodes("GR_IMAGE_SUBRESOURCE_RANGE"))
        {
            _ranges.Add(new GR_IMAGE_SUBRESOURCE_RANGE(rangesNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_RESOLVE_IMAGE : XMLParse
{
    public GR_DBG_OBJECT_REF srcImage { get; private set; }
    public GR_DBG_OBJECT_REF destImage { get; private set; }
    /// <summary>
    /// rectCount is recorded alongside the array but does not limit how many GR_IMAGE_RESOLVE
    /// children are read.
    /// </summary>
    public uint rectCount { get; private set; }
    private List<GR_IMAGE_RESOLVE> _rects;
    public GR_IMAGE_RESOLVE[] rects { get { return _rects.ToArray(); } }
    
    public GR_DBG_OP_DATA_CMD_RESOLVE_IMAGE(XmlNode inParentNode)
    {
        XmlNode srcImageNode = inParentNode.SelectSingleNode("./*[@name='srcImage']");
        srcImage = new GR_DBG_OBJECT_REF(srcImageNode);
        XmlNode destImageNode = inParentNode.SelectSingleNode("./*[@name='destImage']");
        destImage = new GR_DBG_OBJECT_REF(destImageNode);
        rectCount = this.ExtractUInt32(inParentNode, "./*[@name='rectCount']");

        _rects = new List<GR_IMAGE_RESOLVE>();
        foreach (XmlNode rectsNode in inParentNode.SelectNodes("GR_IMAGE_RESOLVE"))
        {
            _rects.Add(new GR_IMAGE_RESOLVE(rectsNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_SET_EVENT : XMLParse
{
    /// <summary>
    /// Holds the reference built from the child whose name attribute is event.
    /// </summary>
    public GR_DBG_OBJECT_REF event3 { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_SET_EVENT(XmlNode inParentNode)
    {

        // The XPath looks up the name 'event', not the property name event3.
        XmlNode event3Node = inParentNode.SelectSingleNode("./*[@name='event']");
        event3 = new GR_DBG_OBJECT_REF(event3Node);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_RESET_EVENT : XMLParse
{
    /// <summary>
    /// Same single-field layout as the set-event command.
    /// </summary>
    public GR_DBG_OBJECT_REF event3 { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_RESET_EVENT(XmlNode inParentNode)
    {

        XmlNode event3Node = inParentNode.SelectSingleNode("./*[@name='event']");
        event3 = new GR_DBG_OBJECT_REF(event3Node);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_MEMORY_ATOMIC : XMLParse
{
    public string destMem { get; private set; }
    public UInt64 destOffset { get; private set; }
    public UInt64 srcData { get; private set; }
    /// <summary>
    /// The operation kind is stored as the text found in the XML.
    /// </summary>
    public string atomicOp { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_MEMORY_ATOMIC(XmlNode inParentNode)
    {
        destMem = this.ExtractString(inParentNode, "./*[@name='destMem']");
        destOffset = this.ExtractUInt64(inParentNode, "./*[@name='destOffset']");
        srcData = this.ExtractUInt64(inParentNode, "./*[@name='srcData']");
        atomicOp = this.ExtractString(inParentNode, "./*[@name='atomicOp']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_BEGIN_QUERY : XMLParse
{
    public GR_DBG_OBJECT_REF queryPool { get; private set; }
    public uint slot { get; private set; }
    /// <summary>
    /// flags is kept as text rather than as a numeric mask.
    /// </summary>
    public string flags { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_BEGIN_QUERY(XmlNode inParentNode)
    {
        XmlNode queryPoolNode = inParentNode.SelectSingleNode("./*[@name='queryPool']");
        queryPool = new GR_DBG_OBJECT_REF(queryPoolNode);
        slot = this.ExtractUInt32(inParentNode, "./*[@name='slot']");
        flags = this.ExtractString(inParentNode, "./*[@name='flags']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_END_QUERY : XMLParse
{
    public GR_DBG_OBJECT_REF queryPool { get; private set; }
    public uint slot { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_END_QUERY(XmlNode inParentNode)
    {
        XmlNode queryPoolNode = inParentNode.SelectSingleNode("./*[@name='queryPool']");
        queryPool = new GR_DBG_OBJECT_REF(queryPoolNode);
        slot = this.ExtractUInt32(inParentNode, "./*[@name='slot']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_RESET_QUERY_POOL : XMLParse
{
    public GR_DBG_OBJECT_REF queryPool { get; private set; }
    /// <summary>
    /// startQuery and queryCount are read as two independent uints; their sum is neither computed
    /// nor range-checked here.
    /// </summary>
    public uint startQuery { get; private set; }
    public uint queryCount { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_RESET_QUERY_POOL(XmlNode inParentNode)
    {
        XmlNode queryPoolNode = inParentNode.SelectSingleNode("./*[@name='queryPool']");
        queryPool = new GR_DBG_OBJECT_REF(queryPoolNode);
        startQuery = this.ExtractUInt32(inParentNode, "./*[@name='startQuery']");
        queryCount = this.ExtractUInt32(inParentNode, "./*[@name='queryCount']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_WRITE_TIMESTAMP : XMLParse
{
    /// <summary>
    /// The timestamp kind stays as text.
    /// </summary>
    public string timestampType { get; private set; }
    public string destMem { get; private set; }
    public UInt64 destOffset { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_WRITE_TIMESTAMP(XmlNode inParentNode)
    {
        timestampType = this.ExtractString(inParentNode, "./*[@name='timestampType']");
        destMem = this.ExtractString(inParentNode, "./*[@name='destMem']");
        destOffset = this.ExtractUInt64(inParentNode, "./*[@name='destOffset']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_INIT_ATOMIC_COUNTERS : XMLParse
{
    /// <summary>
    /// The three atomic-counter commands share pipelineBindPoint, startCounter and counterCount.
    /// Init adds one data word, load adds a source memory and offset, and save adds a destination
    /// memory and offset.
    /// </summary>
    public string pipelineBindPoint { get; private set; }
    public uint startCounter { get; private set; }
    public uint counterCount { get; private set; }
    public uint data { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_INIT_ATOMIC_COUNTERS(XmlNode inParentNode)
    {
        pipelineBindPoint = this.ExtractString(inParentNode, "./*[@name='pipelineBindPoint']");
        startCounter = this.ExtractUInt32(inParentNode, "./*[@name='startCounter']");
        counterCount = this.ExtractUInt32(inParentNode, "./*[@name='counterCount']");
        data = this.ExtractUInt32(inParentNode, "./*[@name='data']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_LOAD_ATOMIC_COUNTERS : XMLParse
{
    public string pipelineBindPoint { get; private set; }
    public uint startCounter { get; private set; }
    public uint counterCount { get; private set; }
    public string srcMem { get; private set; }
    public UInt64 srcOffset { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_LOAD_ATOMIC_COUNTERS(XmlNode inParentNode)
    {
        pipelineBindPoint = this.ExtractString(inParentNode, "./*[@name='pipelineBindPoint']");
        startCounter = this.ExtractUInt32(inParentNode, "./*[@name='startCounter']");
        counterCount = this.ExtractUInt32(inParentNode, "./*[@name='counterCount']");
        srcMem = this.ExtractString(inParentNode, "./*[@name='srcMem']");
        srcOffset = this.ExtractUInt64(inParentNode, "./*[@name='srcOffset']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_SAVE_ATOMIC_COUNTERS : XMLParse
{
    public string pipelineBindPoint { get; private set; }
    public uint startCounter { get; private set; }
    public uint counterCount { get; private set; }
    public string destMem { get; private set; }
    public UInt64 destOffset { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_SAVE_ATOMIC_COUNTERS(XmlNode inParentNode)
    {
        pipelineBindPoint = this.ExtractString(inParentNode, "./*[@name='pipelineBindPoint']");
        startCounter = this.ExtractUInt32(inParentNode, "./*[@name='startCounter']");
        counterCount = this.ExtractUInt32(inParentNode, "./*[@name='counterCount']");
        destMem = this.ExtractString(inParentNode, "./*[@name='destMem']");
        destOffset = this.ExtractUInt64(inParentNode, "./*[@name='destOffset']");
    }
}

/// <summary>
/// Display wrapper for the start of a debug marker; the marker text is shown as recorded.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN : XMLParse
{
    public string marker { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_DBG_MARKER_BEGIN(XmlNode inParentNode)
    {
        marker = this.ExtractString(inParentNode, "./*[@name='marker']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_DBG_OP_DATA_CMD_DBG_MARKER_END : XMLParse
{
    /// <summary>
    /// The only field of the end marker, read as a uint from the child named _reserved.
    /// </summary>
    public uint _reserved { get; private set; }
    
    public GR_DBG_OP_DATA_CMD_DBG_MARKER_END(XmlNode inParentNode)
    {
        _reserved = this.ExtractUInt32(inParentNode, "./*[@name='_reserved']");
    }
}
