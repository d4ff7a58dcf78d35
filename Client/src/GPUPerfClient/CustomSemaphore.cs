/*
 * Reads from XML the settings for creating a queue semaphore and for opening a shared one. Each
 * value comes from the child whose name attribute matches the property. The create record keeps
 * its initial count as an unsigned 32-bit number and its flags as text.
 */
using System;
using LANLETRA.GDTControls;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;

namespace GPUPerfClient
{   
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_QUEUE_SEMAPHORE_CREATE_INFO : XMLParse
    {
        public GR_QUEUE_SEMAPHORE_CREATE_INFO(XmlNode inParentNode)
        {
            initialCount = ExtractUInt32(inParentNode, "./*[@name='initialCount']");
            flags = ExtractString(inParentNode, "./*[@name='flags']");
        }

        public UInt32 initialCount { get; private set; }
        public string flags { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_QUEUE_SEMAPHORE_OPEN_INFO : XMLParse
    {
        public GR_QUEUE_SEMAPHORE_OPEN_INFO(XmlNode inParentNode)
        {
            sharedSemaphore = ExtractString(inParentNode, "./*[@name='sharedSemaphore']");
        }

        public string sharedSemaphore { get; private set; }
    }
}
