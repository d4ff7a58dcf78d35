/*
 * Builds fixed, read-only views of colour blend state from XML. The create-info object gathers one
 * target blend state per matching child element, plus a blend constant. Each object reads its
 * values in its constructor through the XMLParse helpers, using XPath that picks the child whose
 * name attribute matches the property. ExpandableObjectConverter lets a property grid open the
 * nested objects.
 */
using System.Linq;
using LANLETRA.GDTControls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{
    /// <summary>
    /// Holds one render target's blend settings: the enable flag is read as a bool, and the factors
    /// and functions are kept as the raw strings from the XML.
    /// </summary>
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_COLOR_TARGET_BLEND_STATE: XMLParse
    {
        public GR_COLOR_TARGET_BLEND_STATE(XmlNode inParentNode)
        {
            blendEnable=ExtractBool(inParentNode, "./*[@name='blendEnable']");
            srcBlendColor=ExtractString(inParentNode, "./*[@name='srcBlendColor']");
            destBlendColor = ExtractString(inParentNode, "./*[@name='destBlendColor']");
            blendFuncColor = ExtractString(inParentNode, "./*[@name='blendFuncColor']");
            srcBlendAlpha = ExtractString(inParentNode, "./*[@name='srcBlendAlpha']");
            destBlendAlpha = ExtractString(inParentNode, "./*[@name='destBlendAlpha']");
            blendFuncAlpha = ExtractString(inParentNode, "./*[@name='blendFuncAlpha']");
        }

        public bool blendEnable { get; private set; }
        public string srcBlendColor { get; private set; }
        public string destBlendColor { get; private set; }
        public string blendFuncColor { get; private set; }
        public string srcBlendAlpha { get; private set; }
        public string destBlendAlpha { get; private set; }
        public string blendFuncAlpha { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_COLOR_BLEND_STATE_CREATE_INFO: XMLParse
    {
        public GR_COLOR_BLEND_STATE_CREATE_INFO(XmlNode inParentNode)
        {
            _target = new List<GR_COLOR_TARGET_BLEND_STATE>();

            // Matches child elements by element name rather than by name attribute. Each
            // GR_COLOR_TARGET_BLEND_STATE child becomes one entry, in document order, and when
            // none match the list is empty.
            XmlNodeList targetInfoList = inParentNode.SelectNodes("GR_COLOR_TARGET_BLEND_STATE");
            foreach (XmlNode gr_color_target_blend_stateInfo in targetInfoList)
            {
                _target.Add(new GR_COLOR_TARGET_BLEND_STATE(gr_color_target_blend_stateInfo));
            }
            blendConst = ExtractFloat(inParentNode, "./*[@name='blendConst']");
        }

        public GR_COLOR_TARGET_BLEND_STATE[] target
        {
            get
            {
                // ToArray makes a new copy on each get, so callers can't change the stored list.
                return _target.ToArray();
            }
        }
        public float blendConst { get; private set; }
        private List<GR_COLOR_TARGET_BLEND_STATE> _target;
    }
}
