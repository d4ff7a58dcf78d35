/*
 * Passes its XML node unchanged to the GL_Samplers base constructor and adds no members of its
 * own.
 */
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;

namespace GPUPerfClient
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GL_CS_Samplers : GL_Samplers
    {
        public GL_CS_Samplers(XmlNode parentNode)
            : base(parentNode)
        {
        }
    }
}
