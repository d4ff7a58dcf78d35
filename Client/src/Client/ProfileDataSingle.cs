/*
 * Holds one profiling result: draw calls with their hashes, a single row of numeric values with
 * matching headers, standard deviations, counters and a run count. FromXML parses profiler XML. It
 * requires exactly one drawcalllist element and one DrawCall element per converted draw call. It
 * then fills the headers and values from the first DrawCall's children only. FromXMLSimplified
 * reads every DrawCall into its own row and touches no instance. In both parsers an unparseable
 * value becomes NaN, so values keep their positions. Clear, like the constructor, leaves empty
 * lists and NumOfRun at 1.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Client
{
    /// <summary>
    /// Runtime serialization stores all private fields, including every list and the backing field
    /// of Time.
    /// </summary>
    [Serializable]
    public class ProfileDataSingle
    {
        private string profileName;
        private List<DrawCallInfo> drawCallList;
        private List<double> profileDataRow;
        private List<double> profileDataRowStdDev;
        private List<string> hashes;
        private List<Counter> counters;
        private List<string> profilerDataHeaders;

        public delegate void TwoParamDelegate(int a, int b);

        public ProfileDataSingle()
        {
            profileDataRow = new List<double>();
            profileDataRowStdDev = new List<double>();
            counters = new List<Counter>();
            drawCallList = new List<DrawCallInfo>();
            hashes = new List<string>();
            profilerDataHeaders = new List<string>();
            NumOfRun = 1;
        }

        public DateTime Time { get; private set; }

        public int NumOfRun { get; set; }

        public List<DrawCallInfo> DrawCallList
        {
            get { return drawCallList; }
            set { drawCallList = value; }
        }

        public List<double> ProfileDataRow
        {
            get { return profileDataRow; }
            set { profileDataRow = value; }
        }

        public List<double> ProfileDataRowStdDev
        {
            get { return profileDataRowStdDev; }
            set { profileDataRowStdDev = value; }
        }

        public string ProfileName
        {
            get { return profileName; }
            set { profileName = value; }
        }

        public List<string> Hashes
        {
            get { return hashes; }
            set { hashes = value; }
        }

        public List<Counter> Counters
        {
            get { return counters; }
            set { counters = value; }
        }

        public List<string> ProfilerDataHeaders
        {
            get { return profilerDataHeaders; }
            set { profilerDataHeaders = value; }
        }

        public static List<List<double>> FromXMLSimplified(string xmlString, bool expectHashData, out string errorMessage)
        {
            errorMessage = String.Empty;

            XmlDocument profileDoc = new XmlDocument();
            // With a null XmlResolver, LoadXml does not fetch external DTDs or entities referenced
            // by the input.
            profileDoc.XmlResolver = null;
            try
            {
                profileDoc.LoadXml(xmlString);
            }
            catch
            {
                // Any load failure lands here. Input that starts with "Error:" in any case is
                // treated as a message and echoed into errorMessage. Other input gets only the
                // generic text.
                if (xmlString.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
                {
                    errorMessage = String.Format("Invalid profile data set. {0}", xmlString);
                }
                else
                {
                    errorMessage = String.Format("Invalid profile data set.");
                }
                return null;
            }

            XmlNodeList drawCallListNodes = profileDoc.GetElementsByTagName("drawcalllist");

            // The drawcalllist check applies only when expectHashData is true. Without it,
            // DrawCall elements are read even if no drawcalllist exists, and a document with no
            // DrawCall elements yields an empty list rather than an error.
            if (expectHashData && drawCallListNodes.Count != 1)
            {
                errorMessage = "Profile xml does not contain a valid drawcalllist node.";
                return null;
            }

            XmlNodeList profileDataNode = profileDoc.GetElementsByTagName("DrawCall");

            List<List<double>> profileDataRows = new List<List<double>>();

            // GetElementsByTagName searches the whole document, so DrawCall elements at any depth
            // become rows in document order. Each row is as long as that element's child count, so
            // rows can differ in length.
            foreach (XmlNode rowNode in profileDataNode)
            {
                XmlNodeList dataRowNodes = rowNode.ChildNodes;
                List<double> dataRow = new List<double>();

                foreach (XmlNode dataNode in dataRowNodes)
                {
                    //If Value can not be parsed into a number NaN is in Value's place
                    double value;
                    // NumberStyles.Any with the invariant culture accepts, for example, "1,234.5"
                    // as 1234.5 and "(3)" as -3, whatever the user's locale is.
                    if (double.TryParse(dataNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    {
                        dataRow.Add(value);
                    }
                    else
                    {
                        dataRow.Add(double.NaN);
                    }
                }
                profileDataRows.Add(dataRow);
            }
            return profileDataRows;
        }

        /// <summary>
        /// Empties the existing lists in place, so references obtained earlier through the
        /// properties see the cleared contents. ProfileName and Time keep their values.
        /// </summary>
        public void Clear()
        {
            profileDataRow.Clear();
            profileDataRowStdDev.Clear();
            counters.Clear();
            drawCallList.Clear();
            hashes.Clear();
            profilerDataHeaders.Clear();
            NumOfRun = 1;
        }

        /// <summary>
        /// Returns false with errorMessage set at the first failed check. DrawCallList, Hashes and
        /// Time are assigned before the count checks, so a failure after that point still leaves
        /// them replaced.
        /// </summary>
        public bool FromXML(string xmlString, out string errorMessage)
        {
            errorMessage = String.Empty;

            Boolean valid = false;

            XmlDocument profileDoc = new XmlDocument();
            profileDoc.XmlResolver = null;
            try
            {
                profileDoc.LoadXml(xmlString);
            }
            catch
            {
                if (xmlString.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
                {
                    errorMessage = String.Format("Invalid profile data set. {0}", xmlString);
                }
                else
                {
                    errorMessage = String.Format("Invalid profile data set.");
                }
                return false;
            }

            XmlNodeList drawCallListNodes = profileDoc.GetElementsByTagName("drawcalllist");
            // Unlike FromXMLSimplified, this method requires the drawcalllist element in every
            // case.
            if (drawCallListNodes.Count != 1)
            {
                errorMessage = "Profile xml does not contain a valid drawcalllist node.";
                return false;
            }

            List<DrawCallInfo> newDrawCallList;
            List<string> newHashes;
            // ConvertDrawCallList sets errorMessage itself when it fails, so the method returns
            // without changing it.
            if (!XMLConverter.ConvertDrawCallList(drawCallListNodes[0], out errorMessage, out newDrawCallList, out newHashes))
            {
                return false;
            }

            this.DrawCallList = newDrawCallList;
            Hashes = newHashes;
            Time = DateTime.Now;

            XmlNodeList profileDataNode = profileDoc.GetElementsByTagName("DrawCall");
            // For example, 3 converted draw calls against 2 DrawCall elements fail here, because
            // the two counts must be equal.
            if (newDrawCallList.Count != profileDataNode.Count)
            {
                errorMessage = "Profiler xml profile and draw call list counts do not match.";
                return false;
            }

            // Reaching here with zero means both counts are zero, since they matched above. So an
            // empty drawcalllist is rejected.
            if (profileDataNode.Count == 0)
            {
                errorMessage = "Profiling failed: No drawcalls were found in the results";
                return false;
            }

            // Only the first DrawCall element supplies headers and values. Later elements are only
            // counted above.
            XmlNode dataRow = profileDataNode[0];

            profileDataRow.Clear();
            profilerDataHeaders.Clear();

            // valid stays false for the whole loop, so a header is added for every child node on
            // each call. profilerDataHeaders is cleared beforehand, so each load rebuilds the
            // headers from its own first row.
            foreach (XmlNode dataNode in dataRow.ChildNodes)
            {
                //Set headers based on XML Tags, for first frame only
                if (!valid)
                {
                    string counter_name = dataNode.Name;
                    // A header uses the counter's usage-qualified name when counters holds a
                    // Counter whose name equals the tag. Otherwise it uses the raw tag name. This
                    // method never fills counters, so it must be set beforehand for any name to be
                    // replaced.
                    Counter counter = counters.Find(iter => iter.Name == dataNode.Name);
                    if (counter != null)
                    {
                        counter_name = counter.GetNameWithUsage();
                    }

                    profilerDataHeaders.Add(counter_name);
                }


                //If Value can not be parsed into a number NaN is in Value's place
                double value;
                // Adding NaN on a failed parse keeps exactly one value per header, so index i of
                // profileDataRow still matches header i.
                if (double.TryParse(dataNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                {
                    profileDataRow.Add(value);
                }
                else
                {
                    profileDataRow.Add(double.NaN);
                }
            }

            if (profileDataRow.Count != profilerDataHeaders.Count)
            {
                errorMessage = "Invalid profile data. Data count does not match header count.";
                return false;
            }

            valid = true;
            return true;
        }
    }
}
