/*
 * Reads rasterizer and multisample creation settings from XML into expandable property-grid
 * objects. Fill mode, cull mode and face winding stay as strings, while the bias values are typed.
 * The constant bias is a signed 32-bit integer, and the clamp and slope factor are floats. The
 * multisample record keeps only its sample count.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_RASTER_STATE_CREATE_INFO:XMLParse
    {
        public GR_RASTER_STATE_CREATE_INFO(XmlNode inParentNode)
        {
            fillMode = ExtractString(inParentNode, "./*[@name='fillMode']");
            cullMode = ExtractString(inParentNode, "./*[@name='cullMode']");
            frontFace = ExtractString(inParentNode, "./*[@name='frontFace']");
            // Signed, so negative bias values are kept; the clamp and slope factor are read
            // separately and are not checked against it.
            depthBias = ExtractInt32(inParentNode, "./*[@name='depthBias']");
            depthBiasClamp = ExtractFloat(inParentNode, "./*[@name='depthBiasClamp']");
            slopeScaledDepthBias = ExtractFloat(inParentNode, "./*[@name='slopeScaledDepthBias']");
        }

        public string fillMode { get; private set; }
        public string cullMode { get; private set; }
        public string frontFace { get; private set; }
        public Int32 depthBias { get; private set; }
        public float depthBiasClamp { get; private set; }
        public float slopeScaledDepthBias { get; private set; }
    }

    
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_MSAA_STATE_CREATE_INFO:XMLParse
    {
        public GR_MSAA_STATE_CREATE_INFO (XmlNode inParentNode)
        {
            samples = ExtractUInt32 (inParentNode, "./*[@name='samples']");
        }

        public UInt32 samples { get; private set; }
    }
}
