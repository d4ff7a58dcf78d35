// RenderState_FrameBuffer.cs
//             - GL_FrameBuffer_RenderState
//             - Fog
//             - ColorBuffer
//             - StencilBuffer

using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;

namespace GPUPerfClient
{
    /// <summary>
    /// Groups the framebuffer-related sections of the state: Fog, ColorBuffer, StencilBuffer,
    /// DepthBuffer, AccumBuffer and FrameBuffer. For each one it looks for a direct child element
    /// with that name and builds the matching object. Like GLES_FS_RenderState, it is not an
    /// XMLParse itself.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GL_FrameBuffer_RenderState
    {
        /// <summary>
        /// Each section is optional and independent. A missing element leaves only that property
        /// null, and the order of the lookups does not matter because each reads a different child.
        /// Adding a section needs one more lookup here and one more property below.
        /// </summary>
        public GL_FrameBuffer_RenderState(XmlNode parentNode)
        {
            // Element names are case-sensitive, so a child named fog in lowercase would not be
            // found and Fog would stay null.
            XmlNode node = parentNode.SelectSingleNode("Fog");
            if(node != null)
            {
                this.Fog = new Fog(node);
            }
            node = parentNode.SelectSingleNode("ColorBuffer");
            if (node != null)
            {
                this.ColorBuffer = new ColorBuffer(node);
            }
            node = parentNode.SelectSingleNode("StencilBuffer");
            if (node != null)
            {
                this.StencilBuffer = new StencilBuffer(node);
            }
            // DepthBuffer, AccumBuffer and FrameBuffer are parsed by their own classes. This
            // constructor only decides whether each one is created.
            node = parentNode.SelectSingleNode("DepthBuffer");
            if (node != null)
            {
                this.DepthBuffer = new DepthBuffer(node);
            }
            node = parentNode.SelectSingleNode("AccumBuffer");
            if (node != null)
            {
                this.AccumBuffer = new AccumBuffer(node);
            }
            node = parentNode.SelectSingleNode("FrameBuffer");
            if (node != null)
            {
                this.FrameBuffer = new FrameBuffer(node);
            }
        }
        /// <summary>
        /// Null when the XML has no Fog element. The same holds for each section property below
        /// with its own element name.
        /// </summary>
        public Fog Fog
        {
            get;
            private set;
        }
        public ColorBuffer ColorBuffer
        {
            get;
            private set;
        }
        public StencilBuffer StencilBuffer
        {
            get;
            private set;
        }
        public DepthBuffer DepthBuffer
        {
            get;
            private set;

        }
        public AccumBuffer AccumBuffer
        {
            get;
            private set;
        }
        public FrameBuffer FrameBuffer
        {
            get;
            private set;
        }

    }

