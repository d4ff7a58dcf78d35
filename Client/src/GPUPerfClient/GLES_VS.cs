/*
 * Models vertex-stage state read from XML: viewport, transform and scissor. GLES_VS_RenderState
 * passes the same element to all three constructors. GLESTransform then looks for its own
 * transform child under that element.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.XPath;

namespace GPUPerfClient
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLES_VS_RenderState : XMLParse
    {
        public GLES_VS_RenderState(XmlNode parentNode)
        {
            this.Viewport = new Viewport(parentNode);
            this.Transform = new GLESTransform(parentNode);
            this.Scissor = new Scissor(parentNode);
        }
        public Viewport Viewport
        {
            get;
            private set;
        }
        public GLESTransform Transform
        {
            get;
            private set;
        }
        public Scissor Scissor
        {
            get;
            private set;
        }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLESTransform : XMLParse
    {
        public GLESTransform(XmlNode parentNode)
        {
            // The lookup is case-sensitive and needs a lowercase transform child. Without one,
            // both flags keep their default of false.
            XmlNode node = parentNode.SelectSingleNode("transform");
            if (node != null)
            {
                GL_NORMALIZE = ExtractBool(node, "GL_NORMALIZE");
                GL_RESCALE_NORMAL = ExtractBool(node, "GL_RESCALE_NORMAL");              
            }
        }

        public bool GL_NORMALIZE
        {
            get;
            private set;
        }
        public bool GL_RESCALE_NORMAL
        {
            get;
            private set;
        }
   
    }
}
