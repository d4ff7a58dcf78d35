/*
 * Turns the stencil and depth sections of OpenGL ES state, held as XML, into read-only objects
 * that a property grid can expand. Each constructor gets the XML element for one section. It fills
 * every property by calling an XMLParse extract helper with the element name that matches the
 * property, so property names and element names must stay the same. Values are fixed once the
 * constructor returns, because every setter is private and only the constructor assigns.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;


namespace GPUPerfClient
{
    /// <summary>
    /// Front-face and back-face stencil state. parentNode goes unchanged to every Extract call, so
    /// it must be the element that holds the GL_STENCIL_* entries, not its parent.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESStencilBuffer : XMLParse
    {
        public GLESStencilBuffer(XmlNode parentNode)
        {
            // The attachment, the reference values and the clear value become ints, and the test
            // enable becomes a bool. Functions, operations and masks stay strings, so a mask is
            // shown in the text form the XML uses rather than as a number.
            GL_STENCIL_ATTACHMENT = ExtractInt32(parentNode, "GL_STENCIL_ATTACHMENT");
            GL_STENCIL_TEST = ExtractBool(parentNode, "GL_STENCIL_TEST");
            GL_STENCIL_FUNC = ExtractString(parentNode, "GL_STENCIL_FUNC");
            GL_STENCIL_VALUE_MASK = ExtractString(parentNode, "GL_STENCIL_VALUE_MASK");
            GL_STENCIL_REF = ExtractInt32(parentNode, "GL_STENCIL_REF");
            GL_STENCIL_FAIL = ExtractString(parentNode, "GL_STENCIL_FAIL");
            GL_STENCIL_PASS_DEPTH_FAIL = ExtractString(parentNode, "GL_STENCIL_PASS_DEPTH_FAIL");
            GL_STENCIL_PASS_DEPTH_PASS = ExtractString(parentNode, "GL_STENCIL_PASS_DEPTH_PASS");
            // The back-face entries mirror the front-face ones above, with BACK_ added to each
            // name. Keep each pair read with the same Extract type so the two sides line up in the
            // grid.
            GL_STENCIL_BACK_FUNC = ExtractString(parentNode, "GL_STENCIL_BACK_FUNC");
            GL_STENCIL_BACK_VALUE_MASK = ExtractString(parentNode, "GL_STENCIL_BACK_VALUE_MASK");
            GL_STENCIL_BACK_REF = ExtractInt32(parentNode, "GL_STENCIL_BACK_REF");
            GL_STENCIL_BACK_FAIL = ExtractString(parentNode, "GL_STENCIL_BACK_FAIL");
            GL_STENCIL_BACK_PASS_DEPTH_FAIL = ExtractString(parentNode, "GL_STENCIL_BACK_PASS_DEPTH_FAIL");
            GL_STENCIL_BACK_PASS_DEPTH_PASS = ExtractString(parentNode, "GL_STENCIL_BACK_PASS_DEPTH_PASS");
            GL_STENCIL_WRITEMASK = ExtractString(parentNode, "GL_STENCIL_WRITEMASK");
            GL_STENCIL_BACK_WRITEMASK = ExtractString(parentNode, "GL_STENCIL_BACK_WRITEMASK");
            GL_STENCIL_CLEAR_VALUE = ExtractInt32(parentNode, "GL_STENCIL_CLEAR_VALUE");
        }

        /// <summary>
        /// Set once in the constructor. The ExpandableObjectConverter on the class makes this a
        /// child row when the object is expanded in a property grid.
        /// </summary>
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
        /// An int, while the value mask that applies to it is a string, so any code that compares
        /// the two must parse the mask first.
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
        public int GL_STENCIL_CLEAR_VALUE
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Depth counterpart of GLESStencilBuffer, built the same way from the GL_DEPTH_* entries of
    /// one element.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESDepthBuffer : XMLParse
    {
        public GLESDepthBuffer(XmlNode parentNode)
        {
            GL_DEPTH_ATTACHMENT = ExtractInt32(parentNode, "GL_DEPTH_ATTACHMENT");
            GL_DEPTH_TEST = ExtractBool(parentNode, "GL_DEPTH_TEST");
            GL_DEPTH_FUNC = ExtractString(parentNode, "GL_DEPTH_FUNC");
            // Unlike the stencil write masks, which stay strings, the depth write mask is read as
            // a bool, because depth writes are only on or off.
            GL_DEPTH_WRITEMASK = ExtractBool(parentNode, "GL_DEPTH_WRITEMASK");
            // Read as a double to fit the fractional depth range, for example 1.0 or 0.5. The
            // stencil clear value is an int.
            GL_DEPTH_CLEAR_VALUE = ExtractDouble(parentNode, "GL_DEPTH_CLEAR_VALUE");
        }

        public int GL_DEPTH_ATTACHMENT
        {
            get;
            private set;
        }
        public bool GL_DEPTH_TEST
        {
            get;
            private set;
        }
        public string GL_DEPTH_FUNC
        {
            get;
            private set;
        }
        public bool GL_DEPTH_WRITEMASK
        {
            get;
            private set;
        }
        public double GL_DEPTH_CLEAR_VALUE
        {
            get;
            private set;
        }
    }
}
