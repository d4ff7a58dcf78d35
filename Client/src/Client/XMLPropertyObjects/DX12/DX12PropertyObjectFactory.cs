using System.Xml;

namespace Client.XMLPropertyObjects.DX12
{
    /// <summary>
    /// this class is used to create subclasses of XMLParse for DX12 create info XML
    /// </summary>
    public class DX12PropertyObjectFactory
    {
        /// <summary>
        /// The "//" query searches the whole owner document, not just inParentNode. The first child
        /// of CreateInfo names the create-info type.
        /// </summary>
        public static XMLParse CreateInstance(XmlNode inParentNode)
        {
            // narrow down to the DX12 createInfo
            inParentNode = inParentNode.SelectSingleNode("//CreateInfo").ChildNodes[0];
            XMLParse newCreateInfoParse;

            // look in the core header
            newCreateInfoParse = DX12CorePropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);

            // look in the custom defines
            if (newCreateInfoParse == null)
            {
                // Custom definitions are consulted only when the core factory returns null. The
                // result is null if neither factory recognises the element.
                newCreateInfoParse = DX12CustomPropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);
            }

            return newCreateInfoParse;
        }
    }
}
