/*
 * Models the fragment-stage parts of OpenGL ES state read from XML: the samplers, the polygon
 * state and the multisample state. GLES_FS_Samplers only forwards its node to GLES_Samplers, so it
 * reads the same Uniform elements as any other stage. GLES_FS_RenderState looks for Polygon and
 * Multisample child elements and builds GLESPolygon and GLESMultisample from whichever it finds.
 * Those two fill their properties through the XMLParse extract helpers. Every value is set during
 * construction and is read-only afterwards.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;


namespace GPUPerfClient
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLES_FS_Samplers : GLES_Samplers
    {
        /// <summary>
        /// The node goes straight to the base constructor, which collects its Uniform children into
        /// the Samplers array.
        /// </summary>
        public GLES_FS_Samplers(XmlNode parentNode)
            : base(parentNode)
        {
        }
    }

    /// <summary>
    /// Does not derive from XMLParse. It only picks child elements and leaves their parsing to the
    /// section classes.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLES_FS_RenderState
    {
        public GLES_FS_RenderState(XmlNode parentNode)
        {
            // SelectSingleNode takes an XPath relative to parentNode, so "Polygon" matches only a
            // direct child with that exact, case-sensitive name. If there are several, the first
            // one wins.
            XmlNode node = parentNode.SelectSingleNode("Polygon");          
            // A missing section leaves the property null, so code that reads Polygon or
            // Multisample must allow for that.
            if (node != null)
            {
                this.Polygon = new GLESPolygon(node);
            }
            // The same local is reused for the second lookup; the Polygon result has already been
            // stored.
            node = parentNode.SelectSingleNode("Multisample");
            if (node != null)
            {
                this.Multisample = new GLESMultisample(node);
            }

        }
        public GLESPolygon Polygon
        {
            get;
            private set;
        }
        public GLESMultisample Multisample
        {
            get;
            private set;
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESPolygon : XMLParse
    {
        /// <summary>
        /// Sizes, widths and offset factors are read as doubles, the stipple pattern and repeat as
        /// ints, and every enable as a bool.
        /// </summary>
        public GLESPolygon(XmlNode parentNode)
        {
            GL_POINT_SIZE = ExtractDouble(parentNode, "GL_POINT_SIZE");
            GL_POINT_SIZE_MIN = ExtractDouble(parentNode, "GL_POINT_SIZE_MIN");
            GL_POINT_SIZE_MAX = ExtractDouble(parentNode, "GL_POINT_SIZE_MAX");
            GL_POINT_SMOOTH = ExtractBool(parentNode, "GL_POINT_SMOOTH");
            GL_POINT_FADE_THRESHOLD_SIZE = ExtractDouble(parentNode, "GL_POINT_FADE_THRESHOLD_SIZE");
            GL_POINT_SPRITE = ExtractBool(parentNode, "GL_POINT_SPRITE");
            GL_LINE_WIDTH = ExtractDouble(parentNode, "GL_LINE_WIDTH");
            GL_LINE_SMOOTH = ExtractBool(parentNode, "GL_LINE_SMOOTH");
            GL_LINE_STIPPLE = ExtractBool(parentNode, "GL_LINE_STIPPLE");
            // Held as a plain int, so a property grid shows the 16-bit pattern in decimal. For
            // example, 0x00FF shows as 255.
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

        public double GL_POINT_SIZE
        {
            get;
            private set;
        }
        public double GL_POINT_SIZE_MIN
        {
            get;
            private set;
        }
        public double GL_POINT_SIZE_MAX
        {
            get;
            private set;
        }
        public bool GL_POINT_SMOOTH
        {
            get;
            private set;
        }
        public double GL_POINT_FADE_THRESHOLD_SIZE
        {
            get;
            private set;
        }
        public bool GL_POINT_SPRITE
        {
            get;
            private set;
        }
        public double GL_LINE_WIDTH
        {
            get;
            private set;
        }
        public bool GL_LINE_SMOOTH
        {
            get;
            private set;
        }
        public bool GL_LINE_STIPPLE
        {
            get;
            private set;
        }
        public int GL_LINE_STIPPLE_PATTERN
        {
            get;
            private set;
        }
        public int GL_LINE_STIPPLE_REPEAT
        {
            get;
            private set;
        }
        public bool GL_POLYGON_SMOOTH
        {
            get;
            private set;
        }
        public bool GL_POLYGON_STIPPLE
        {
            get;
            private set;
        }
        public bool GL_POLYGON_OFFSET_POINT
        {
            get;
            private set;
        }
        public bool GL_POLYGON_OFFSET_LINE
        {
            get;
            private set;
        }
        public bool GL_POLYGON_OFFSET_FILL
        {
            get;
            private set;
        }
        public double GL_POLYGON_OFFSET_FACTOR
        {
            get;
            private set;
        }
        public double GL_POLYGON_OFFSET_UNITS
        {
            get;
            private set;
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESMultisample : XMLParse
    {
        /// <summary>
        /// Only GL_SAMPLE_COVERAGE_VALUE is numeric; every other entry here is an enable read as a
        /// bool.
        /// </summary>
        public GLESMultisample(XmlNode parentNode)
        {
            GL_MULTISAMPLE = ExtractBool(parentNode, "GL_MULTISAMPLE");

            GL_SAMPLE_ALPHA_TO_COVERAGE = ExtractBool(parentNode, "GL_SAMPLE_ALPHA_TO_COVERAGE");
            GL_SAMPLE_ALPHA_TO_ONE = ExtractBool(parentNode, "GL_SAMPLE_ALPHA_TO_ONE"); 
            GL_SAMPLE_COVERAGE = ExtractBool(parentNode, "GL_SAMPLE_COVERAGE");
            // Read as a double so a fractional coverage such as 0.5 keeps its value instead of
            // being cut to an int.
            GL_SAMPLE_COVERAGE_VALUE = ExtractDouble(parentNode, "GL_SAMPLE_COVERAGE_VALUE");
            GL_SAMPLE_COVERAGE_INVERT = ExtractBool(parentNode, "GL_SAMPLE_COVERAGE_INVERT");
        }
        public bool GL_MULTISAMPLE
        {
            get;
            private set;
        }
        public bool GL_SAMPLE_ALPHA_TO_COVERAGE
        {
            get;
            private set;
        }
        public bool GL_SAMPLE_ALPHA_TO_ONE
        {
            get;
            private set;
        }
        public bool GL_SAMPLE_COVERAGE
        {
            get;
            private set;
        }
        public double GL_SAMPLE_COVERAGE_VALUE
        {
            get;
            private set;
        }
        public bool GL_SAMPLE_COVERAGE_INVERT
        {
            get;
            private set;
        }
        
    }

}
