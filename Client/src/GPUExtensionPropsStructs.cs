/*
 * A wrapper type name picks the parser for one extension property or create-info structure, which
 * is then built from its XML element. ExtensionPropertyObjectFactory.CreateInstance is the entry
 * point: it chooses the class by exact string match and passes the node on. Each constructor then
 * fills its read-only properties from children picked by name attribute.
 * GR_ADVANCED_MSAA_STATE_CREATE_INFO nests a GR_MSAA_QUAD_SAMPLE_PATTERN, which collects its four
 * corner lists by element tag and name attribute.
 */
using System.Xml;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

public class ExtensionPropertyObjectFactory
{
    /// <summary>
    /// Returns null for any wrapper type outside the seven cases, and the string match is
    /// case-sensitive, so callers must check for null and cast the XMLParse result. For example,
    /// "GR_FMASK_IMAGE_VIEW_CREATE_INFO" builds that class, while a lower-case spelling falls
    /// through to null.
    /// </summary>
    public static XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
    {
        XMLParse returnObject = null;
        switch (inWrapperType)
        {
            case "GR_PHYSICAL_GPU_SUPPORTED_AXL_VERSION":
                returnObject = new GR_PHYSICAL_GPU_SUPPORTED_AXL_VERSION(inParentNode);
                break;
            case "GR_BORDER_COLOR_PALETTE_PROPERTIES":
                returnObject = new GR_BORDER_COLOR_PALETTE_PROPERTIES(inParentNode);
                break;
            case "GR_BORDER_COLOR_PALETTE_CREATE_INFO":
                returnObject = new GR_BORDER_COLOR_PALETTE_CREATE_INFO(inParentNode);
                break;
            case "GR_MSAA_QUAD_SAMPLE_PATTERN":
                returnObject = new GR_MSAA_QUAD_SAMPLE_PATTERN(inParentNode);
                break;
            case "GR_ADVANCED_MSAA_STATE_CREATE_INFO":
                returnObject = new GR_ADVANCED_MSAA_STATE_CREATE_INFO(inParentNode);
                break;
            case "GR_FMASK_IMAGE_VIEW_CREATE_INFO":
                returnObject = new GR_FMASK_IMAGE_VIEW_CREATE_INFO(inParentNode);
                break;
            case "GR_QUEUE_CONTROL_FLOW_PROPERTIES":
                returnObject = new GR_QUEUE_CONTROL_FLOW_PROPERTIES(inParentNode);
                break;
        }

        return returnObject;
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_PHYSICAL_GPU_SUPPORTED_AXL_VERSION : XMLParse
{
    /// <summary>
    /// Both version bounds are read as uints; minVersion is not checked against maxVersion.
    /// </summary>
    public uint minVersion { get; private set; }
    public uint maxVersion { get; private set; }
    
    public GR_PHYSICAL_GPU_SUPPORTED_AXL_VERSION(XmlNode inParentNode)
    {
        minVersion = this.ExtractUInt32(inParentNode, "./*[@name='minVersion']");
        maxVersion = this.ExtractUInt32(inParentNode, "./*[@name='maxVersion']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_BORDER_COLOR_PALETTE_PROPERTIES : XMLParse
{
    public uint maxPaletteSize { get; private set; }
    
    public GR_BORDER_COLOR_PALETTE_PROPERTIES(XmlNode inParentNode)
    {
        maxPaletteSize = this.ExtractUInt32(inParentNode, "./*[@name='maxPaletteSize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_BORDER_COLOR_PALETTE_CREATE_INFO : XMLParse
{
    public uint paletteSize { get; private set; }
    
    public GR_BORDER_COLOR_PALETTE_CREATE_INFO(XmlNode inParentNode)
    {
        paletteSize = this.ExtractUInt32(inParentNode, "./*[@name='paletteSize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_MSAA_QUAD_SAMPLE_PATTERN : XMLParse
{
    /// <summary>
    /// There is one list per corner; a corner with no matching child keeps an empty list, so its
    /// property returns an empty array.
    /// </summary>
    private List<GR_OFFSET2D> _topLeft;
    public GR_OFFSET2D[] topLeft { get { return _topLeft.ToArray(); } }
    private List<GR_OFFSET2D> _topRight;
    public GR_OFFSET2D[] topRight { get { return _topRight.ToArray(); } }
    private List<GR_OFFSET2D> _bottomLeft;
    public GR_OFFSET2D[] bottomLeft { get { return _bottomLeft.ToArray(); } }
    private List<GR_OFFSET2D> _bottomRight;
    public GR_OFFSET2D[] bottomRight { get { return _bottomRight.ToArray(); } }
    
    public GR_MSAA_QUAD_SAMPLE_PATTERN(XmlNode inParentNode)
    {
        _topLeft = new List<GR_OFFSET2D>();
        // Each match is a direct child GR_OFFSET2D element whose name attribute is its corner,
        // added in document order.
        foreach (XmlNode topLeftNode in inParentNode.SelectNodes("GR_OFFSET2D[@name='topLeft']"))
        {
            _topLeft.Add(new GR_OFFSET2D(topLeftNode));
        }

        _topRight = new List<GR_OFFSET2D>();
        foreach (XmlNode topRightNode in inParentNode.SelectNodes("GR_OFFSET2D[@name='topRight']"))
        {
            _topRight.Add(new GR_OFFSET2D(topRightNode));
        }

        _bottomLeft = new List<GR_OFFSET2D>();
        foreach (XmlNode bottomLeftNode in inParentNode.SelectNodes("GR_OFFSET2D[@name='bottomLeft']"))
        {
            _bottomLeft.Add(new GR_OFFSET2D(bottomLeftNode));
        }

        _bottomRight = new List<GR_OFFSET2D>();
        foreach (XmlNode bottomRightNode in inParentNode.SelectNodes("GR_OFFSET2D[@name='bottomRight']"))
        {
            _bottomRight.Add(new GR_OFFSET2D(bottomRightNode));
        }
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_ADVANCED_MSAA_STATE_CREATE_INFO : XMLParse
{
    public uint coverageSamples { get; private set; }
    public uint pixelShaderSamples { get; private set; }
    public uint depthStencilSamples { get; private set; }
    public uint colorTargetSamples { get; private set; }
    public uint sampleClusters { get; private set; }
    public uint alphaToCoverageSamples { get; private set; }
    public bool disableAlphaToCoverageDither { get; private set; }
    public bool customSamplePatternEnable { get; private set; }
    /// <summary>
    /// Parsed whether customSamplePatternEnable is true or false.
    /// </summary>
    public GR_MSAA_QUAD_SAMPLE_PATTERN customSamplePattern { get; private set; }
    
    public GR_ADVANCED_MSAA_STATE_CREATE_INFO(XmlNode inParentNode)
    {
        coverageSamples = this.ExtractUInt32(inParentNode, "./*[@name='coverageSamples']");
        pixelShaderSamples = this.ExtractUInt32(inParentNode, "./*[@name='pixelShaderSamples']");
        depthStencilSamples = this.ExtractUInt32(inParentNode, "./*[@name='depthStencilSamples']");
        colorTargetSamples = this.ExtractUInt32(inParentNode, "./*[@name='colorTargetSamples']");
        sampleClusters = this.ExtractUInt32(inParentNode, "./*[@name='sampleClusters']");
        alphaToCoverageSamples = this.ExtractUInt32(inParentNode, "./*[@name='alphaToCoverageSamples']");
        disableAlphaToCoverageDither = this.ExtractBool(inParentNode, "./*[@name='disableAlphaToCoverageDither']");
        customSamplePatternEnable = this.ExtractBool(inParentNode, "./*[@name='customSamplePatternEnable']");
        // SelectSingleNode returns null when no child has this name, and the
        // GR_MSAA_QUAD_SAMPLE_PATTERN constructor then calls SelectNodes on that null and throws
        // NullReferenceException, so this child must be present.
        XmlNode customSamplePatternNode = inParentNode.SelectSingleNode("./*[@name='customSamplePattern']");
       customSamplePattern = new GR_MSAA_QUAD_SAMPLE_PATTERN(customSamplePatternNode);
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_FMASK_IMAGE_VIEW_CREATE_INFO : XMLParse
{
    /// <summary>
    /// The image is kept as text, not as an object reference.
    /// </summary>
    public string image { get; private set; }
    public uint baseArraySlice { get; private set; }
    public uint arraySize { get; private set; }
    
    public GR_FMASK_IMAGE_VIEW_CREATE_INFO(XmlNode inParentNode)
    {
        image = this.ExtractString(inParentNode, "./*[@name='image']");
        baseArraySlice = this.ExtractUInt32(inParentNode, "./*[@name='baseArraySlice']");
        arraySize = this.ExtractUInt32(inParentNode, "./*[@name='arraySize']");
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_QUEUE_CONTROL_FLOW_PROPERTIES : XMLParse
{
    public uint maxNestingLimit { get; private set; }
    /// <summary>
    /// The supported operations are stored as the text found in the XML.
    /// </summary>
    public string controlFlowOperations { get; private set; }
    
    public GR_QUEUE_CONTROL_FLOW_PROPERTIES(XmlNode inParentNode)
    {
        maxNestingLimit = this.ExtractUInt32(inParentNode, "./*[@name='maxNestingLimit']");
        controlFlowOperations = this.ExtractString(inParentNode, "./*[@name='controlFlowOperations']");
    }
}
