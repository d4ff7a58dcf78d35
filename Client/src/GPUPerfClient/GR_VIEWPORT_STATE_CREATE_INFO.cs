/*
 * Reads viewport state from XML. The viewport count and scissor flag come from named children.
 * Then every GR_VIEWPORT and GR_RECT child, matched by element name, becomes an entry in its own
 * list in document order.
 */
using System;
using LANLETRA.GDTControls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml;

namespace GPUPerfClient
{
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_VIEWPORT_STATE_CREATE_INFO : XMLParse
    {
        public GR_VIEWPORT_STATE_CREATE_INFO(XmlNode inParentNode)
        {
            // viewportCount is stored as read and is not compared with the number of GR_VIEWPORT
            // children, so a count of 2 can sit beside three parsed viewports.
            viewportCount = ExtractUInt32(inParentNode,"./*[@name='viewportCount']");
            scissorEnable = ExtractBool(inParentNode, "./*[@name='scissorEnable']");


            _viewports = new List<GR_VIEWPORT>();

            XmlNodeList viewportNodeList = inParentNode.SelectNodes("GR_VIEWPORT");
            foreach (XmlNode viewportInfo in viewportNodeList)
            {
                _viewports.Add(new GR_VIEWPORT(viewportInfo));
            }

            _scissors = new List<GR_RECT>();

            XmlNodeList scissorNodeList = inParentNode.SelectNodes("GR_RECT");
            foreach (XmlNode scissorInfo in scissorNodeList)
            {
                _scissors.Add(new GR_RECT(scissorInfo));
            }
        }
        public UInt32 viewportCount { get; private set; }
        public Boolean scissorEnable { get; private set; }
        public GR_VIEWPORT[] viewports
        {
            get
            {
                // Returns a new copy on each call, as scissors does, so callers can't change the
                // stored lists.
                return _viewports.ToArray();
            }
        }

        public GR_RECT[] scissors
        {
            get
            {
                return _scissors.ToArray();
            }
        }
        private List<GR_VIEWPORT> _viewports;
        private List<GR_RECT> _scissors;
    }

}
