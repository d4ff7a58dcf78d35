/*
 * Turns XML replies from the server into client objects (draw call lists, single draw call
 * details, CPU/GPU timings, shader debugger registers and state, frame stats and feature trees)
 * and renders arbitrary XML as indented text. The parsing methods all load into the one static
 * XmlDoc, so each call replaces the document left by the previous call, including one loaded by
 * XMLAutoParse, and node lists taken from an earlier call should not be used after a later one.
 * Each parser reports success as a bool, puts the reason in errorMessage and fills out or ref
 * arguments, which can be partly updated when false is returned. The text renderers build a
 * private XmlDocument for each call instead.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Client
{
    /**
    Object to handle conversion of xml between this framework and the GPUPerfStudioServer.  

    Conversions defined here XML to formatted output.
    *
    */
    public class XMLConverter
    {
        /// <summary>
        /// Runs once before the class is first used, so XmlDoc is never null when a converter or
        /// XMLAutoParse loads into it.
        /// </summary>
        static XMLConverter()
        {
            XmlDoc = new XmlDocument();
        }

        /// <summary>
        /// Private so the class cannot be instantiated; every member is static.
        /// </summary>
        private XMLConverter()
        {
        }

        /// <summary>
        /// Builds a list of drawCalls from an XML document.
        /// </summary>
        public static bool ConvertDrawCallList(XmlNode rootNode, out string errorMessage, out List<DrawCallInfo> drawCallList, out List<string> hashes)
        {
            // The output lists are created before any check, so callers get empty lists rather
            // than null on every failure path.
            errorMessage = String.Empty;
            drawCallList = new List<DrawCallInfo>();
            hashes = new List<string>();

            // A path starting with "//" searches the whole document that rootNode belongs to, not
            // only rootNode's subtree; the four lists come back in document order and are paired
            // by position below.
            XmlNodeList indexNodes = rootNode.SelectNodes("//drawcall/index");
            XmlNodeList callNodes = rootNode.SelectNodes("//drawcall/call");
            XmlNodeList itpNodes = rootNode.SelectNodes("//drawcall/parameters");
            XmlNodeList hashNodes = rootNode.SelectNodes("//drawcall/hash");

            // Handle the corner cases where there is no draw calls for the whole frame
            if (indexNodes.Count == 0)
            {
                errorMessage = ServerComms.Instance.AppBackgroundedErrorMessage;
                return false;
            }

            // Pairing is by index, so a drawcall lacking, say, its hash element would shift every
            // later hash onto the wrong call; mismatched counts are rejected instead.
            if (indexNodes.Count != callNodes.Count || indexNodes.Count != itpNodes.Count || indexNodes.Count != hashNodes.Count)
            {
                errorMessage = "Error reading draw call list. Number of index, call, parameter and hash nodes do not match.";
                return false;
            }

            for (int i = 0; i < indexNodes.Count; ++i)
            {
                DrawCallInfo drawCall = new DrawCallInfo();
                uint index;
                // NumberStyles.Any with the invariant culture accepts forms such as "1,000" as
                // 1000; on failure drawCallList holds the calls parsed before element i.
                if (!uint.TryParse(indexNodes.Item(i).InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out index))
                {
                    errorMessage = String.Format("Could not parse index string at drawcall element number {0}", i);
                    return false;
                }
                drawCall.Index = index;
                drawCall.Call = callNodes.Item(i).InnerText;
                // Parameters is trimmed of surrounding whitespace, while Call is kept as sent.
                drawCall.Parameters = itpNodes.Item(i).InnerText.Trim();

                // The hash element is handed to the DrawCallInfo, whose Hashes keys are read just
                // below.
                drawCall.ExtractHashes(hashNodes.Item(i));

                //add any new hashes to the hash dictionary
                foreach (string hash in drawCall.Hashes.Keys)
                {
                    // List.Contains keeps the result distinct in first-seen order, e.g. calls with
                    // hashes {A,B} then {B,C} give [A,B,C]; each lookup is a linear scan.
                    if (!hashes.Contains(hash))
                    {
                        hashes.Add(hash);
                    }
                }

                drawCallList.Add(drawCall);
            }

            return true;
        }

        /// <summary>
        /// Gets the XMLDocument for internal usage.
        /// </summary>
        public static XmlDocument XmlDoc
        { get; private set; }

        /// <summary>
        /// Builds a list of drawCalls from an XML document.
        /// </summary>
        static public bool ConvertDrawCallList(String xmlString, out string errorMessage, out List<DrawCallInfo> drawCallList, out List<string> hashes)
        {
            // errorMessage is not set here because every path below assigns it, including the
            // final delegating call.
            drawCallList = new List<DrawCallInfo>();
            hashes = new List<string>();

            try
            {
                XmlDoc.LoadXml(xmlString);
            }
            catch
            {
                errorMessage = "Could not parse draw call list.";
                return false;
            }

            // ChildNodes[0] is expected to be the XML declaration and [1] the draw call list root,
            // so a document without a declaration has a single child and is rejected here.
            if (XmlDoc.ChildNodes.Count < 2)
            {
                errorMessage = "DrawCallList XML invalid. Expecting xml node followed by xml draw call list node.";
                return false;
            }

            // The node overload reassigns both lists, discarding the ones created above.
            return ConvertDrawCallList(XmlDoc.ChildNodes[1], out errorMessage, out drawCallList, out hashes);
        }

        /// <summary>
        /// Updates a draw call info record with data retrieved by ftgetdc
        /// Do not handle the rq.
        /// </summary>
        static public bool ConvertSingleDrawCall(string xmlString, out string errorMessage, ref DrawCallInfo dci)
        {
            // Only Call and Parameters of dci are written; its other fields, such as Index, keep
            // the values the caller set.
            errorMessage = String.Empty;

            try
            {
                XmlDoc.LoadXml(xmlString);
                
                XmlNodeList callNodes = XmlDoc.GetElementsByTagName("call");
                XmlNodeList itpNodes = XmlDoc.GetElementsByTagName("parameters");

                // A missing call or parameters element makes Item(0) return null, and the
                // resulting exception is caught below as invalid XML; if only parameters is
                // missing, dci.Call has already been updated.
                dci.Call = callNodes.Item(0).InnerText;
                dci.Parameters = itpNodes.Item(0).InnerText.Trim();    
            }
            catch
            {
                errorMessage = "Invalid draw call XML.";
                return false;
            }
    
            return true;
        }


        static public bool ConvertIncrementalTiming(String xmlString, out string errorMessage, out List<ProfilerIncrementalTiming> timingList)
        {
            errorMessage = String.Empty;
            timingList = new List<ProfilerIncrementalTiming>();

            try
            {
                XmlDoc.LoadXml(xmlString);
            }
            catch
            {
                // A load failure returns the raw reply itself as the message, so server error text
                // reaches the caller unchanged.
                errorMessage = xmlString;
                return false;
            }

            XmlNodeList cpuTimingNodes = XmlDoc.GetElementsByTagName("CPUTime");
            XmlNodeList gpuTimingNodes = XmlDoc.GetElementsByTagName("GPUTime");

            // The i-th CPUTime is paired with the i-th GPUTime in document order, e.g. two of each
            // give two timing entries.
            if (cpuTimingNodes.Count != gpuTimingNodes.Count)
            {
                errorMessage = "CPU and GPU timing counts do not match.";
                return false;
            }

            for (int i = 0; i < cpuTimingNodes.Count; i++)
            {
                ProfilerIncrementalTiming pit = new ProfilerIncrementalTiming();

                ulong timing;
                // On a parse failure timingList keeps the entries completed before index i.
                if (!UInt64.TryParse(cpuTimingNodes[i].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out timing))
                {
                    errorMessage = "Unable to parse a cpu timing value.";
                    return false;
                }
                pit.CpuTiming = timing;
                if (!UInt64.TryParse(gpuTimingNodes[i].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out timing))
                {
                    errorMessage = "Unable to parse a gpu timing value.";
                    return false;
                }
                pit.GpuTiming = timing;
                timingList.Add(pit);
            }

            return true;
        }

        /// <summary>
        /// Converts said register data.
        /// </summary>
        /// <param name="strXML">XML data that contains port assignments.</param>
        /// <param name="errorMessage">Error if any is available.</param>
        /// <param name="regList">Register List</param>
        /// <returns>Returns true if no error occured.</returns>
        static public bool ConvertSDRegisters(String strXML, out string errorMessage, ref List<SDRegister> regList, ref SDThread thread)
        {
            // regList is appended to, never cleared, and thread is updated field by field, so both
            // can be partly changed when false is returned.
            errorMessage = String.Empty;

            try
            {
                XmlDoc.LoadXml(strXML);
            }
            catch
            {
                errorMessage = strXML;
                return false;
            }

            // look for thread information XML
            XmlNodeList threadNodes = XmlDoc.GetElementsByTagName("thread");
            if (threadNodes.Count == 0)
            {
                errorMessage = "No threads found in XML.";
                return false;
            }

            // Only the first thread element is read; enumerating an XmlNode visits its direct
            // children, of which only position and size are used.
            foreach (XmlNode node in threadNodes.Item(0))
            {
                if (node.Name == "position")
                {
                    // The coordinates are reset to -1 so that an absent y or z stays -1, while x
                    // is required. A coordinate that fails to parse is left at 0 by TryParse, but
                    // false is returned in that case.
                    thread.PosX = -1;
                    thread.PosY = -1;
                    thread.PosZ = -1;
    
                    XmlNode posX = node.SelectSingleNode("./x");
                    if (posX != null)
                    {
                        if (!Int32.TryParse(posX.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out thread.PosX))
                        {
                            errorMessage = "Could not parse X coord.";
                            return false;
                        }
                    }
                    else
                    {
                        errorMessage = "Position does not have an X coord.";
                        return false;
                    }

                    XmlNode posY = node.SelectSingleNode("./y");
                    if (posY != null)
                    {
                        if (!Int32.TryParse(posY.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out thread.PosY))
                        {
                            errorMessage = "Could not parse Y coord.";
                            return false;
                        }
                    }

                    XmlNode posZ = node.SelectSingleNode("./z");
                    if( posZ != null)
                    {
                        if (!Int32.TryParse(posZ.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out thread.PosZ))
                        {
                            errorMessage = "Could not parse Z coord.";
                            return false;
                        }
                    }
                }
                else if (node.Name == "size")
                {
                    if (node.FirstChild == null)
                    {
                        errorMessage = "Buffer Size is invalid.";
                        return false;
                    }

                    // default height to 1 if no y component
                    if (!uint.TryParse(node.FirstChild.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out thread.Width))
                    {
                        errorMessage = "Could not parse size";
                        return false;
                    }

                    // For <size>64</size> the first child is the text node, giving Width 64 and
                    // Height 1; for <size><x>64</x><y>32</y></size> the two children give 64 by
                    // 32.
                    if (node.FirstChild.NextSibling != null)
                    {
                        if (!uint.TryParse(node.FirstChild.NextSibling.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out thread.Height))
                        {
                            errorMessage = "Could not parse size";
                            return false;
                        }
                    }
                    else
                        thread.Height = 1;
                }
            }

            // look for register XML
            XmlNodeList slotNodes = XmlDoc.GetElementsByTagName("slot");
            // By this point thread has already been filled in, even though false is returned when
            // no slot exists.
            if (slotNodes.Count == 0)
            {
                errorMessage = "No registers found in XML";
                return false;
            }

            foreach (XmlNode slot in slotNodes)
            {
                SDRegister reg = new SDRegister();

                foreach (XmlNode node in slot.ChildNodes)
                {
                    if (node.Name == "name")
                    {
                        reg.Name = node.InnerText;
                    }
                    else if (node.Name == "changedMask")
                    {
                        // The TryParse result is ignored, so an unparsable mask becomes 0 and the
                        // register is still added.
                        uint.TryParse(node.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out reg.ChangedMask);
                    }
                    else if ((node.Name == "X") || (node.Name == "x"))
                    {
                        // Component elements match in either letter case and take the text of
                        // their value child; child names other than name, changedMask and x to w
                        // are skipped.
                        reg.Xvalue = node.SelectSingleNode("value").InnerText;
                    }
                    else if ((node.Name == "Y") || (node.Name == "y"))
                    {
                        reg.Yvalue = node.SelectSingleNode("value").InnerText;
                    }
                    else if ((node.Name == "Z") || (node.Name == "z"))
                    {
                        reg.Zvalue = node.SelectSingleNode("value").InnerText;
                    }
                    else if ((node.Name == "W") || (node.Name == "w"))
                    {
                        reg.Wvalue = node.SelectSingleNode("value").InnerText;
                    }
                }

                // Registers are appended in slot document order, after any already in the list.
                regList.Add(reg);
            }
            
            return true;
        }

        static public bool ConvertStats(String xmlString, out string errorMessage, ref Stats stats)
        {
            errorMessage = String.Empty;

            try
            {
                XmlDoc.LoadXml(xmlString);
            }
            catch
            {
                // The raw reply is handed to ServerComms.CheckForError to produce the message.
                ServerComms.Instance.CheckForError(xmlString, ref errorMessage);

                return false;
            }

            XmlNodeList drawCallCountNodes = XmlDoc.GetElementsByTagName("TotalDrawCallCount");
            XmlNodeList breakPointNodes = XmlDoc.GetElementsByTagName("BreakPoint");

            uint numDrawCalls;
            // Only the first TotalDrawCallCount and BreakPoint elements are read, and the count is
            // stored before the breakpoint is checked, so stats can be partly updated on failure.
            if (drawCallCountNodes.Count == 0
                || !uint.TryParse(drawCallCountNodes[0].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out numDrawCalls))
            {
                errorMessage = "Error reading TotalDrawCallCount in stats.";
                return false;
            }
            stats.TotalDrawCount = numDrawCalls;

            uint breakPoint;
            if (breakPointNodes.Count == 0
                || !uint.TryParse(breakPointNodes[0].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out breakPoint))
            {
                errorMessage = "Error reading Breakpoint in stats.";
                return false;
            }
            stats.Breakpoint = breakPoint;

            return true;
        }

        static public bool ConvertCommandTreeToServerFeaures(String xmlString, out string errorMessage, ref List<ServerFeature> serverFeatureList)
        {
            errorMessage = String.Empty;

            try
            {
                XmlDoc.LoadXml(xmlString);
            }
            catch
            {
                // A load failure is reported as unavailable information with a timeout hint,
                // rather than with the reply text.
                errorMessage = "FrameDebugger information is not available from the server."
                    + " You may need to increase the message timeout.";
                return false;
            }
            XmlNodeList commandTreeNodes = XmlDoc.GetElementsByTagName("CommandTree");

            if (commandTreeNodes.Count == 0)
            {
                errorMessage = "FrameDebugger information not available from server."
                            + " Make sure the app is visible and executing.";
                return false;
            }
            // A null parent makes each child of the first CommandTree a top-level entry in
            // serverFeatureList, starting with an empty id; the list is appended to, not cleared,
            // and the recursion's result is not checked.
            RecurseFeatureNodes(null, commandTreeNodes[0].ChildNodes, ref serverFeatureList, string.Empty);

            return true;
        }

        /// <summary>
        /// Given an XML string of features, 
        /// construct featureList - return true if successful
        /// </summary>
        static public bool ConvertXMLToServerFeaures(String xmlString, out string errorMessage, ref List<ServerFeature> serverFeatureList)
        {
            errorMessage = String.Empty;

            try
            {
                XmlDoc.LoadXml(xmlString);
            }
            catch
            {
                // The first six characters are compared case-insensitively, so "error: timeout" is
                // returned as is, while "<bad" becomes "Could not parse XML - <bad".
                if (String.Compare(xmlString, 0, "Error:", 0, 6, true) == 0)
                {
                    errorMessage = xmlString;
                }
                else
                {
                    errorMessage = String.Format("Could not parse XML - {0}", xmlString);
                }
                return false;
            }

            // Features come from the first element named XML anywhere in the document.
            XmlNodeList featureNodes = XmlDoc.GetElementsByTagName("XML");

            if (featureNodes.Count == 0)
            {
                errorMessage = "There are no parsable features.";
                return false;
            }
            RecurseFeatureNodes(null, featureNodes[0].ChildNodes, ref serverFeatureList, String.Empty);
 
            return true;
        }


        /// <summary>
        /// Recurse through a list of featureNodes - handle each feature
        /// </summary>
        static public bool RecurseFeatureNodes(ServerFeature parentSF, XmlNodeList nodes, ref List<ServerFeature> pipelineFeatures, string activeID)
        {

            // Builds the tree depth first: each node becomes a ServerFeature and is attached to
            // parentSF, or to pipelineFeatures at the top. Its own children are then processed
            // with it as parent, so document order is kept at every level.
            foreach (XmlNode node in nodes)
            {
                string id = activeID;

                bool createClientFeature = true;
                ServerFeature clientFeature = new ServerFeature();
                clientFeature.Name = node.Name;

                // The name attribute's value becomes DisplayName, while the element name becomes
                // Name.
                XmlNode nameAttribute = node.Attributes.GetNamedItem("name");
                clientFeature.DisplayName = nameAttribute.Value;
                clientFeature.ParentFeature = parentSF;

                // Ids are progressively built going down the Tree
                // Ids lower down the tree will be more unique

                XmlNode idNode = node.Attributes.GetNamedItem("id");
                // Ids are inherited downward: with id="5" on a node, a child without an id also
                // gets "5", and a grandchild with id="7" gets "7".
                if (idNode != null)
                {
                    id = idNode.Value;
                }
                clientFeature.Id = id;

                // URL/Name/Type is what is matched to an Offline XML file

                if (node.Attributes.GetNamedItem("url") != null)
                {
                    clientFeature.Url = node.Attributes.GetNamedItem("url").Value;
                }

                //Display=FALSE means for the server to not take care of fetching subtree - since we know when
                // viewing this subtree we will always do a lookup XMLparse independently - but this is necessary
                // in cases where the XML may or may not exist

                XmlNode display = node.Attributes.GetNamedItem("display");

                // Display and StageType are set only when their attribute exists, and the
                // comparisons are case-sensitive, so "true" sets Display to false and an unknown
                // stageinclude value gives None.
                if (display != null)
                {
                    if (display.Value == "TRUE")
                        clientFeature.Display = true;
                    else
                        clientFeature.Display = false;
                }

                XmlNode includeType = node.Attributes.GetNamedItem("stageinclude");

                if (includeType != null)
                {
                    if (includeType.Value == "STAGE_CONNECTED")
                        clientFeature.StageType = ServerFeature.PipelineStageType.Connected;
                    else if (includeType.Value == "STAGE_NOT_CONNECTED")
                        clientFeature.StageType = ServerFeature.PipelineStageType.Disconnected;
                    else
                        clientFeature.StageType = ServerFeature.PipelineStageType.None;
                }

                //Some features are named differently - so use a prefix for title

                if (node.Attributes.GetNamedItem("prefix") != null)
                {
                    clientFeature.TitlePrefix = node.Attributes.GetNamedItem("prefix").Value;
                }
                if (createClientFeature == true)
                {
                    if (parentSF == null)
                    {
                        pipelineFeatures.Add(clientFeature);
                    }
                    else
                    {
                        parentSF.ChildFeatures.Add(clientFeature);
                    }
                }
                // The id passed down is this node's effective id; the returned bool is ignored,
                // and every call returns true.
                RecurseFeatureNodes(clientFeature, node.ChildNodes, ref pipelineFeatures, id);
            }
            return true;
        }

        /// <summary>
        /// Converts the current state of the debugger parameters.
        /// </summary>
        /// <param name="strXML">XML that needs to be parsed.</param>
        /// <param name="errorMessage">Any errors that occured will be returned into this.</param>
        /// <param name="lineNumber">Current line number.</param>
        /// <returns>Returns true if no error occured.</returns>
        static public bool ConvertSDState(String strXML, out string errorMessage, out int lineNumber, ref List<int> breakPointLineList)
        {
            errorMessage = String.Empty;

            try
            {
                XmlDoc.LoadXml(strXML);
            }
            catch
            {
                ServerComms.Instance.CheckForError(strXML, ref errorMessage);

                lineNumber = 0;
                breakPointLineList.Clear();

                return false;
            }

            // line numbers start a 1 so this will fail for empty XML,
            // resetting the line number to zero
            XmlNode lineNode = XmlDoc.GetElementsByTagName("line").Item(0);
            // lineNumber is read from the first line element only.
            if (lineNode == null || !int.TryParse(lineNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out lineNumber))
            {
                lineNumber = 0;
            }

            // On success the list is not cleared first, so parsed lines are appended to any it
            // already holds; breakpoint elements whose text is not an int are skipped.
            foreach (XmlNode bpNode in XmlDoc.GetElementsByTagName("breakpoint"))
            {
                int bpLine;
                if (int.TryParse(bpNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out bpLine))
                {
                    breakPointLineList.Add(bpLine);
                }
            }
            
            return true;
        }

        /// <summary>
        /// Generates a Human readable text from an XML string.  Need to clean up the lines to
        /// make them prettier and user understandable.  These generators exist on the serverside
        /// and need to move to client side once the receiver is more complete.
        /// </summary>
        /// <param name="strXML">XML string that is presumed well formed.</param>
        /// <returns>Return a string of data we can show in display boxes.</returns>
        static public string GenerateTextFromXML(String strXML)
        {
            // A private document keeps rendering from disturbing the shared XmlDoc; input that is
            // not well-formed XML is returned unchanged.
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml(strXML);
            }
            catch (System.Xml.XmlException)
            {
                return strXML;
            }

            String outString = String.Empty;

            // Rendering starts from LastChild, which is the root element when a declaration
            // precedes it, at indent depth 0.
            GenerateTextFromXMLRecursive(xmlDoc.LastChild, ref outString, 0);

            return outString;
        }

        static public string GenerateTextFromXMLInWorkerThread(String strXML, System.ComponentModel.BackgroundWorker bwg)
        {
            // A null input gives an empty string, and malformed XML gives the exception text, a
            // blank line, then the input.
            if (strXML == null)
            {
                return string.Empty;
            }

            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml(strXML);
            }
            catch (System.Xml.XmlException ex)
            {
                return (ex.ToString() + "\n\n" + strXML);
            }

            String outString = String.Empty;

            XmlNode lastChild = xmlDoc.LastChild;

            // If cancellation is seen, everything rendered so far is discarded and only the
            // cancellation notice is returned.
            if (!GenerateTextFromXMLRecursiveInWorkerThread(ref lastChild, ref outString, 0, bwg))
            {
                outString = "\nRequest Cancelled";
            }
            
            return outString;
        }

        static public void GenerateTextFromXMLRecursive(XmlNode node, ref string data,int i)
        {
            // Each child falls into one of three cases: an element whose only child is text, a
            // bare text node, or anything else, which is written on its own line with its children
            // indented one level deeper.
            foreach (XmlNode cnode in node.ChildNodes)
            {
                // For a leaf without attributes the name ends in ": " and the recursion's text
                // branch appends the value, e.g. <Width>64</Width> at depth 1 gives "   Width:
                // 64". With attributes a newline comes first, so <F t="x">R8</F> gives "F t: x"
                // and then "R8" unindented.
                if (cnode.ChildNodes.Count == 1 && cnode.ChildNodes[0].Name == "#text")
                {
                    data = data + GenerateSpaces(i) + cnode.Name;

                    foreach (XmlAttribute attr in cnode.Attributes)
                    {
                        data = data + " " + attr.Name + ": " + attr.Value;
                    }

                    if (cnode.Attributes.Count == 0)
                    {
                        data = data + ": ";
                    }
                    else
                    {
                        data = data + "\n";
                    }

                    GenerateTextFromXMLRecursive(cnode, ref data, i + 1);
                }
                else if (cnode.Name == "#text")
                {
                    // Text inside mixed content is written without indentation; recursing into a
                    // text node adds nothing because it has no children.
                    data = data + cnode.Value + "\n";
                    GenerateTextFromXMLRecursive(cnode, ref data, i + 1);
                }
                else
                {
                    data = data + GenerateSpaces(i) + cnode.Name;

                    // Attributes is null for nodes other than elements, such as comments, hence
                    // the check.
                    if (cnode.Attributes != null)
                    {
                        foreach (XmlAttribute attr in cnode.Attributes)
                        {
                            data = data + " " + attr.Name + ": " + attr.Value;
                        }
                    }

                    data = data + "\n";
                    GenerateTextFromXMLRecursive(cnode, ref data, i + 1);
                }
            }
        }

        static public Boolean GenerateTextFromXMLRecursiveInWorkerThread(ref XmlNode node, ref string data,int i, System.ComponentModel.BackgroundWorker bwg)
        {
            // Each level checks CancellationPending before every child; the results of nested
            // calls are not inspected, so the value returned depends only on this level's own
            // checks.
            for (int i2 = 0; i2 < node.ChildNodes.Count; ++i2)
            {
                XmlNode cnode = node.ChildNodes[i2];

                if (bwg.CancellationPending)
                {
                    return false;
                }

                if (cnode.ChildNodes.Count == 1 && cnode.ChildNodes[0].Name == "#text")
                {
                    data = data + GenerateSpaces(i) + cnode.Name;

                    if (cnode.Attributes != null)
                    {
                        foreach (XmlAttribute attr in cnode.Attributes)
                        {
                            data = data + " " + attr.Name + ": " + attr.Value;
                        }
                    }

                    // Unlike the plain renderer, a leaf always ends in ": ", even with attributes,
                    // so <F t="x">R8</F> gives "F t: x: R8".
                    data = data + ": ";

                    GenerateTextFromXMLRecursiveInWorkerThread(ref cnode, ref data, i + 1, bwg);
                }
                else if (cnode.Name == "#text")
                {
                    data = data + cnode.Value + "\n";
                    GenerateTextFromXMLRecursiveInWorkerThread(ref cnode, ref data, i + 1, bwg);
                }
                else
                {
                    data = data + GenerateSpaces(i) + cnode.Name;

                    if (cnode.Attributes != null)
                    {
                        foreach (XmlAttribute attr in cnode.Attributes)
                        {
                            data = data + " " + attr.Name + ": " + attr.Value;
                        }
                    }

                    data = data + "\n";
                    GenerateTextFromXMLRecursiveInWorkerThread(ref cnode, ref data, i + 1, bwg);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds three spaces per level, e.g. n = 2 gives six spaces; zero or negative n gives an
        /// empty string.
        /// </summary>
        static private String GenerateSpaces(int n)
        {
            String s = String.Empty;
          
            for (int i = 0; i < n; i++)
            {
                s = s + "   ";
            }

            return s;
        }
    }
}
