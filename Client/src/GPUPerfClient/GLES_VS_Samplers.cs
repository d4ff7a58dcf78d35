/*
 * The vertex-stage sampler list. The constructor hands its node to GLES_Samplers, which builds one
 * GLESSampler per Uniform child.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;

namespace GPUPerfClient
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GLES_VS_Samplers : GLES_Samplers
    {
        public GLES_VS_Samplers(XmlNode parentNode)
            : base(parentNode) 
        {
        }
    }
}
