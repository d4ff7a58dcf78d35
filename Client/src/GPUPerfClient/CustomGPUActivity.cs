/*
 * Reads the argument records for indirect draws, indexed indirect draws and dispatches from XML.
 * Each constructor takes every value from the child element whose name attribute matches the
 * property. It stores the value as a 32-bit integer behind a private setter.
 */
using System;
using LANLETRA.GDTControls;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml;

namespace GPUPerfClient
{   
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DRAW_INDIRECT_ARG : XMLParse
    {
        /// <summary>
        /// The four counts are read independently; no relation between them is checked here, such
        /// as instanceCount being nonzero.
        /// </summary>
        public GR_DRAW_INDIRECT_ARG(XmlNode inParentNode)
        {
            vertexCount = ExtractUInt32(inParentNode, "./*[@name='vertexCount']");
            instanceCount = ExtractUInt32(inParentNode, "./*[@name='instanceCount']");
            firstVertex = ExtractUInt32(inParentNode, "./*[@name='firstVertex']");
            firstInstance = ExtractUInt32(inParentNode, "./*[@name='firstInstance']");
        }

        public UInt32 vertexCount { get; private set; }
        public UInt32 instanceCount { get; private set; }
        public UInt32 firstVertex { get; private set; }
        public UInt32 firstInstance { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DRAW_INDEXED_INDIRECT_ARG : XMLParse
    {
        public GR_DRAW_INDEXED_INDIRECT_ARG(XmlNode inParentNode)
        {
            indexCount = ExtractUInt32(inParentNode, "./*[@name='indexCount']");
            instanceCount = ExtractUInt32(inParentNode, "./*[@name='instanceCount']");
            firstIndex = ExtractUInt32(inParentNode, "./*[@name='firstIndex']");
            // This is the only field read with the signed extractor and stored as Int32, so
            // negative values such as -4 fit the property.
            vertexOffset = ExtractInt32(inParentNode, "./*[@name='vertexOffset']");
            firstInstance = ExtractUInt32(inParentNode, "./*[@name='firstInstance']");
        }

        public UInt32 indexCount { get; private set; }
        public UInt32 instanceCount { get; private set; }
        public UInt32 firstIndex { get; private set; }
        public Int32 vertexOffset { get; private set; }
        public UInt32 firstInstance { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DISPATCH_INDIRECT_ARG : XMLParse
    {
        public GR_DISPATCH_INDIRECT_ARG(XmlNode inParentNode)
        {
            x = ExtractUInt32(inParentNode, "./*[@name='x']");
            y = ExtractUInt32(inParentNode, "./*[@name='y']");
            z = ExtractUInt32(inParentNode, "./*[@name='z']");
        }

        public UInt32 x { get; private set; }
        public UInt32 y { get; private set; }
        public UInt32 z { get; private set; }
    }
}
