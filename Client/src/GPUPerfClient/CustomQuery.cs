/*
 * Reads pipeline statistics results and query pool creation settings from XML. The statistics
 * constructor pulls eleven 64-bit counters, each from the child whose name attribute matches the
 * property, and keeps them behind private setters. The pool record keeps its query type as text
 * and its slot count as an unsigned 32-bit value. Both types carry ExpandableObjectConverter so a
 * property grid can show them as expandable nodes.
 */
using System;
using LANLETRA.GDTControls;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{   
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_PIPELINE_STATISTICS_DATA:XMLParse
    {
        public GR_PIPELINE_STATISTICS_DATA(XmlNode inParentNode)
        {
            // No read depends on another, so reordering these eleven lines changes no result.
            psInvocations = ExtractUInt64(inParentNode, "./*[@name='psInvocations']");
            cPrimitives = ExtractUInt64(inParentNode, "./*[@name='cPrimitives']");
            cInvocations = ExtractUInt64(inParentNode, "./*[@name='cInvocations']");
            vsInvocations = ExtractUInt64(inParentNode, "./*[@name='vsInvocations']");
            gsInvocations = ExtractUInt64(inParentNode, "./*[@name='gsInvocations']");
            gsPrimitives = ExtractUInt64(inParentNode, "./*[@name='gsPrimitives']");
            iaPrimitives = ExtractUInt64(inParentNode, "./*[@name='iaPrimitives']");
            iaVertices = ExtractUInt64(inParentNode, "./*[@name='iaVertices']");
            hsInvocations = ExtractUInt64(inParentNode, "./*[@name='hsInvocations']");
            dsInvocations = ExtractUInt64(inParentNode, "./*[@name='dsInvocations']");
            csInvocations = ExtractUInt64(inParentNode, "./*[@name='csInvocations']");
        }
        public UInt64 psInvocations { get; private set; }
        public UInt64 cPrimitives { get; private set; }
        public UInt64 cInvocations { get; private set; }
        public UInt64 vsInvocations { get; private set; }
        public UInt64 gsInvocations { get; private set; }
        public UInt64 gsPrimitives { get; private set; }
        public UInt64 iaPrimitives { get; private set; }
        public UInt64 iaVertices { get; private set; }
        public UInt64 hsInvocations { get; private set; }
        public UInt64 dsInvocations { get; private set; }
        public UInt64 csInvocations { get; private set; }
    }

    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_QUERY_POOL_CREATE_INFO : XMLParse
    {
        public GR_QUERY_POOL_CREATE_INFO(XmlNode inParentNode)
        {
            // queryType stays a string, so nothing here ties the slot count to a particular kind
            // of query.
            queryType = ExtractString(inParentNode, "./*[@name='queryType']");
            slots = ExtractUInt32(inParentNode, "./*[@name='slots']");
        }
        public string queryType { get; private set; }
        public UInt32 slots { get; private set; }
    }
}
