using System.Xml;
using GPUPerfClient;

namespace Client.XMLPropertyObjects.Mantle
{
    /// <summary>
    /// this class is used to create subclasses of XMLParse for Mantle create info XML
    /// </summary>
    public class MantlePropertyObjectFactory
    {
        /// <summary>
        /// Only the first child of the first CreateInfo element anywhere in the document is used.
        /// If there is no CreateInfo, SelectSingleNode returns null and this throws.
        /// </summary>
        public static XMLParse CreateInstance(XmlNode inParentNode)
        {
            // narrow down to the Mantle createInfo
            inParentNode = inParentNode.SelectSingleNode("//CreateInfo").ChildNodes[0];

            // look in the core header
            XMLParse newCreateInfoParse = CorePropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);

            // look in the debug header
            if (newCreateInfoParse == null)
            {
                // The factories are tried in a fixed order, and the first non-null result wins.
                // The core definitions therefore take precedence over debug, extension,
                // perf-profile, WSI-Win and custom ones for the same element name.
                newCreateInfoParse = DebugPropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);
            }

            if (newCreateInfoParse == null)
            {
                // look in the extension header
                newCreateInfoParse = ExtensionPropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);
                if (newCreateInfoParse == null)
                {
                    // look in the perf extension header
                    newCreateInfoParse = PerfProfileExtensionPropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);

                    // look in the wsiwin extension header
                    if (newCreateInfoParse == null)
                    {
                        newCreateInfoParse = WsiWinExtensionPropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);

                        // look in the custom defines
                        if (newCreateInfoParse == null)
                        {
                            newCreateInfoParse = CustomPropertyObjectFactory.CreateInstance(inParentNode, inParentNode.Name);
                        }
                    }
                }
            }

            // This is null when no factory recognises the element name.
            return newCreateInfoParse;
        }
    }
}
