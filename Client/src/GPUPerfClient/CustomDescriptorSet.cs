/*
 * Reads descriptor set creation, attachment and slot records from XML, and provides a factory that
 * builds a wrapper object from a type name string. A slot's constructor checks its object type
 * first. A nested-set slot parses a GR_DESCRIPTOR_SET_MAPPING from its pNextLevelSet child, and
 * any other slot reads a shader entity index instead. The factory returns the base XMLParse type,
 * so callers must test or cast the result.
 */
using System;
using LANLETRA.GDTControls;
using System.Xml;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Schema;

namespace GPUPerfClient
{
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DESCRIPTOR_SET_CREATE_INFO : XMLParse
    {
        public GR_DESCRIPTOR_SET_CREATE_INFO(XmlNode inParentNode)
        {
            slots = ExtractUInt32(inParentNode, "./*[@name='slots']");
        }
        public UInt32 slots { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DESCRIPTOR_SET_ATTACH_INFO : XMLParse
    {
        public GR_DESCRIPTOR_SET_ATTACH_INFO(XmlNode inParentNode)
        {
            descriptorSet = ExtractString(inParentNode, "./*[@name='descriptorSet']");
            slotOffset = ExtractUInt32(inParentNode, "./*[@name='slotOffset']");

        }

        public string descriptorSet { get; private set; }
        public UInt32 slotOffset { get; private set; }
    }

    public class CustomPropertyObjectFactory
    {
        /// <summary>
        /// The switch matches inWrapperType exactly and with case. Only the two listed names build
        /// an object; any other name, such as GR_VIEWPORT, returns null.
        /// </summary>
        static public XMLParse CreateInstance(XmlNode inParentNode, string inWrapperType)
        {
            XMLParse work = null;

            switch (inWrapperType)
            {
                case "GR_DESCRIPTOR_SLOT_INFO":
                    work = new GR_DESCRIPTOR_SLOT_INFO(inParentNode);
                    break;
                case "GR_GPU_TIMESTAMP_CALIBRATION":
                    work = new GR_GPU_TIMESTAMP_CALIBRATION(inParentNode);
                    break;
                default:
                    break;
            }
            return work;
        }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DESCRIPTOR_SLOT_INFO : XMLParse
    {
        public GR_DESCRIPTOR_SLOT_INFO(XmlNode inParentNode)
        {
            slotObjectType = ExtractString(inParentNode,"./*[@name='slotObjectType']");
            // Only one branch runs, so the other property keeps its default. A
            // GR_SLOT_NEXT_DESCRIPTOR_SET slot has shaderEntityIndex 0, and any other slot has
            // pNextLevelSet null.
            if (slotObjectType.Equals("GR_SLOT_NEXT_DESCRIPTOR_SET"))
            {
                var plnNode = inParentNode.SelectSingleNode("./*[@name='pNextLevelSet']");
                pNextLevelSet = new GR_DESCRIPTOR_SET_MAPPING(plnNode);
            }
            else
            {
                shaderEntityIndex = ExtractUInt32(inParentNode, "./*[@name='shaderEntityIndex']");
            }
        }
        public string slotObjectType { get; private set; }
        public UInt32 shaderEntityIndex { get; private set; }
        public GR_DESCRIPTOR_SET_MAPPING pNextLevelSet { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_GPU_TIMESTAMP_CALIBRATION : XMLParse
    {
        /// <summary>
        /// These are public fields rather than properties with private setters like the other
        /// records, so any holder can overwrite them after construction.
        /// </summary>
        public ulong gpuTimestamp;
        public ulong cpuWinPerfCounter;
        public GR_GPU_TIMESTAMP_CALIBRATION (XmlNode inParentNode)
        {
            gpuTimestamp = ExtractUInt64(inParentNode, "./*[@name='gpuTimestamp']");
            cpuWinPerfCounter = ExtractUInt64(inParentNode, "./*[@name='cpuWinPerfCounter']");
        }
    }
}
