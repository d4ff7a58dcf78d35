/*
 * Reads a fence's creation flags from XML as a single string from the child whose name attribute
 * is flags, fixed after construction.
 */
using LANLETRA.GDTControls;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml;

namespace GPUPerfClient
{   
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_FENCE_CREATE_INFO : XMLParse
    {
        public GR_FENCE_CREATE_INFO(XmlNode inParentNode)
        {
            flags = ExtractString(inParentNode, "./*[@name='flags']");
        }

        public string flags { get; private set; }
    }
}
