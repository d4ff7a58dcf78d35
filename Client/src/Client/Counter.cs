/*
 * Holds one counter's descriptive fields, fills them from an XML element, and converts the name to
 * and from a display label that ends in a short usage suffix. FromXML reads the name, description,
 * data type and usage child elements, and can split a category out of a description written as
 * "#category#text". GetNameWithUsage and SeparateNameAndUsage form a round trip for the four usage
 * values they know. Index and ClientIndex start at -1 and change only through their setters.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Client
{
    [Serializable]
    public class Counter
    {

        private string name = string.Empty;
        private string description = string.Empty;
        private string dataType = string.Empty;
        private string usage = string.Empty;
        private string category = string.Empty;
        private int index = -1;
        private int clientIndex = -1;

        public string Name
        {
            get 
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        public string DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
            }
        }
        public string Usage
        {
            get
            {
                return usage;
            }
            set
            {
                usage = value;
            }
        }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        public int ClientIndex
        {
            get
            {
                return clientIndex;
            }
            set
            {
                clientIndex = value;
            }
        }

        /// <summary>
        /// The four fields are assigned only after all four child nodes are found, so a failed call
        /// leaves the earlier values in place and returns false with a message. On success
        /// errorMessage is empty. Category is set only when the description has the
        /// "#category#text" form; otherwise it keeps whatever it held.
        /// </summary>
        public bool FromXML(XmlNode xmlNode, out string errorMessage)
        {
            XmlNode nameNode = null;
            XmlNode descriptionNode = null;
            XmlNode dataTypeNode = null;
            XmlNode usageNode = null;

            try
            {
                nameNode = xmlNode.SelectSingleNode("./name");
                descriptionNode = xmlNode.SelectSingleNode("./description");
                dataTypeNode = xmlNode.SelectSingleNode("./datatype");
                usageNode = xmlNode.SelectSingleNode("./usage");
            }
            catch
            {
                errorMessage = "Could not find required counter information.";
                return false;
            }

            if (nameNode == null || descriptionNode == null || dataTypeNode == null || usageNode == null)
            {
                errorMessage = "Could not find required counter information.";
                return false;
            }

            name = nameNode.InnerText;
            description = descriptionNode.InnerText;
            dataType = dataTypeNode.InnerText;
            usage = usageNode.InnerText;

            // The second test guarantees a second '#', so Split yields at least three tokens. For
            // example, "#Memory#Bytes in use" splits into "", "Memory" and "Bytes in use", giving
            // category "Memory" and description "Bytes in use". Any text after a third '#' is
            // dropped.
            if (description.StartsWith("#") && description.IndexOf('#', 1) >= 0)
            {
                string[] tokens = description.Split('#');
                category = tokens[1];
                description = tokens[2];
            }

            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Gives the bare name without a usage suffix, so a list that shows counters displays only
        /// the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Gets the counter name, with the usage attached.
        /// There are 4 legal usage endings for counter names.
        /// 
        /// (%)  usage.percentage  
        /// (ms) usage.milliseconds    
        /// (b)  usage.bytes
        /// (kb) usage.kilobytes
        /// </summary>
        public string GetNameWithUsage()
        {
            // Any usage other than the four listed, including an empty one, returns the name
            // unchanged. For example, name "Frame time" with usage "milliseconds" gives "Frame
            // time (ms)".
            string nameWithUsage = name;
            if (usage == "percentage")
            {
                nameWithUsage += " (%)";
            }
            else if (usage == "milliseconds") 
            {
                nameWithUsage += " (ms)";
            }
            else if (usage == "bytes")
            {
                nameWithUsage += " (b)";
            }
            else if (usage == "kilobytes")
            {
                nameWithUsage += " (kb)";
            }
            return nameWithUsage;
        }

        /// <summary>
        /// Sets the counter name and usage by separating the nameWithUsage into two parts.
        /// </summary>
        /// <param name="nameWithUsage">The name of the counter, with (%), (ms), (b), or (kb) at the end.</param>
        public void SeparateNameAndUsage(string nameWithUsage)
        {
            // Suffixes are tested in the order %, ms, b, kb, and the first match wins. The name is
            // cut at the first occurrence of that suffix, so "GPU busy (%)" becomes name "GPU
            // busy" with usage "percentage". The leading space keeps " (b)" from matching inside "
            // (kb)". If no suffix is found, neither name nor usage changes.
            if (nameWithUsage.Contains(" (%)"))
            {
                name = nameWithUsage.Remove(nameWithUsage.IndexOf(" (%)"));
                usage = "percentage";
            }
            else if (nameWithUsage.Contains(" (ms)"))
            {
                name = nameWithUsage.Remove(nameWithUsage.IndexOf(" (ms)"));
                usage = "milliseconds";
            }
            else if (nameWithUsage.Contains(" (b)"))
            {
                name = nameWithUsage.Remove(nameWithUsage.IndexOf(" (b)"));
                usage = "bytes";
            }
            else if (nameWithUsage.Contains(" (kb)"))
            {
                name = nameWithUsage.Remove(nameWithUsage.IndexOf(" (kb)"));
                usage = "kilobytes";
            }
        }
    }
}
