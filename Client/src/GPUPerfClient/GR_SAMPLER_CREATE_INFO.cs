/*
 * Reads sampler creation settings from XML, each from the child element whose name attribute
 * matches the property. Filter, addressing modes, compare function and border colour stay as
 * strings. The LOD bias and LOD range are floats, and the anisotropy limit is an unsigned 32-bit
 * count.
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
    public class GR_SAMPLER_CREATE_INFO : XMLParse
    {
        public GR_SAMPLER_CREATE_INFO(XmlNode inParentNode)
        {
            filter = ExtractString(inParentNode,"./*[@name='filter']");
            addressU = ExtractString(inParentNode, "./*[@name='addressU']");
            addressV = ExtractString(inParentNode, "./*[@name='addressV']");
            addressW = ExtractString(inParentNode, "./*[@name='addressW']");
            mipLodBias = ExtractFloat(inParentNode, "./*[@name='mipLodBias']");
            maxAnisotropy = ExtractUInt32(inParentNode, "./*[@name='maxAnisotropy']");
            compareFunc = ExtractString(inParentNode, "./*[@name='compareFunc']");
            // minLod and maxLod are read separately, and nothing here checks that minLod is at
            // most maxLod, so values such as 8 and 2 are kept as read.
            minLod = ExtractFloat(inParentNode, "./*[@name='minLod']");
            maxLod = ExtractFloat(inParentNode, "./*[@name='maxLod']");
            borderColor = ExtractString(inParentNode, "./*[@name='borderColor']");
        }

        public string filter { get; private set; }
        public string addressU { get; private set; }
        public string addressV { get; private set; }
        public string addressW { get; private set; }
        public float mipLodBias { get; private set; }
        public UInt32 maxAnisotropy { get; private set; }
        public string compareFunc { get; private set; }
        public float minLod { get; private set; }
        public float maxLod { get; private set; }
        public string borderColor { get; private set; }
    }
}
