/*
 * Wraps parts of captured GLES state, read from XML nodes, in read-only objects whose nested
 * values a property grid can expand through ExpandableObjectConverter.
 * GLES_FrameBuffer_RenderState looks for optional ColorBuffer, StencilBuffer and DepthBuffer child
 * elements and builds one wrapper for each one it finds. GLESColorBuffer pulls its blend, dither,
 * draw-buffer and clear values through the XMLParse extract helpers. Values are set only in
 * constructors behind private setters, so a wrapper reflects its node as it stood at construction.
 */
using System;
using System.Xml;
using System.ComponentModel;
using GPUPerfClient;

#region wrappers

/// <summary>
/// GLES_CS_Samplers
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GLES_CS_Samplers : GL_Samplers
{
    /// <summary>
    /// Passes the node straight to the GL_Samplers base constructor; this subclass adds no members,
    /// so any parsing comes from the base.
    /// </summary>
    public GLES_CS_Samplers(XmlNode parentNode) : base(parentNode)
    {
    }
}

/// <summary>
/// GLES_FrameBuffer_RenderState
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GLES_FrameBuffer_RenderState
{
    /// <summary>
    /// Each buffer section is optional: SelectSingleNode returns null when the child element is
    /// absent, and the matching property is then left null, so readers must check ColorBuffer,
    /// StencilBuffer and DepthBuffer before use. The lookups match direct child elements by tag
    /// only.
    /// </summary>
    public GLES_FrameBuffer_RenderState(XmlNode parentNode)
    {
        XmlNode subNode = parentNode.SelectSingleNode("ColorBuffer");
        if (subNode != null)
        {
            ColorBuffer = new GLESColorBuffer(subNode);
        }

        subNode = parentNode.SelectSingleNode("StencilBuffer");
        if (subNode != null)
        {
            StencilBuffer = new GLESStencilBuffer(subNode);
        }

        subNode = parentNode.SelectSingleNode("DepthBuffer");
        if (subNode != null)
        {
            DepthBuffer = new GLESDepthBuffer(subNode);
        }
    }
    public GLESColorBuffer ColorBuffer { get; private set; }
    public GLESStencilBuffer StencilBuffer { get; private set; }
    public GLESDepthBuffer DepthBuffer { get; private set; }
    public AccumBuffer AccumBuffer { get; private set; }
}

/// <summary>
/// GLESColorBuffer
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class GLESColorBuffer : XMLParse
{
    public GLESColorBuffer(XmlNode parentNode)
    {
        GL_BLEND = ExtractBool(parentNode, "GL_BLEND");
        GL_BLEND_SRC_RGB = ExtractString(parentNode, "GL_BLEND_SRC_RGB");
        GL_BLEND_SRC_ALPHA = ExtractString(parentNode, "GL_BLEND_SRC_ALPHA");
        GL_BLEND_DST_RGB = ExtractString(parentNode, "GL_BLEND_DST_RGB");
        GL_BLEND_DST_ALPHA = ExtractString(parentNode, "GL_BLEND_DST_ALPHA");
        GL_BLEND_EQUATION_RGB = ExtractString(parentNode, "GL_BLEND_EQUATION_RGB");
        GL_BLEND_EQUATION_ALPHA = ExtractString(parentNode, "GL_BLEND_EQUATION_ALPHA");
        GL_BLEND_COLOR = ExtractString(parentNode, "GL_BLEND_COLOR");
        GL_DITHER = ExtractBool(parentNode, "GL_DITHER");
        // Read as an integer but not used to bound the reads below: all eight GL_DRAW_BUFFER0 to
        // GL_DRAW_BUFFER7 entries are extracted whatever its value, so a value of 4 still leaves
        // entries 4 to 7 read from the node.
        GL_MAX_DRAW_BUFFERS = ExtractInt32(parentNode, "GL_MAX_DRAW_BUFFERS");
        GL_DRAW_BUFFER0 = ExtractString(parentNode, "GL_DRAW_BUFFER0");
        GL_DRAW_BUFFER1 = ExtractString(parentNode, "GL_DRAW_BUFFER1");
        GL_DRAW_BUFFER2 = ExtractString(parentNode, "GL_DRAW_BUFFER2");
        GL_DRAW_BUFFER3 = ExtractString(parentNode, "GL_DRAW_BUFFER3");
        GL_DRAW_BUFFER4 = ExtractString(parentNode, "GL_DRAW_BUFFER4");
        GL_DRAW_BUFFER5 = ExtractString(parentNode, "GL_DRAW_BUFFER5");
        GL_DRAW_BUFFER6 = ExtractString(parentNode, "GL_DRAW_BUFFER6");
        GL_DRAW_BUFFER7 = ExtractString(parentNode, "GL_DRAW_BUFFER7");
        GL_COLOR_WRITEMASK = ExtractString(parentNode, "GL_COLOR_WRITEMASK");
        GL_COLOR_CLEAR_VALUE = ExtractString(parentNode, "GL_COLOR_CLEAR_VALUE");
    }

    public Boolean GL_BLEND { get; private set; }
    public String GL_BLEND_SRC_RGB { get; private set; }
    public String GL_BLEND_SRC_ALPHA { get; private set; }
    public String GL_BLEND_DST_RGB { get; private set; }
    public String GL_BLEND_DST_ALPHA { get; private set; }
    public String GL_BLEND_EQUATION_RGB { get; private set; }
    public String GL_BLEND_EQUATION_ALPHA { get; private set; }
    public String GL_BLEND_COLOR { get; private set; }
    public Boolean GL_DITHER { get; private set; }
    public Int32 GL_MAX_DRAW_BUFFERS { get; private set; }
    public String GL_DRAW_BUFFER0 { get; private set; }
    public String GL_DRAW_BUFFER1 { get; private set; }
    public String GL_DRAW_BUFFER2 { get; private set; }
    public String GL_DRAW_BUFFER3 { get; private set; }
    public String GL_DRAW_BUFFER4 { get; private set; }
    public String GL_DRAW_BUFFER5 { get; private set; }
    public String GL_DRAW_BUFFER6 { get; private set; }
    public String GL_DRAW_BUFFER7 { get; private set; }
    public String GL_COLOR_WRITEMASK { get; private set; }
    public String GL_COLOR_CLEAR_VALUE { get; private set; }
}

#endregion
