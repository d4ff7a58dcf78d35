/*
 * Builds a graphics pipeline description from XML by handing each part to a nested wrapper. The
 * constructor finds the five shader-stage children and the five fixed-function state children by
 * their name attribute. It passes each node to the matching wrapper's constructor and lastly reads
 * the flags string itself. ExpandableObjectConverter lets a property grid open the resulting tree
 * level by level.
 */
using LANLETRA.GDTControls;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml;
using System.ComponentModel;

namespace GPUPerfClient
{
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class GR_GRAPHICS_PIPELINE_CREATE_INFO : XMLParse
    {
        public GR_GRAPHICS_PIPELINE_CREATE_INFO(XmlNode inParentNode)
        {
            // All five stages use the same GR_PIPELINE_SHADER type, each read from its own child.
            // The constructor creates one object per stage whatever that node holds.
            var vsNode = inParentNode.SelectSingleNode("./*[@name='vs']");
            vs = new GR_PIPELINE_SHADER(vsNode);

            var hsNode = inParentNode.SelectSingleNode("./*[@name='hs']");
            hs = new GR_PIPELINE_SHADER(hsNode);

            var dsNode = inParentNode.SelectSingleNode("./*[@name='ds']");
            ds = new GR_PIPELINE_SHADER(dsNode);

            var gsNode = inParentNode.SelectSingleNode("./*[@name='gs']");
            gs = new GR_PIPELINE_SHADER(gsNode);

            var psNode = inParentNode.SelectSingleNode("./*[@name='ps']");
            ps = new GR_PIPELINE_SHADER(psNode);

            var iaNode = inParentNode.SelectSingleNode("./*[@name='iaState']");
            iaState = new GR_PIPELINE_IA_STATE(iaNode);

            var tessStateNode = inParentNode.SelectSingleNode("./*[@name='tessState']");
            tessState = new GR_PIPELINE_TESS_STATE(tessStateNode);

            var rsNode = inParentNode.SelectSingleNode("./*[@name='rsState']");
            rsState = new GR_PIPELINE_RS_STATE(rsNode);

            var cbNode = inParentNode.SelectSingleNode("./*[@name='cbState']");
            cbState = new GR_PIPELINE_CB_STATE(cbNode);

            var dbNode = inParentNode.SelectSingleNode("./*[@name='dbState']");
            dbState = new GR_PIPELINE_DB_STATE(dbNode);

            // Read after the nested objects; the order has no effect because no read depends on
            // another.
            flags = ExtractString(inParentNode,"./*[@name='flags']");
        }

        public GR_PIPELINE_SHADER vs { get; private set; }
        public GR_PIPELINE_SHADER hs { get; private set; }
        public GR_PIPELINE_SHADER ds { get; private set; }
        public GR_PIPELINE_SHADER gs { get; private set; }
        public GR_PIPELINE_SHADER ps { get; private set; }
        public GR_PIPELINE_IA_STATE iaState { get; private set; }
        public GR_PIPELINE_TESS_STATE tessState { get; private set; }
        public GR_PIPELINE_RS_STATE rsState { get; private set; }
        public GR_PIPELINE_CB_STATE cbState { get; private set; }
        public GR_PIPELINE_DB_STATE dbState { get; private set; }
        public string flags { get; private set; }
    }
}
