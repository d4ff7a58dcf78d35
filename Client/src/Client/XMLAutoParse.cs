/*
 * Flattens XML into lookups keyed by node name: node text always, plus float and ulong values when
 * those flags are on, recursing through every node. The string overload clears the three lists and
 * loads the text into the shared XMLConverter.XmlDoc, which replaces whatever document that class
 * last parsed. It then passes the top-level nodes to the node-list overload, which can also be
 * called directly to add to the lists without clearing them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Client
{
    public class XMLAutoParse
    {
        public XMLAutoParse()
        {
            // Float parsing is on and ulong parsing is off unless the caller changes the flags
            // before converting.
            MakeFloats = true;
            MakeUlong = false;
            Values = new SortedList<string, string>();
            ValuesFloat = new SortedList<string, float>();
            ValuesUlong = new SortedList<string, ulong>();
        }

        public bool MakeFloats { get; set; }
        public bool MakeUlong { get; set; }

        public SortedList<string, string> Values { get; private set; }
        public SortedList<string, float> ValuesFloat { get; private set; }
        public SortedList<string, ulong> ValuesUlong { get; private set; }


        public bool Convert(XmlNodeList xmlNodes)
        {
            // Keys are node names, so a later node with the same name overwrites an earlier one,
            // and text nodes are stored under "#text". A parent's InnerText joins all its
            // descendant text, e.g. <a><b>1</b><c>2</c></a> gives a="12", b="1" and c="2".
            foreach (XmlNode node in xmlNodes)
            {
                // set the string value
                Values[node.Name] = node.InnerText;

                // set the float if it is a float
                float valueFloat;
                if (MakeFloats && Single.TryParse(node.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out valueFloat))
                {
                    ValuesFloat[node.Name] = valueFloat;
                }

                // set the ulong if it is a ulong
                ulong valueUlong;
                if (MakeUlong && UInt64.TryParse(node.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out valueUlong))
                {
                    ValuesUlong[node.Name] = valueUlong;
                }

                if (!Convert(node.ChildNodes))
                {
                    return false;
                }
            }
            return true;
        }


        public bool Convert(String xmlString)
        {
            // Clearing first means keys from a previous conversion never carry over into this one.
            Values.Clear();
            ValuesFloat.Clear();
            ValuesUlong.Clear();

            try
            {
                XMLConverter.XmlDoc.LoadXml(xmlString);
            }
            catch
            {
                return false;
            }

            XmlNodeList xmlNodes = XMLConverter.XmlDoc.ChildNodes;

            return Convert(xmlNodes);
        }
    }
}
