/*
 * Builds a read-only tree of objects from an XML snapshot of graphics pipeline state, mostly one
 * class per XML element. Each constructor takes an XmlNode and pulls named values out of it
 * through the inherited ExtractInt32, ExtractBool, ExtractString and ExtractDouble helpers, or
 * reads attributes directly. Parents look up child elements with SelectSingleNode and build a
 * nested object only when that element exists, so most nested properties can be null. GL_Samplers
 * and its stage-specific subclasses gather every Uniform child into an array of Sampler, and each
 * Sampler may hold a SamplerUnit parsed from its Texture child. Properties have private setters
 * assigned nowhere but in constructors, so each object reflects the node it was built from.
 */
using System;
using System.Xml;
using System.ComponentModel;



/// <summary>
/// ExpandableObjectConverter lets a PropertyGrid show this object's properties as an expandable
/// node instead of one converted string; every class in this file carries the attribute for the
/// same reason.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class DepthBuffer : XMLParse
{
	/// <summary>
	/// The key string passed to each Extract call is what selects the XML value, not the property
	/// name, so renaming a property leaves parsing unchanged while renaming a key string changes
	/// which value is read.
	/// </summary>
	public DepthBuffer(XmlNode parentNode) 
    {
        GL_DEPTH_ATTACHMENT = ExtractInt32(parentNode, "GL_DEPTH_ATTACHMENT");
        GL_DEPTH_TEST = ExtractBool(parentNode, "GL_DEPTH_TEST");
        GL_DEPTH_FUNC = ExtractString(parentNode, "GL_DEPTH_FUNC");
        GL_DEPTH_WRITEMASK = ExtractBool(parentNode, "GL_DEPTH_WRITEMASK");
        GL_DEPTH_CLEAR_VALUE = ExtractDouble(parentNode, "GL_DEPTH_CLEAR_VALUE");
	}
		
    // params
    public Int32 GL_DEPTH_ATTACHMENT { get; private set;}
    public Boolean GL_DEPTH_TEST { get; private set; }
    public String GL_DEPTH_FUNC { get; private set; }
    public Boolean GL_DEPTH_WRITEMASK { get; private set; }
    public Double GL_DEPTH_CLEAR_VALUE { get; private set; }

}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class AccumBuffer : XMLParse
{


	/// <summary>
	/// The accumulation clear value is read as one string rather than parsed into numeric
	/// components, so callers that need individual channels must split it themselves.
	/// </summary>
	public AccumBuffer(XmlNode parentNode)
	{

        GL_ACCUM_CLEAR_VALUE = ExtractString(parentNode, "GL_ACCUM_CLEAR_VALUE");
	}

	
    // params
    public String GL_ACCUM_CLEAR_VALUE { get; private set; }


}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class FrameBuffer : XMLParse
{


	/// <summary>
	/// The framebuffer binding is kept as a string, unlike the element-array binding in
	/// GL_IndexBufferInfo, which is read as Int32.
	/// </summary>
	public FrameBuffer(XmlNode parentNode)
	{
        GL_FRAMEBUFFER_BINDING = ExtractString(parentNode, "GL_FRAMEBUFFER_BINDING");
	}

    // params
    public String GL_FRAMEBUFFER_BINDING { get; private set; }


}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_FS_Samplers : GL_Samplers
{

    /// <summary>
    /// Adds no members; the GL_Samplers base constructor does all the work of collecting Uniform
    /// children into Sampler objects.
    /// </summary>
    public GL_FS_Samplers(XmlNode parentNode) : base(parentNode) { }
    
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_GS_Samplers : GL_Samplers
{

    /// <summary>
    /// Same as the fragment-stage class: a separate type over the shared GL_Samplers parsing.
    /// </summary>
    public GL_GS_Samplers(XmlNode parentNode)
        : base(parentNode) { }

}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_IA_RenderState  : XMLParse
{
    /// <summary>
    /// The cull flag and the two face strings are read straight from parentNode; this state has no
    /// nested elements.
    /// </summary>
    public GL_IA_RenderState(System.Xml.XmlNode parentNode)
    {
        GL_CULL_FACE = ExtractBool(parentNode, "GL_CULL_FACE");
        GL_CULL_FACE_MODE = ExtractString(parentNode, "GL_CULL_FACE_MODE");
        GL_FRONT_FACE = ExtractString(parentNode, "GL_FRONT_FACE");

    }

    public Boolean GL_CULL_FACE { get; private set; }
    public String GL_CULL_FACE_MODE { get; private set; }
    public String GL_FRONT_FACE { get; private set; }


}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_IndexBufferInfo : XMLParse
{
    /// <summary>
    /// The binding is read from parentNode itself, while the buffer details come from an optional
    /// BufferState child; without that child the BufferState property stays null.
    /// </summary>
    public GL_IndexBufferInfo(System.Xml.XmlNode parentNode)
    {
        GL_ELEMENT_ARRAY_BUFFER_BINDING = ExtractInt32(parentNode, "GL_ELEMENT_ARRAY_BUFFER_BINDING");
        XmlNode bufferStateNode = parentNode.SelectSingleNode("BufferState");
        if (bufferStateNode != null)
        {
            // The property has the same name as its type, and in this expression C# resolves
            // BufferState to the type, so this constructs the nested class rather than reading the
            // property.
            BufferState = new BufferState(bufferStateNode);
        }
    }

    public Int32 GL_ELEMENT_ARRAY_BUFFER_BINDING { get; private set; }
    public BufferState BufferState { get; private set; }

}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class BufferState : XMLParse
{
    /// <summary>
    /// All five values come from children of the BufferState element, not from the index-buffer
    /// node; size is the only numeric one, and mapped state and map pointer stay strings.
    /// </summary>
    public BufferState(System.Xml.XmlNode parentNode)
    {
        GL_BUFFER_SIZE = ExtractInt32(parentNode, "GL_BUFFER_SIZE");
        GL_BUFFER_USAGE = ExtractString(parentNode, "GL_BUFFER_USAGE");
        GL_BUFFER_ACCESS = ExtractString(parentNode, "GL_BUFFER_ACCESS");
        GL_BUFFER_MAPPED = ExtractString(parentNode, "GL_BUFFER_MAPPED");
        GL_BUFFER_MAP_POINTER = ExtractString(parentNode, "GL_BUFFER_MAP_POINTER"); //Returns either NULL or Pointer
    }

    public Int32 GL_BUFFER_SIZE { get; private set; }
    public String GL_BUFFER_USAGE { get; private set; }
    public String GL_BUFFER_ACCESS { get; private set; }
    public String GL_BUFFER_MAPPED { get; private set; }
    public String GL_BUFFER_MAP_POINTER { get; private set; }

}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_FS_RenderState 
{
    /// <summary>
    /// Does not derive from XMLParse and makes no Extract calls; it only looks up three optional
    /// child elements. Each missing element leaves its property null, so callers must check
    /// Polygon, Lighting and Multisample before using them.
    /// </summary>
    public GL_FS_RenderState(System.Xml.XmlNode parentNode)
    {
        XmlNode polyNode = parentNode.SelectSingleNode("Polygon");
        if (polyNode != null)
            Polygon = new Polygon(polyNode);

        XmlNode lightingNode = parentNode.SelectSingleNode("Lighting");
        if (lightingNode != null)
            Lighting = new Lighting(lightingNode);


        XmlNode multiNode = parentNode.SelectSingleNode("Multisample");
        if (multiNode != null)
            Multisample = new Multisample(multiNode);

    }

    public Polygon Polygon { get; private set; }
    public Lighting Lighting { get; private set; }
    public Multisample Multisample { get; private set; }
}



[TypeConverter(typeof(ExpandableObjectConverter))]
public class Polygon  : XMLParse
{
    public Polygon(System.Xml.XmlNode parentNode)
    {
        // GL_POLYGON_MODE is the one nested element here; its front and back modes sit one level
        // down, while every other value below is read straight from the Polygon node.
        XmlNode childNode = parentNode.SelectSingleNode("GL_POLYGON_MODE");
        if (childNode != null)
            GL_POLYGON_MODE = new GL_POLYGON_MODE(childNode);

        GL_POINT_SIZE = ExtractDouble(parentNode, "GL_POINT_SIZE");
        GL_POINT_SIZE_MIN = ExtractDouble(parentNode, "GL_POINT_SIZE_MIN");
        GL_POINT_SIZE_MAX = ExtractDouble(parentNode, "GL_POINT_SIZE_MAX");

        GL_POINT_SMOOTH = ExtractBool(parentNode, "GL_POINT_SMOOTH");
        GL_POINT_FADE_THRESHOLD_SIZE = ExtractDouble(parentNode, "GL_POINT_FADE_THRESHOLD_SIZE");
        
        // Distance attenuation is kept as a string, while the neighbouring point sizes are parsed
        // as Double.
        GL_POINT_DISTANCE_ATTENUATION = ExtractString(parentNode, "GL_POINT_DISTANCE_ATTENUATION");
        
        GL_POINT_SPRITE = ExtractBool(parentNode, "GL_POINT_SPRITE");
        GL_POINT_SPRITE_COORD_ORIGIN = ExtractString(parentNode, "GL_POINT_SPRITE_COORD_ORIGIN");

        GL_LINE_WIDTH = ExtractDouble(parentNode, "GL_LINE_WIDTH");
        GL_LINE_SMOOTH = ExtractBool(parentNode, "GL_LINE_SMOOTH");
        GL_LINE_STIPPLE = ExtractBool(parentNode, "GL_LINE_STIPPLE");
        // Pattern and repeat are read as Int32 and stored whether or not the GL_LINE_STIPPLE flag
        // above is true.
        GL_LINE_STIPPLE_PATTERN = ExtractInt32(parentNode, "GL_LINE_STIPPLE_PATTERN");
        GL_LINE_STIPPLE_REPEAT = ExtractInt32(parentNode, "GL_LINE_STIPPLE_REPEAT");
        GL_POLYGON_SMOOTH = ExtractBool(parentNode, "GL_POLYGON_SMOOTH");
        GL_POLYGON_STIPPLE = ExtractBool(parentNode, "GL_POLYGON_STIPPLE");
        GL_POLYGON_OFFSET_POINT = ExtractBool(parentNode, "GL_POLYGON_OFFSET_POINT");
        GL_POLYGON_OFFSET_LINE = ExtractBool(parentNode, "GL_POLYGON_OFFSET_LINE");
        GL_POLYGON_OFFSET_FILL = ExtractBool(parentNode, "GL_POLYGON_OFFSET_FILL");
        GL_POLYGON_OFFSET_FACTOR = ExtractDouble(parentNode, "GL_POLYGON_OFFSET_FACTOR");
        GL_POLYGON_OFFSET_UNITS = ExtractDouble(parentNode, "GL_POLYGON_OFFSET_UNITS");
    }

    /// <summary>
    /// Property named like its type; it is null when the Polygon element has no GL_POLYGON_MODE
    /// child.
    /// </summary>
    public GL_POLYGON_MODE GL_POLYGON_MODE { get; private set; }
    public Double GL_POINT_SIZE { get; private set; }
    public Double GL_POINT_SIZE_MIN { get; private set; }
    public Double GL_POINT_SIZE_MAX { get; private set; }
    public Boolean GL_POINT_SMOOTH { get; private set; }
    public Double GL_POINT_FADE_THRESHOLD_SIZE { get; private set; } 
    public String GL_POINT_DISTANCE_ATTENUATION { get; private set; } 
    public Boolean GL_POINT_SPRITE { get; private set;  }
    public String GL_POINT_SPRITE_COORD_ORIGIN { get; private set;  }
    public Double GL_LINE_WIDTH { get; private set; }
    public Boolean GL_LINE_SMOOTH { get; private set;  }
    public Boolean GL_LINE_STIPPLE { get; private set; }
    public Int32 GL_LINE_STIPPLE_PATTERN { get; private set; }
    public Int32 GL_LINE_STIPPLE_REPEAT { get; private set; }
    public Boolean GL_POLYGON_SMOOTH { get; private set; }
    public Boolean GL_POLYGON_STIPPLE { get; private set; }
    public Boolean GL_POLYGON_OFFSET_POINT { get; private set; }
    public Boolean GL_POLYGON_OFFSET_LINE { get; private set; }
    public Boolean GL_POLYGON_OFFSET_FILL { get; private set; }
    public Double GL_POLYGON_OFFSET_FACTOR { get; private set; }
    public Double GL_POLYGON_OFFSET_UNITS { get; private set; }
}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_POLYGON_MODE : XMLParse
{
    /// <summary>
    /// Front and back modes are plain strings taken from the GL_FRONT and GL_BACK children of the
    /// GL_POLYGON_MODE element.
    /// </summary>
    public GL_POLYGON_MODE(System.Xml.XmlNode parentNode)
    {
        GL_FRONT = ExtractString(parentNode, "GL_FRONT");
        GL_BACK = ExtractString(parentNode, "GL_BACK");
    }

    public String GL_FRONT { get; private set; }
    public String GL_BACK { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class Lighting  : XMLParse
{
    /// <summary>
    /// Scalar lighting values are read from the Lighting node, while GL_MATERIAL_COLOR_INDICES and
    /// GL_COLOR_MATERIAL_FACE become nested objects only when those child elements are present.
    /// </summary>
    public Lighting(System.Xml.XmlNode parentNode)
    {
        GL_SHADE_MODEL = ExtractString(parentNode, "GL_SHADE_MODEL");
        GL_LIGHTING = ExtractBool(parentNode, "GL_LIGHTING");
        GL_COLOR_MATERIAL = ExtractBool(parentNode, "GL_COLOR_MATERIAL");
        GL_COLOR_MATERIAL_PARAMETER = ExtractString(parentNode, "GL_COLOR_MATERIAL_PARAMETER");

        // Both nested lookups are independent: an XML node with only GL_COLOR_MATERIAL_FACE yields
        // a null GL_MATERIAL_COLOR_INDICES and a built GL_COLOR_MATERIAL_FACE.
        System.Xml.XmlNode materialNode = parentNode.SelectSingleNode("GL_MATERIAL_COLOR_INDICES");
        if (materialNode != null)
            GL_MATERIAL_COLOR_INDICES = new GL_MATERIAL_COLOR_INDICES(materialNode);

        System.Xml.XmlNode faceNode = parentNode.SelectSingleNode("GL_COLOR_MATERIAL_FACE");
        if (faceNode != null)
            GL_COLOR_MATERIAL_FACE = new GL_COLOR_MATERIAL_FACE(faceNode);

        // Ambient colour and colour control stay strings; local viewer and two-side are booleans.
        GL_LIGHT_MODEL_AMBIENT = ExtractString(parentNode, "GL_LIGHT_MODEL_AMBIENT");
        GL_LIGHT_MODEL_LOCAL_VIEWER = ExtractBool(parentNode, "GL_LIGHT_MODEL_LOCAL_VIEWER");
        GL_LIGHT_MODEL_TWO_SIDE = ExtractBool(parentNode, "GL_LIGHT_MODEL_TWO_SIDE");
        GL_LIGHT_MODEL_COLOR_CONTROL = ExtractString(parentNode, "GL_LIGHT_MODEL_COLOR_CONTROL");


    }


    public String GL_SHADE_MODEL { get; private set; }
    public Boolean GL_LIGHTING { get; private set; }
    public Boolean GL_COLOR_MATERIAL { get; private set; }
    public String GL_COLOR_MATERIAL_PARAMETER { get; private set; }
    public GL_MATERIAL_COLOR_INDICES GL_MATERIAL_COLOR_INDICES { get; private set; }
    public GL_COLOR_MATERIAL_FACE GL_COLOR_MATERIAL_FACE { get; private set; }
    public String GL_LIGHT_MODEL_AMBIENT { get; private set; }
    public Boolean GL_LIGHT_MODEL_LOCAL_VIEWER { get; private set; }
    public Boolean GL_LIGHT_MODEL_TWO_SIDE { get; private set; }
    public String GL_LIGHT_MODEL_COLOR_CONTROL { get; private set; }
    public Int32 GL_MAX_LIGHTS { get; private set; }
    public Int32 GL_LIGHT0 { get; private set; }
    public Int32 GL_LIGHT1 { get; private set; }
    public Int32 GL_LIGHT2 { get; private set; } 
    public Int32 GL_LIGHT3 { get; private set; }

    public Int32 GL_LIGHT4 { get; private set; }

    public Int32 GL_LIGHT5 { get; private set; }

    public Int32 GL_LIGHT6 { get; private set; }

    public Int32 GL_LIGHT7 { get; private set; }

}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class Multisample : XMLParse
{
    /// <summary>
    /// Every value is read directly from the Multisample node; GL_SAMPLE_COVERAGE_VALUE is the only
    /// Double among them.
    /// </summary>
    public Multisample(System.Xml.XmlNode parentNode)
    {
        GL_MULTISAMPLE = ExtractBool(parentNode, "GL_MULTISAMPLE");
        GL_SAMPLE_ALPHA_TO_COVERAGE = ExtractBool(parentNode, "GL_SAMPLE_ALPHA_TO_COVERAGE");
        GL_SAMPLE_ALPHA_TO_ONE = ExtractBool(parentNode, "GL_SAMPLE_ALPHA_TO_ONE");
        GL_SAMPLE_COVERAGE = ExtractBool(parentNode, "GL_SAMPLE_COVERAGE");
        GL_SAMPLE_COVERAGE_VALUE = ExtractDouble(parentNode, "GL_SAMPLE_COVERAGE_VALUE");
        GL_SAMPLE_COVERAGE_INVERT = ExtractBool(parentNode, "GL_SAMPLE_COVERAGE_INVERT");
    }

    public Boolean GL_MULTISAMPLE { get; private set; }
    public Boolean GL_SAMPLE_ALPHA_TO_COVERAGE { get; private set; }
    public Boolean GL_SAMPLE_ALPHA_TO_ONE { get; private set; }
    public Boolean GL_SAMPLE_COVERAGE { get; private set; }
    public Double GL_SAMPLE_COVERAGE_VALUE { get; private set; }
    public Boolean GL_SAMPLE_COVERAGE_INVERT { get; private set; }

    
}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_MATERIAL_COLOR_INDICES : XMLParse
{
    /// <summary>
    /// Same shape as GL_POLYGON_MODE, two strings from GL_FRONT and GL_BACK children, but the keys
    /// are looked up under a different parent element.
    /// </summary>
    public GL_MATERIAL_COLOR_INDICES(System.Xml.XmlNode parentNode)
    {
        GL_FRONT = ExtractString(parentNode, "GL_FRONT");
        GL_BACK = ExtractString(parentNode, "GL_BACK");
    }

    public String GL_FRONT { get; private set; }
    public String GL_BACK { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_COLOR_MATERIAL_FACE  : XMLParse
{
    /// <summary>
    /// faceNode is reused for the second lookup. Each side is optional on its own, so XML holding
    /// only GL_FRONT gives a built GL_FRONT Face and a null GL_BACK.
    /// </summary>
    public GL_COLOR_MATERIAL_FACE(System.Xml.XmlNode parentNode)
    {
        XmlNode faceNode = parentNode.SelectSingleNode("GL_FRONT");
        if (faceNode != null)
            GL_FRONT = new Face(faceNode);
        faceNode = parentNode.SelectSingleNode("GL_BACK");
        if (faceNode != null)
            GL_BACK = new Face(faceNode);

    }

    public Face GL_FRONT { get; private set; }
    public Face GL_BACK { get; private set; }


}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class Face :XMLParse
{
    /// <summary>
    /// The four colour values stay as strings; only the shininess exponent is parsed as a number.
    /// </summary>
    public Face(System.Xml.XmlNode parentNode)
    {
        GL_AMBIENT = ExtractString(parentNode, "GL_AMBIENT");
        GL_DIFFUSE = ExtractString(parentNode, "GL_DIFFUSE");
        GL_SPECULAR = ExtractString(parentNode, "GL_SPECULAR");
        GL_EMISSION = ExtractString(parentNode, "GL_EMISSION");
        GL_SHININESS = ExtractDouble(parentNode, "GL_SHININESS");
    }


    public String GL_AMBIENT { get; private set; }
    public String GL_DIFFUSE { get; private set; }
    public String GL_SPECULAR { get; private set; }
    public String GL_EMISSION { get; private set; }
    public Double GL_SHININESS { get; private set; }
}


[TypeConverter(typeof(ExpandableObjectConverter))]
public abstract class GL_Samplers
{
    /// <summary>
    /// Stays null when the node has no Uniform children; otherwise it holds one slot per Uniform
    /// child, in document order.
    /// </summary>
    Sampler[] samplers;

    public GL_Samplers(System.Xml.XmlNode parentNode)
    {
        // SelectNodes with the relative path "Uniform" matches only direct children with that
        // name, so Uniform elements nested deeper are not collected.
        System.Xml.XmlNodeList nodeList = parentNode.SelectNodes("Uniform");

        int count = nodeList.Count;
        // With zero matches the array is never allocated and the loop below does not run, so
        // Samplers returns null rather than an empty array.
        if (count > 0)
            samplers = new Sampler[count];

        // i follows document order, so array slot i holds the Sampler for the i-th Uniform child;
        // three children fill slots 0, 1 and 2. An exception from any Sampler constructor aborts
        // the whole collection.
        int i = 0;
        foreach (System.Xml.XmlNode child in nodeList)
        {
            Sampler samp = new Sampler(child);
            if (samp != null)
                samplers[i] = samp;
            ++i;
        }
    }

    public Sampler[] Samplers { get { return samplers; } private set { } }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class Sampler : XMLParse
{
    public Sampler(System.Xml.XmlNode parentNode)
    {

        // Location comes from an attribute, not a child element, and it is required: if it is
        // absent, GetNamedItem returns null and the next line throws. Convert.ToInt32 throws
        // FormatException for non-integer text.
        System.Xml.XmlNode LocationParam = parentNode.Attributes.GetNamedItem("Location");
        UniformLocation = System.Convert.ToInt32(LocationParam.InnerText);
        SamplerType = ExtractString(parentNode, "SamplerType");

        // The Texture child is optional; without it SamplerUnit stays null while location and type
        // are still filled.
        XmlNode TextureNode = parentNode.SelectSingleNode("Texture");
        if (TextureNode != null)
            SamplerUnit = new SamplerUnit(TextureNode);
    }

    public Int32 UniformLocation { get; private set; }

    public String SamplerType { get; private set; }
    public SamplerUnit SamplerUnit { get; private set; }

}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class SamplerUnit : XMLParse
{
    public SamplerUnit(System.Xml.XmlNode parentNode)
    {
        // These locals share names with the properties and shadow them, which is why every
        // assignment here uses this.; without it the value would go to the local.
        System.Xml.XmlNode SamplerID = parentNode.Attributes.GetNamedItem("Sampler");

        // Only SamplerID gets a fallback: a missing Sampler attribute yields the text "N/A".
        if (SamplerID != null)
            this.SamplerID = SamplerID.InnerText;
        else
            this.SamplerID = "N/A";

        System.Xml.XmlNode TextureUnit = parentNode.Attributes.GetNamedItem("Unit");
        // A missing Unit, Target or Id attribute leaves TextureUnit 0, TextureTarget null and
        // BoundTextureID 0, so a stored 0 can also mean the attribute was absent. Present Unit and
        // Id values must be integer text, or Convert.ToInt32 throws.
        if (TextureUnit != null)
            this.TextureUnit = System.Convert.ToInt32(TextureUnit.InnerText);

        System.Xml.XmlNode TextureTarget = parentNode.Attributes.GetNamedItem("Target");
        if (TextureTarget != null)
            this.TextureTarget = TextureTarget.InnerText;

        System.Xml.XmlNode BoundTextureID = parentNode.Attributes.GetNamedItem("Id");
        if (BoundTextureID != null)
            this.BoundTextureID = System.Convert.ToInt32(BoundTextureID.InnerText);

        
        // The texture parameters are read from children of the Texture element; base and max level
        // are Int32, the three LOD values Double, and the rest strings.
        GL_TEXTURE_2D = ExtractString(parentNode, "GL_TEXTURE_2D");
        GL_TEXTURE_BASE_LEVEL = ExtractInt32(parentNode, "GL_TEXTURE_BASE_LEVEL");
        GL_TEXTURE_MAX_LEVEL = ExtractInt32(parentNode, "GL_TEXTURE_MAX_LEVEL");
        GL_TEXTURE_MIN_FILTER = ExtractString(parentNode, "GL_TEXTURE_MIN_FILTER");
        GL_TEXTURE_MAG_FILTER = ExtractString(parentNode, "GL_TEXTURE_MAG_FILTER");
        GL_TEXTURE_WRAP_S = ExtractString(parentNode, "GL_TEXTURE_WRAP_S");
        GL_TEXTURE_WRAP_T = ExtractString(parentNode, "GL_TEXTURE_WRAP_T");
        GL_TEXTURE_WRAP_R = ExtractString(parentNode, "GL_TEXTURE_WRAP_R");
        GL_TEXTURE_MIN_LOD = ExtractDouble(parentNode, "GL_TEXTURE_MIN_LOD");
        GL_TEXTURE_MAX_LOD = ExtractDouble(parentNode, "GL_TEXTURE_MAX_LOD");
        GL_TEXTURE_LOD_BIAS = ExtractDouble(parentNode, "GL_TEXTURE_LOD_BIAS");
        GL_TEXTURE_BORDER_COLOR = ExtractString(parentNode, "GL_TEXTURE_BORDER_COLOR");
        GL_DEPTH_TEXTURE_MODE = ExtractString(parentNode, "GL_DEPTH_TEXTURE_MODE");
        GL_TEXTURE_COMPARE_MODE = ExtractString(parentNode, "GL_TEXTURE_COMPARE_MODE");
        GL_TEXTURE_COMPARE_FUNC = ExtractString(parentNode, "GL_TEXTURE_COMPARE_FUNC");
        GL_TEXTURE_SRGB_DECODE_EXT = ExtractString(parentNode, "GL_TEXTURE_SRGB_DECODE_EXT");
        GL_GENERATE_MIPMAP = ExtractString(parentNode, "GL_GENERATE_MIPMAP");

 
    }

    public String SamplerID { get; private set;  }
    public Int32 TextureUnit { get; private set; }
    public String TextureTarget { get; private set; }
    public Int32 BoundTextureID { get; private set;  }

    public String GL_TEXTURE_2D { get; private set; }
    public Int32 GL_TEXTURE_BASE_LEVEL { get; private set; }
    public Int32 GL_TEXTURE_MAX_LEVEL { get; private set; }
    public String GL_TEXTURE_MIN_FILTER { get; private set; }
    public String GL_TEXTURE_MAG_FILTER { get; private set; }
    public String GL_TEXTURE_WRAP_S { get; private set; }
    public String GL_TEXTURE_WRAP_T { get; private set; }
    public String GL_TEXTURE_WRAP_R { get; private set; }
    public Double GL_TEXTURE_MIN_LOD { get; private set; }
    public Double GL_TEXTURE_MAX_LOD { get; private set; }
    public Double GL_TEXTURE_LOD_BIAS { get; private set; }
    public String GL_TEXTURE_BORDER_COLOR { get; private set; }
    public String GL_DEPTH_TEXTURE_MODE { get; private set; }
    public String GL_TEXTURE_COMPARE_MODE { get; private set; }
    public String GL_TEXTURE_COMPARE_FUNC { get; private set; }
    public String GL_TEXTURE_SRGB_DECODE_EXT { get; private set; }
    public String GL_GENERATE_MIPMAP { get; private set; }

    
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_TessellationControlShader_RenderState : XMLParse
{
    /// <summary>
    /// The program id is read as Int32; constant limits and patch defaults come from optional
    /// CONSTANTS and TESS_CONTROL children and stay null when those are missing.
    /// </summary>
    public GL_TessellationControlShader_RenderState(System.Xml.XmlNode parentNode)
    {
        GL_CURRENT_PROGRAM = ExtractInt32(parentNode, "GL_CURRENT_PROGRAM");
        
        // The local Constants shadows the property of the same name, hence this.Constants on
        // assignment; the same holds for Parameters below.
        XmlNode Constants = parentNode.SelectSingleNode("CONSTANTS");
        if (Constants != null)
            this.Constants = new TessellationControlConstants(Constants);

        // The TESS_CONTROL element maps to a PatchParameters object.
        XmlNode Parameters = parentNode.SelectSingleNode("TESS_CONTROL");
        if (Parameters != null)
            this.Parameters = new PatchParameters(Parameters);
    }

    public Int32 GL_CURRENT_PROGRAM { get; private set; }
    public TessellationControlConstants Constants { get; private set; }
    public PatchParameters Parameters { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class PatchParameters : XMLParse
{
    public PatchParameters(System.Xml.XmlNode parentNode)
    {
        // The default outer and inner tessellation levels are kept as strings rather than parsed
        // into numbers.
        PATCH_DEFAULT_OUTER_LEVEL = ExtractString(parentNode, "PATCH_DEFAULT_OUTER_LEVEL");
        PATCH_DEFAULT_INNER_LEVEL = ExtractString(parentNode, "PATCH_DEFAULT_INNER_LEVEL");
    }

    public String PATCH_DEFAULT_OUTER_LEVEL { get; private set; }
    public String PATCH_DEFAULT_INNER_LEVEL { get; private set; }
}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class TessellationControlConstants : XMLParse
{
    public TessellationControlConstants(System.Xml.XmlNode parentNode)
    {
        // All seven limits are read as Int32 from the CONSTANTS element passed in by the
        // render-state constructor.
        MAX_TESS_CONTROL_UNIFORM_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_CONTROL_UNIFORM_COMPONENTS");
        MAX_TESS_CONTROL_OUTPUT_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_CONTROL_OUTPUT_COMPONENTS");
        MAX_TESS_PATCH_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_PATCH_COMPONENTS");
        MAX_TESS_CONTROL_TOTAL_OUTPUT_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_CONTROL_TOTAL_OUTPUT_COMPONENTS");
        MAX_TESS_CONTROL_INPUT_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_CONTROL_INPUT_COMPONENTS");
        MAX_TESS_GEN_LEVEL = ExtractInt32(parentNode, "MAX_TESS_GEN_LEVEL");
        MAX_COMBINED_TESS_CONTROL_UNIFORM_COMPONENTS = ExtractInt32(parentNode, "MAX_COMBINED_TESS_CONTROL_UNIFORM_COMPONENTS");
    }

    public Int32 MAX_TESS_CONTROL_UNIFORM_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_CONTROL_OUTPUT_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_PATCH_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_CONTROL_TOTAL_OUTPUT_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_CONTROL_INPUT_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_GEN_LEVEL { get; private set; }
    public Int32 MAX_COMBINED_TESS_CONTROL_UNIFORM_COMPONENTS { get; private set; }
    

}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_TessellationControlShader_Samplers : GL_Samplers
{

    /// <summary>
    /// Adds nothing; the Uniform collection comes from GL_Samplers.
    /// </summary>
    public GL_TessellationControlShader_Samplers(System.Xml.XmlNode parentNode)
        : base(parentNode) {}

}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_TessellationEvaluationShader_RenderState : XMLParse
{
    /// <summary>
    /// Mirrors the control-stage state but has no patch parameters; only the CONSTANTS child is
    /// looked up, and Constants stays null without it.
    /// </summary>
    public GL_TessellationEvaluationShader_RenderState(System.Xml.XmlNode parentNode)
    {
        GL_CURRENT_PROGRAM = ExtractInt32(parentNode, "GL_CURRENT_PROGRAM");

        XmlNode Constants = parentNode.SelectSingleNode("CONSTANTS");
        if (Constants != null)
            this.Constants = new TessellationEvaluationConstants(Constants);

        
    }

    public Int32 GL_CURRENT_PROGRAM { get; private set; }
    public TessellationEvaluationConstants Constants { get; private set; }
}


[TypeConverter(typeof(ExpandableObjectConverter))]
public class TessellationEvaluationConstants : XMLParse
{
    public TessellationEvaluationConstants(System.Xml.XmlNode parentNode)
    {
        // The four evaluation-stage limits are read as Int32 from the CONSTANTS element.
        MAX_TESS_EVALUATION_UNIFORM_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_EVALUATION_UNIFORM_COMPONENTS");
        MAX_TESS_EVALUATION_OUTPUT_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_EVALUATION_OUTPUT_COMPONENTS");
        MAX_TESS_EVALUATION_INPUT_COMPONENTS = ExtractInt32(parentNode, "MAX_TESS_EVALUATION_INPUT_COMPONENTS");
        MAX_COMBINED_TESS_EVALUATION_UNIFORM_COMPONENTS = ExtractInt32(parentNode, "MAX_COMBINED_TESS_EVALUATION_UNIFORM_COMPONENTS");
    }

    public Int32 MAX_TESS_EVALUATION_UNIFORM_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_EVALUATION_OUTPUT_COMPONENTS { get; private set; }
    public Int32 MAX_TESS_EVALUATION_INPUT_COMPONENTS { get; private set; }
    public Int32 MAX_COMBINED_TESS_EVALUATION_UNIFORM_COMPONENTS { get; private set; }

}

[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_TessellationEvaluationShader_Samplers : GL_Samplers
{

    /// <summary>
    /// Same as the other stage subclasses: a separate type over the shared GL_Samplers parsing.
    /// </summary>
    public GL_TessellationEvaluationShader_Samplers(System.Xml.XmlNode parentNode)
        : base(parentNode) { }

}



[TypeConverter(typeof(ExpandableObjectConverter))]
public class GL_VS_RenderState : XMLParse
{
    /// <summary>
    /// Unlike GL_FS_RenderState, all three parts are built unconditionally from the same parentNode
    /// rather than from separate child elements, so Viewport, Transform and Scissor are never null
    /// once the constructor returns.
    /// </summary>
    public GL_VS_RenderState(System.Xml.XmlNode parentNode)
    {
        Viewport = new Viewport(parentNode);
        Transform = new Transform(parentNode);
        Scissor = new Scissor(parentNode);
    }

    public Viewport Viewport { get; private set; }

    public Transform Transform { get; private set; }

    public Scissor Scissor { get; private set; }
}