    /// <summary>
    /// Fog state plus GL_COLOR_SUM, all read from the entries of one Fog element through the
    /// XMLParse helpers.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Fog : XMLParse
    {
        public Fog(XmlNode parentNode)
        {
            // Enables are bools and numeric parameters are doubles. The color, the mode and the
            // coordinate source stay strings.
            GL_FOG = ExtractBool(parentNode, "GL_FOG");
            // The fog color is kept as one string rather than four components, so it shows as the
            // text held in the XML.
            GL_FOG_COLOR = ExtractString(parentNode, "GL_FOG_COLOR");
            // Index, density, start and end are doubles, so fractional values such as 0.25 are
            // kept instead of being cut to whole numbers.
            GL_FOG_INDEX = ExtractDouble(parentNode, "GL_FOG_INDEX");
            GL_FOG_DENSITY = ExtractDouble(parentNode, "GL_FOG_DENSITY");
            GL_FOG_START = ExtractDouble(parentNode, "GL_FOG_START");
            GL_FOG_END = ExtractDouble(parentNode, "GL_FOG_END");
            GL_FOG_MODE = ExtractString(parentNode, "GL_FOG_MODE");
            GL_FOG_COORD_SRC = ExtractString(parentNode, "GL_FOG_COORD_SRC");
            // GL_COLOR_SUM is read in this section, so it appears under Fog when the object is
            // expanded, not under ColorBuffer.
            GL_COLOR_SUM = ExtractBool(parentNode, "GL_COLOR_SUM");
           
        }

        public bool GL_FOG
        {
            get;
            private set;
        }
        public string GL_FOG_COLOR
        {
            get;
            private set;
        }
        public double GL_FOG_INDEX
        {
            get;
            private set;
        }
        public double GL_FOG_DENSITY
        {
            get;
            private set;
        }
        public double GL_FOG_START
        {
            get;
            private set;
        }
        public double GL_FOG_END
        {
            get;
            private set;
        }
        public string GL_FOG_MODE
        {
            get;
            private set;
        }
        public string GL_FOG_COORD_SRC
        {
            get;
            private set;
        }
        public bool GL_COLOR_SUM
        {
            get;
            private set;
        }
    }
    /// <summary>
    /// Alpha test, blending, dither, logic op, draw buffer, index and color write/clear state, read
    /// from one ColorBuffer element into 28 properties.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColorBuffer : XMLParse
    {
        public ColorBuffer(XmlNode parentNode)
        {
            // The alpha test reference is a double because it is a fractional value such as 0.5.
            // The compare function stays a string.
            GL_ALPHA_TEST = ExtractBool(parentNode, "GL_ALPHA_TEST");
            GL_ALPHA_TEST_FUNC = ExtractString(parentNode, "GL_ALPHA_TEST_FUNC");
            GL_ALPHA_TEST_REF = ExtractDouble(parentNode, "GL_ALPHA_TEST_REF");
            // Blend factors and equations are split into RGB and alpha parts. When separate
            // blending is in use, the two parts show as two different strings.
            GL_BLEND = ExtractBool(parentNode, "GL_BLEND");
            GL_BLEND_SRC_RGB = ExtractString(parentNode, "GL_BLEND_SRC_RGB");
            GL_BLEND_SRC_ALPHA = ExtractString(parentNode, "GL_BLEND_SRC_ALPHA");
            GL_BLEND_DST_RGB = ExtractString(parentNode, "GL_BLEND_DST_RGB");
            GL_BLEND_DST_ALPHA = ExtractString(parentNode, "GL_BLEND_DST_ALPHA");
            GL_BLEND_EQUATION_RGB = ExtractString(parentNode, "GL_BLEND_EQUATION_RGB");
            GL_BLEND_EQUATION_ALPHA = ExtractString(parentNode, "GL_BLEND_EQUATION_ALPHA");
            // GL_BLEND_COLOR, like the color write mask and clear color further down, is one
            // string rather than separate components.
            GL_BLEND_COLOR = ExtractString(parentNode, "GL_BLEND_COLOR");  
            GL_DITHER = ExtractBool(parentNode, "GL_DITHER");
            // Index-mode and color-mode logic op each get their own bool; GL_LOGIC_OP_MODE holds
            // the shared operation as a string.
            GL_INDEX_LOGIC_OP = ExtractBool(parentNode, "GL_INDEX_LOGIC_OP");
            GL_COLOR_LOGIC_OP = ExtractBool(parentNode, "GL_COLOR_LOGIC_OP");
            GL_LOGIC_OP_MODE = ExtractString(parentNode, "GL_LOGIC_OP_MODE");
            // GL_MAX_DRAW_BUFFERS does not limit the eight GL_DRAW_BUFFERn reads below. All eight
            // are always read, so with a maximum of 4, entries 4 to 7 are still requested.
            GL_MAX_DRAW_BUFFERS = ExtractInt32(parentNode, "GL_MAX_DRAW_BUFFERS");
            // Draw buffers use fixed slots 0 to 7. A ninth buffer would need a new property here
            // and a new line in this constructor.
            GL_DRAW_BUFFER0 = ExtractString(parentNode, "GL_DRAW_BUFFER0");
            GL_DRAW_BUFFER1 = ExtractString(parentNode, "GL_DRAW_BUFFER1");
            GL_DRAW_BUFFER2 = ExtractString(parentNode, "GL_DRAW_BUFFER2");
            GL_DRAW_BUFFER3 = ExtractString(parentNode, "GL_DRAW_BUFFER3");
            GL_DRAW_BUFFER4 = ExtractString(parentNode, "GL_DRAW_BUFFER4");
            GL_DRAW_BUFFER5 = ExtractString(parentNode, "GL_DRAW_BUFFER5");
            GL_DRAW_BUFFER6 = ExtractString(parentNode, "GL_DRAW_BUFFER6");
            GL_DRAW_BUFFER7 = ExtractString(parentNode, "GL_DRAW_BUFFER7");
            // The index-mode write mask stays a string, while the index clear value is a double.
            GL_INDEX_WRITEMASK = ExtractString(parentNode, "GL_INDEX_WRITEMASK");
            GL_INDEX_CLEAR_VALUE = ExtractDouble(parentNode, "GL_INDEX_CLEAR_VALUE");
            GL_COLOR_WRITEMASK = ExtractString(parentNode, "GL_COLOR_WRITEMASK");
            GL_COLOR_CLEAR_VALUE = ExtractString(parentNode, "GL_COLOR_CLEAR_VALUE");
        }

        public bool GL_ALPHA_TEST
        {
            get;
            private set;
        }
        public string GL_ALPHA_TEST_FUNC
        {
            get;
            private set;
        }
        public double GL_ALPHA_TEST_REF
        {
            get;
            private set;
        }
        public bool GL_BLEND
        {
            get;
            private set;
        }
        public string GL_BLEND_SRC_RGB
        {
            get;
            private set;
        }
        public string GL_BLEND_SRC_ALPHA
        {
            get;
            private set;
        }
        public string GL_BLEND_DST_RGB
        {
            get;
            private set;
        }
        public string GL_BLEND_DST_ALPHA
        {
            get;
            private set;
        }
        public string GL_BLEND_EQUATION_RGB
        {
            get;
            private set;
        }
        public string GL_BLEND_EQUATION_ALPHA
        {
            get;
            private set;
        }
        public string GL_BLEND_COLOR
        {
            get;
            private set;
        }
        public bool GL_DITHER
        {
            get;
            private set;
        }
        public bool GL_INDEX_LOGIC_OP
        {
            get;
            private set;
        }
        public bool GL_COLOR_LOGIC_OP
        {
            get;
            private set;
        }
        public string GL_LOGIC_OP_MODE
        {
            get;
            private set;
        }
        /// <summary>
        /// An int, so the grid shows it as a plain count next to the eight string draw-buffer
        /// entries.
        /// </summary>
        public int GL_MAX_DRAW_BUFFERS
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER0
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER1
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER2
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER3
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER4
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER5
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER6
        {
            get;
            private set;
        }
        public string GL_DRAW_BUFFER7
        {
            get;
            private set;
        }
        public string GL_INDEX_WRITEMASK
        {
            get;
            private set;
        }
        public double GL_INDEX_CLEAR_VALUE
        {
            get;
            private set;
        }
        public string GL_COLOR_WRITEMASK
        {
            get;
            private set;
        }
        public string GL_COLOR_CLEAR_VALUE
        {
            get;
            private set;
        }
    }
    /// <summary>
    /// Reads the same seventeen GL_STENCIL_* element names, with the same types, as
    /// GLESStencilBuffer. The two are separate types, so a parsing change in one is not picked up
    /// by the other.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class StencilBuffer : XMLParse
    {
        public StencilBuffer(XmlNode parentNode)
        {
            // The attachment, both reference values and the clear value are ints. Apart from the
            // test flag, every other entry is a string.
            GL_STENCIL_ATTACHMENT = ExtractInt32(parentNode, "GL_STENCIL_ATTACHMENT");
            GL_STENCIL_TEST = ExtractBool(parentNode, "GL_STENCIL_TEST");
            GL_STENCIL_FUNC = ExtractString(parentNode, "GL_STENCIL_FUNC");
            GL_STENCIL_VALUE_MASK = ExtractString(parentNode, "GL_STENCIL_VALUE_MASK");
            GL_STENCIL_REF = ExtractInt32(parentNode, "GL_STENCIL_REF");
            GL_STENCIL_FAIL = ExtractString(parentNode, "GL_STENCIL_FAIL");
            GL_STENCIL_PASS_DEPTH_FAIL = ExtractString(parentNode, "GL_STENCIL_PASS_DEPTH_FAIL");
            GL_STENCIL_PASS_DEPTH_PASS = ExtractString(parentNode, "GL_STENCIL_PASS_DEPTH_PASS");
            // The back-face entries match the front-face ones one for one, with BACK_ in each
            // name.
            GL_STENCIL_BACK_FUNC = ExtractString(parentNode, "GL_STENCIL_BACK_FUNC");
            GL_STENCIL_BACK_VALUE_MASK = ExtractString(parentNode, "GL_STENCIL_BACK_VALUE_MASK");
            GL_STENCIL_BACK_REF = ExtractInt32(parentNode, "GL_STENCIL_BACK_REF");
            GL_STENCIL_BACK_FAIL = ExtractString(parentNode, "GL_STENCIL_BACK_FAIL");
            GL_STENCIL_BACK_PASS_DEPTH_FAIL = ExtractString(parentNode, "GL_STENCIL_BACK_PASS_DEPTH_FAIL");
            GL_STENCIL_BACK_PASS_DEPTH_PASS = ExtractString(parentNode, "GL_STENCIL_BACK_PASS_DEPTH_PASS");         
            // Both write masks stay strings, like the value masks, so this class never combines
            // them with the int reference values.
            GL_STENCIL_WRITEMASK = ExtractString(parentNode, "GL_STENCIL_WRITEMASK");
            GL_STENCIL_BACK_WRITEMASK = ExtractString(parentNode, "GL_STENCIL_BACK_WRITEMASK");
            GL_STENCIL_CLEAR_VALUE = ExtractInt32(parentNode, "GL_STENCIL_CLEAR_VALUE");
        }

        public int GL_STENCIL_ATTACHMENT
        {
            get;
            private set;
        }
        public bool GL_STENCIL_TEST
        {
            get;
            private set;
        }
        public string GL_STENCIL_FUNC
        {
            get;
            private set;
        }
        public string GL_STENCIL_VALUE_MASK
        {
            get;
            private set;
        }
        /// <summary>
        /// Front-face reference as an int. Its mask, GL_STENCIL_VALUE_MASK, is a string, so
        /// comparing the two needs a parse first.
        /// </summary>
        public int GL_STENCIL_REF
        {
            get;
            private set;
        }
        public string GL_STENCIL_FAIL
        {
            get;
            private set;
        }
        public string GL_STENCIL_PASS_DEPTH_FAIL
        {
            get;
            private set;
        }
        public string GL_STENCIL_PASS_DEPTH_PASS
        {
            get;
            private set;
        }
        public string GL_STENCIL_BACK_FUNC
        {
            get;
            private set;
        }
        public string GL_STENCIL_BACK_VALUE_MASK
        {
            get;
            private set;
        }
        public int GL_STENCIL_BACK_REF
        {
            get;
            private set;
        }
        public string GL_STENCIL_BACK_FAIL
        {
            get;
            private set;
        }
        public string GL_STENCIL_BACK_PASS_DEPTH_FAIL
        {
            get;
            private set;
        }
        public string GL_STENCIL_BACK_PASS_DEPTH_PASS
        {
            get;
            private set;
        }
        public string GL_STENCIL_WRITEMASK
        {
            get;
            private set;
        }
        public string GL_STENCIL_BACK_WRITEMASK
        {
            get;
            private set;
        }
        /// <summary>
        /// The stencil clear value is an int, while the depth clear value in the depth section is a
        /// double.
        /// </summary>
        public int GL_STENCIL_CLEAR_VALUE
        {
            get;
            private set;
        }
    }
}
