/*
 * Reads depth-stencil state from XML into objects a property grid can expand. The create-info
 * constructor first extracts the depth and stencil scalars. It then finds the children named front
 * and back and hands each one to GR_DEPTH_STENCIL_OP, which reads that face's stencil operations,
 * comparison function and reference byte. Every value is set once in the constructors and exposed
 * through private setters.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DEPTH_STENCIL_OP:XMLParse
    {
        public GR_DEPTH_STENCIL_OP(XmlNode inParentNode)
        {
            stencilFailOp = ExtractString(inParentNode, "./*[@name='stencilFailOp']");
            stencilPassOp = ExtractString(inParentNode, "./*[@name='stencilPassOp']");
            stencilDepthFailOp = ExtractString(inParentNode, "./*[@name='stencilDepthFailOp']");
            stencilFunc = ExtractString(inParentNode, "./*[@name='stencilFunc']");
            // Stored as a Byte, so the reference value held here is limited to 0 through 255.
            stencilRef = ExtractByte(inParentNode, "./*[@name='stencilRef']");
        }

        public string stencilFailOp { get; private set; }
        public string stencilPassOp { get; private set; }
        public string stencilDepthFailOp { get; private set; }
        public string stencilFunc { get; private set; }
        public Byte stencilRef { get; private set; }
    }


    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_DEPTH_STENCIL_STATE_CREATE_INFO: XMLParse
    {
        public GR_DEPTH_STENCIL_STATE_CREATE_INFO(XmlNode inParentNode)
        {
            depthEnable = ExtractBool(inParentNode, "./*[@name='depthEnable']");
            depthWriteEnable = ExtractBool(inParentNode, "./*[@name='depthWriteEnable']");
            depthFunc = ExtractString(inParentNode, "./*[@name='depthFunc']");
            depthBoundsEnable = ExtractBool(inParentNode, "./*[@name='depthBoundsEnable']");
            minDepth = ExtractFloat(inParentNode, "./*[@name='minDepth']");
            maxDepth = ExtractFloat(inParentNode, "./*[@name='maxDepth']");
            stencilEnable = ExtractBool(inParentNode, "./*[@name='stencilEnable']");
            // Both masks are single bytes, the same width as the stencilRef each face reads.
            stencilReadMask = ExtractByte(inParentNode, "./*[@name='stencilReadMask']");
            stencilWriteMask = ExtractByte(inParentNode, "./*[@name='stencilWriteMask']");

            // Front and back use the same operation type but are read from separate children, so
            // the two faces can hold different settings.
            var frontNode = inParentNode.SelectSingleNode("./*[@name='front']");
            front = new GR_DEPTH_STENCIL_OP(frontNode);
            var backNode = inParentNode.SelectSingleNode("./*[@name='back']");
            back = new GR_DEPTH_STENCIL_OP(backNode);
        }

        public bool depthEnable { get; private set; }
        public bool depthWriteEnable { get; private set; }
        public string depthFunc { get; private set; }
        public bool depthBoundsEnable { get; private set; }
        public float minDepth { get; private set; }
        public float maxDepth { get; private set; }
        public bool stencilEnable { get; private set; }
        public Byte stencilReadMask { get; private set; }
        public Byte stencilWriteMask { get; private set; }
        public GR_DEPTH_STENCIL_OP front { get; private set; }
        public GR_DEPTH_STENCIL_OP back { get; private set; }
    }
}
