/*
 * Reads groups of state values from an XML document into read-only objects that a property grid
 * can expand. Each constructor looks up its own child element (viewport, transform or scissor)
 * under the node it is given and fills its properties through the XMLParse helpers. If that
 * element is absent, no property is set, so strings stay null and other values keep their
 * defaults. GL_VS_Samplers only passes its node on to GL_Samplers.
 */
using System;
using System.ComponentModel;
using System.Xml;

/// <summary>
/// ExpandableObjectConverter lets a PropertyGrid show this object as an expandable node listing its
/// properties.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class Viewport : XMLParse
{
    public Viewport(XmlNode parentNode)
    {
        XmlNode thisNode = parentNode.SelectSingleNode("viewport");
        if (thisNode != null)
        {
            // Both values are kept as the raw element text; a missing child gives an empty string.
            GL_VIEWPORT = ExtractString(thisNode, "GL_VIEWPORT");
            GL_DEPTH_RANGE = ExtractString(thisNode, "GL_DEPTH_RANGE");
        }
    }

    // Properties
    public string GL_VIEWPORT
    {
        get; private set;
    }

    public string GL_DEPTH_RANGE
    {
        get; private set;
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class Transform : XMLParse
{
    public Transform(XmlNode parentNode)
    {
        XmlNode thisNode = parentNode.SelectSingleNode("transform");
        if (thisNode != null)
        {
            GL_MATRIX_MODE = ExtractString(thisNode, "GL_MATRIX_MODE");
            // ExtractBool and ExtractInt32 throw when the element text doesn't convert, and the
            // exception propagates out of this constructor.
            GL_NORMALIZE = ExtractBool(thisNode, "GL_NORMALIZE");
            GL_RESCALE_NORMAL = ExtractBool(thisNode, "GL_RESCALE_NORMAL");
            GL_MAX_CLIP_PLANES = ExtractInt32(thisNode, "GL_MAX_CLIP_PLANES");
            GL_CLIP_PLANE0 = ExtractString(thisNode, "GL_CLIP_PLANE0");
            GL_CLIP_PLANE1 = ExtractString(thisNode, "GL_CLIP_PLANE1");
            GL_CLIP_PLANE2 = ExtractString(thisNode, "GL_CLIP_PLANE2");
            GL_CLIP_PLANE3 = ExtractString(thisNode, "GL_CLIP_PLANE3");
            GL_CLIP_PLANE4 = ExtractString(thisNode, "GL_CLIP_PLANE4");
            GL_CLIP_PLANE5 = ExtractString(thisNode, "GL_CLIP_PLANE5");
            GL_CLIP_PLANE6 = ExtractString(thisNode, "GL_CLIP_PLANE6");
            GL_CLIP_PLANE7 = ExtractString(thisNode, "GL_CLIP_PLANE7");
        }
    }

    // Properties
    public string GL_MATRIX_MODE
    {
        get; private set;
    }

    public bool GL_NORMALIZE
    {
        get; private set;
    }

    public bool GL_RESCALE_NORMAL
    {
        get; private set;
    }

    public int GL_MAX_CLIP_PLANES
    {
        get; private set;
    }

    public string GL_CLIP_PLANE0
    {
        get; private set;
    }

    public string GL_CLIP_PLANE1
    {
        get; private set;
    }

    public string GL_CLIP_PLANE2
    {
        get; private set;
    }

    public string GL_CLIP_PLANE3
    {
        get; private set;
    }

    public string GL_CLIP_PLANE4
    {
        get; private set;
    }

    public string GL_CLIP_PLANE5
    {
        get; private set;
    }

    public string GL_CLIP_PLANE6
    {
        get; private set;
    }

    public string GL_CLIP_PLANE7
    {
        get; private set;
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class Scissor : XMLParse
{
    public Scissor(XmlNode parentNode)
    {
        XmlNode thisNode = parentNode.SelectSingleNode("scissor");
        if (thisNode != null)
        {
            GL_SCISSOR_TEST = ExtractBool(thisNode, "GL_SCISSOR_TEST");
            GL_SCISSOR_BOX = ExtractString(thisNode, "GL_SCISSOR_BOX");
        }
    }

    // Properties
    public bool GL_SCISSOR_TEST
    {
        get; private set;
    }

    public string GL_SCISSOR_BOX
    {
        get; private set;
    }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_VS_Samplers : GL_Samplers
{
    public GL_VS_Samplers(XmlNode parentNode) : base(parentNode) { }
}

/// <summary>
/// Each helper treats name as an XPath expression relative to parentNode, converts the text of the
/// first matching node, and returns the type's default when nothing matches.
/// </summary>
public class XMLParse
{
    public XMLParse()
    {
    }

    // utility functions for simple data types
    public string ExtractString(XmlNode parentNode, string name)
    {
        // A present but empty element also gives an empty string, so callers can't tell it apart
        // from a missing one.
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            return (thisNode.InnerText);
        }
        return (string.Empty);
    }

    public byte ExtractByte(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            // Uses the current culture; text that isn't a number in 0..255 throws.
            return (Convert.ToByte(thisNode.InnerText));
        }
        return (0);
    }

    public char ExtractChar(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            // Convert.ToChar needs text of exactly one character and throws otherwise.
            return (Convert.ToChar(thisNode.InnerText));
        }
        return (char.MinValue);
    }

    public ushort ExtractUInt16(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            // Integer conversions use the current culture and throw on text that isn't an integer
            // or doesn't fit the type.
            return (Convert.ToUInt16(thisNode.InnerText));
        }
        return (0);
    }

    public Int32 ExtractInt32(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            return (Convert.ToInt32(thisNode.InnerText));
        }
        return (0);
    }

    public UInt32 ExtractUInt32(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            return (Convert.ToUInt32(thisNode.InnerText));
        }
        return (0);
    }

    public UInt64 ExtractUInt64(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            return (Convert.ToUInt64(thisNode.InnerText));
        }
        return (0);
    }

    public float ExtractFloat(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            // Parsing uses the invariant culture, so a decimal point in the XML is read the same on
            // systems that use a comma.
            return (Convert.ToSingle(thisNode.InnerText, System.Globalization.CultureInfo.InvariantCulture));
        }
        return (0);
    }

    public double ExtractDouble(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        if (thisNode != null)
        {
            // Parsed with the invariant culture, as in ExtractFloat.
            return (Convert.ToDouble(thisNode.InnerText, System.Globalization.CultureInfo.InvariantCulture));
        }
        return (0);
    }

    public bool ExtractBool(XmlNode parentNode, string name)
    {
        XmlNode thisNode = parentNode.SelectSingleNode(name);
        // Convert.ToBoolean accepts "True" or "False" in any letter case and throws on other text
        // such as "1"; a missing element gives false.
        if ((thisNode != null) && Convert.ToBoolean(thisNode.InnerText))
        {
            return (true);
        }
        return (false);
    }
}
