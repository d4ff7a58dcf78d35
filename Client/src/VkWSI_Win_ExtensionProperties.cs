/*
 * Builds read-only wrappers for window-system present structures from XML nodes, dispatched by
 * type name through CreateInstance. Each constructor reads scalar fields from child elements
 * picked by their name attribute. Composite fields are handled by finding that child with
 * SelectSingleNode and passing it to the nested wrapper's constructor, so
 * GR_WSI_WIN_PRESENTABLE_IMAGE_PROPERTIES parses a create-info, which in turn parses a GR_FORMAT
 * and a GR_EXTENT2D. GR_WSI_WIN_GAMMA_RAMP is the only wrapper here that also collects a list,
 * from its GR_RGB_FLOAT children.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;

public class WsiWinExtensionPropertyObjectFactory
{
 /// <summary>
 /// Uses an exact, case-sensitive match on inWrapperType; any other string, or null, leaves inner
 /// null and the method returns null. On a match the wrapper is created and fully parsed before
 /// returning.
 /// </summary>
 public static XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
    {
        XMLParse inner = null;
        switch (inWrapperType)
        {
            case ("GR_WSI_WIN_QUEUE_PROPERTIES"):
                   inner = new GR_WSI_WIN_QUEUE_PROPERTIES(inParentNode);
                   break;
            case ("GR_WSI_WIN_DISPLAY_PROPERTIES"):
                   inner = new GR_WSI_WIN_DISPLAY_PROPERTIES(inParentNode);
                   break;
            case ("GR_RGB_FLOAT"):
                   inner = new GR_RGB_FLOAT(inParentNode);
                   break;
            case ("GR_WSI_WIN_GAMMA_RAMP_CAPABILITIES"):
                   inner = new GR_WSI_WIN_GAMMA_RAMP_CAPABILITIES(inParentNode);
                   break;
            case ("GR_WSI_WIN_GAMMA_RAMP"):
                   inner = new GR_WSI_WIN_GAMMA_RAMP(inParentNode);
                   break;
            case ("GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO"):
                   inner = new GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO(inParentNode);
                   break;
            case ("GR_WSI_WIN_PRESENTABLE_IMAGE_PROPERTIES"):
                   inner = new GR_WSI_WIN_PRESENTABLE_IMAGE_PROPERTIES(inParentNode);
                   break;
            case ("GR_WSI_WIN_PRESENT_INFO"):
                   inner = new GR_WSI_WIN_PRESENT_INFO(inParentNode);
                   break;
            case ("GR_WSI_WIN_DISPLAY_MODE"):
                   inner = new GR_WSI_WIN_DISPLAY_MODE(inParentNode);
                   break;
       }
       return inner;
   } 
}

#region wrappers

/// <summary>
/// GR_WSI_WIN_QUEUE_PROPERTIES
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_QUEUE_PROPERTIES : XMLParse
{
    public GR_WSI_WIN_QUEUE_PROPERTIES(XmlNode inParentNode)
    {
        presentSupport = ExtractString(inParentNode, "./*[@name='presentSupport']");
    }

    public String presentSupport { get; private set; }
}

/// <summary>
/// GR_WSI_WIN_DISPLAY_PROPERTIES
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_DISPLAY_PROPERTIES : XMLParse
{
    public GR_WSI_WIN_DISPLAY_PROPERTIES(XmlNode inParentNode)
    {
        displayName = ExtractString(inParentNode, "./*[@name='displayName']");
        // SelectSingleNode returns null when no child has name='desktopCoordinates', and that null
        // is passed unchanged to the GR_RECT constructor, so what happens for a missing rectangle
        // is decided there.
        var temp0 = inParentNode.SelectSingleNode("./*[@name='desktopCoordinates']");
        desktopCoordinates = new GR_RECT(temp0);
        rotation = ExtractString(inParentNode, "./*[@name='rotation']");
    }

    public String displayName { get; private set; }
    public GR_RECT desktopCoordinates { get; private set; }
    public String rotation { get; private set; }
}

/// <summary>
/// GR_RGB_FLOAT
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_RGB_FLOAT : XMLParse
{
    /// <summary>
    /// Reads three single-precision components from the children named red, green and blue;
    /// GR_WSI_WIN_GAMMA_RAMP also builds this wrapper directly for its scale, offset and
    /// gamma-curve entries.
    /// </summary>
    public GR_RGB_FLOAT(XmlNode inParentNode)
    {
        red = ExtractFloat(inParentNode, "./*[@name='red']");
        green = ExtractFloat(inParentNode, "./*[@name='green']");
        blue = ExtractFloat(inParentNode, "./*[@name='blue']");
    }

    public Single red { get; private set; }
    public Single green { get; private set; }
    public Single blue { get; private set; }
}

/// <summary>
/// GR_WSI_WIN_GAMMA_RAMP_CAPABILITIES
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_GAMMA_RAMP_CAPABILITIES : XMLParse
{
    public GR_WSI_WIN_GAMMA_RAMP_CAPABILITIES(XmlNode inParentNode)
    {
        // supportsScaleAndOffset is read as a Boolean flag, and the range limits minConvertedValue
        // and maxConvertedValue are stored without being compared to each other.
        supportsScaleAndOffset = ExtractBool(inParentNode, "./*[@name='supportsScaleAndOffset']");
        minConvertedValue = ExtractFloat(inParentNode, "./*[@name='minConvertedValue']");
        maxConvertedValue = ExtractFloat(inParentNode, "./*[@name='maxConvertedValue']");
        controlPointCount = ExtractUInt32(inParentNode, "./*[@name='controlPointCount']");
        controlPointPositions = ExtractFloat(inParentNode, "./*[@name='controlPointPositions']");
    }

    public Boolean supportsScaleAndOffset { get; private set; }
    public Single minConvertedValue { get; private set; }
    public Single maxConvertedValue { get; private set; }
    public UInt32 controlPointCount { get; private set; }
    public Single controlPointPositions { get; private set; }
}

/// <summary>
/// GR_WSI_WIN_GAMMA_RAMP
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_GAMMA_RAMP : XMLParse
{
    public GR_WSI_WIN_GAMMA_RAMP(XmlNode inParentNode)
    {
        // scale and offset are found by their name attribute, whatever the tag, and each becomes
        // its own GR_RGB_FLOAT.
        var temp0 = inParentNode.SelectSingleNode("./*[@name='scale']");
        scale = new GR_RGB_FLOAT(temp0);
        var temp1 = inParentNode.SelectSingleNode("./*[@name='offset']");
        offset = new GR_RGB_FLOAT(temp1);
        _gammaCurve = new List<GR_RGB_FLOAT>();
        // gammaCurve takes every direct child tagged GR_RGB_FLOAT, in document order, whatever its
        // name attribute, so a child tagged GR_RGB_FLOAT and named scale or offset is also added
        // to the curve; with no such children the list is empty.
        foreach (XmlNode b in inParentNode.SelectNodes("GR_RGB_FLOAT"))
        {
            _gammaCurve.Add(new GR_RGB_FLOAT(b));
        }

    }

    public GR_RGB_FLOAT scale { get; private set; }
    public GR_RGB_FLOAT offset { get; private set; }

    private List<GR_RGB_FLOAT> _gammaCurve;
    public GR_RGB_FLOAT[] gammaCurve { get { return _gammaCurve.ToArray(); } }
}

/// <summary>
/// GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO : XMLParse
{
    public GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO(XmlNode inParentNode)
    {
        // Nested fields are parsed in declaration order: the format child goes to GR_FORMAT and
        // the extent child to GR_EXTENT2D, with the usage string read between them and the display
        // and flags strings read after.
        var temp0 = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(temp0);
        usage = ExtractString(inParentNode, "./*[@name='usage']");
        var temp2 = inParentNode.SelectSingleNode("./*[@name='extent']");
        extent = new GR_EXTENT2D(temp2);
        display = ExtractString(inParentNode, "./*[@name='display']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }

    public GR_FORMAT format { get; private set; }
    public String usage { get; private set; }
    public GR_EXTENT2D extent { get; private set; }
    public String display { get; private set; }
    public String flags { get; private set; }
}

/// <summary>
/// GR_WSI_WIN_PRESENTABLE_IMAGE_PROPERTIES
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_PRESENTABLE_IMAGE_PROPERTIES : XMLParse
{
    public GR_WSI_WIN_PRESENTABLE_IMAGE_PROPERTIES(XmlNode inParentNode)
    {
        // createInfo parses a whole GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO subtree from the
        // child named createInfo, so the format and extent wrappers are built two levels below
        // this node.
        var temp0 = inParentNode.SelectSingleNode("./*[@name='createInfo']");
        createInfo = new GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO(temp0);
        mem = ExtractString(inParentNode, "./*[@name='mem']");
    }

    public GR_WSI_WIN_PRESENTABLE_IMAGE_CREATE_INFO createInfo { get; private set; }
    public String mem { get; private set; }
}

/// <summary>
/// GR_WSI_WIN_PRESENT_INFO
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_PRESENT_INFO : XMLParse
{
    public GR_WSI_WIN_PRESENT_INFO(XmlNode inParentNode)
    {
        srcImage = ExtractString(inParentNode, "./*[@name='srcImage']");
        presentMode = ExtractString(inParentNode, "./*[@name='presentMode']");
        // presentInterval is the only numeric field; srcImage, presentMode and flags are kept as
        // text exactly as extracted.
        presentInterval = ExtractUInt32(inParentNode, "./*[@name='presentInterval']");
        flags = ExtractString(inParentNode, "./*[@name='flags']");
    }

    public String srcImage { get; private set; }
    public String presentMode { get; private set; }
    public UInt32 presentInterval { get; private set; }
    public String flags { get; private set; }
}

/// <summary>
/// GR_WSI_WIN_DISPLAY_MODE
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GR_WSI_WIN_DISPLAY_MODE : XMLParse
{
    public GR_WSI_WIN_DISPLAY_MODE(XmlNode inParentNode)
    {
        var temp0 = inParentNode.SelectSingleNode("./*[@name='extent']");
        extent = new GR_EXTENT2D(temp0);
        var temp1 = inParentNode.SelectSingleNode("./*[@name='format']");
        format = new GR_FORMAT(temp1);
        // refreshRate is read as an unsigned 32-bit number, and stereo and crossDisplayPresent as
        // Booleans, after the extent and format wrappers have been built from their named
        // children.
        refreshRate = ExtractUInt32(inParentNode, "./*[@name='refreshRate']");
        stereo = ExtractBool(inParentNode, "./*[@name='stereo']");
        crossDisplayPresent = ExtractBool(inParentNode, "./*[@name='crossDisplayPresent']");
    }

    public GR_EXTENT2D extent { get; private set; }
    public GR_FORMAT format { get; private set; }
    public UInt32 refreshRate { get; private set; }
    public Boolean stereo { get; private set; }
    public Boolean crossDisplayPresent { get; private set; }
}

#endregion
