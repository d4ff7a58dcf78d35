/*
 * Parses an XML string and keeps the text of the first description element found under any hwinfo
 * element. On bad XML or a missing element FromXML returns false with a message and leaves
 * description unchanged; on success it overwrites description and clears the message.
 */
using System;
using System.Xml;

namespace Client
{
    /// <summary>
    /// The hardware the counters come from, read from the hwinfo element of CounterInfo.xml:
    /// &lt;hwinfo&gt;&lt;description&gt;...&lt;/description&gt;&lt;/hwinfo&gt;.
    /// </summary>
    [Serializable]
    public class HWInfo
    {
        public string description = string.Empty;

        public bool FromXML(string xmlString, out string errorMessage)
        {
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(xmlString);
            }
            catch
            {
                errorMessage = "Invalid hardware information XML.";
                return false;
            }

            // The leading // finds hwinfo at any depth.
            XmlNode descriptionNode = xmlDocument.SelectSingleNode("//hwinfo/description");
            if (descriptionNode == null)
            {
                errorMessage = "Could not find the hardware information.";
                return false;
            }

            description = descriptionNode.InnerText;
            errorMessage = string.Empty;
            return true;
        }
    }
}
