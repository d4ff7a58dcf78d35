/*
 * Wraps two XML-described records, command buffer creation settings and a memory reference. Each
 * is read once in its constructor by selecting the child element whose name attribute matches the
 * property, and each value is kept as a string.
 */
using LANLETRA.GDTControls;
using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_CMD_BUFFER_CREATE_INFO : XMLParse
    {
        public GR_CMD_BUFFER_CREATE_INFO(XmlNode inParentNode)
        {
            queueType = ExtractString(inParentNode, "./*[@name='queueType']");
            flags = ExtractString(inParentNode, "./*[@name='flags']");
        }

        public string queueType { get; private set; }
        public string flags { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_MEMORY_REF : XMLParse
    {
        public GR_MEMORY_REF(XmlNode inParentNode)
        {
            // mem is kept as text and is not resolved to any object.
            mem = ExtractString(inParentNode, "./*[@name='mem']");
            flags = ExtractString(inParentNode, "./*[@name='flags']");
        }

        public string mem { get; private set; }
        public string flags { get; private set; }
    }
}
