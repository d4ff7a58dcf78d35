using System.ComponentModel;
using System.Xml;

namespace GPUPerfClient
{
    /// <summary>
    /// Multisample count and quality of a resource or pipeline, read from the "SampleDesc" child.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DXGI_SAMPLE_DESC : XMLParse
    {
        public uint Count { get; private set; }
        public uint Quality { get; private set; }
        public DXGI_SAMPLE_DESC(XmlNode inParentNode)
        {
            this.Count = base.ExtractUInt32(inParentNode, "./*[@name='Count']");
            this.Quality = base.ExtractUInt32(inParentNode, "./*[@name='Quality']");
        }
    }
}
