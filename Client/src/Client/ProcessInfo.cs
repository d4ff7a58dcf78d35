/*
 * Parses the server's process list XML into APISelection entries, one for each process and
 * graphics API pair, and exposes the entry the caller picks. FromXML rebuilds AvailableAPIs, and
 * the caller then sets SelectedAPI. The read-only properties such as PID, Name and Path all read
 * from SelectedAPI, so they can only be used after it has been set to a non-null entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace Client
{
    public class ProcessInfo
    {
        /// <summary>
        /// Rebuilt by FromXML, but only after the ProcessList and Process checks pass; an earlier
        /// failure leaves the previous entries in place.
        /// </summary>
        List<APISelection> availableAPIsList = new List<APISelection>();

        private APISelection selectedAPI;
        public List<APISelection> AvailableAPIs
        {
            get
            {
                return availableAPIsList;
            }
        }

        public APISelection SelectedAPI
        {
            get
            {
                return selectedAPI;
            }

            set
            {
                selectedAPI = value;
            }
        }

        /// <summary>
        /// Reading this or any of the properties below while SelectedAPI is null throws a
        /// NullReferenceException.
        /// </summary>
        public string API
        {
            get
            {
                return selectedAPI.API;
            }
        }

        public uint PID
        {
            get
            {
                return selectedAPI.ProcessID;
            }
        }

        public string Name
        {
            get
            {
                return selectedAPI.Application;
            }
        }

        public string Path
        {
            get
            {
                return selectedAPI.Path;
            }
        }

        public string WorkingDirectory
        {
            get
            {
                return selectedAPI.WorkingDirectory;
            }
        }

        public string Arguments
        {
            get
            {
                return selectedAPI.Arguments;
            }
        }

        public string Platform
        {
            get 
            { 
                return selectedAPI.Platform; 
            }
        }

        public bool FromXML(string xmlString, out string errorMessage)
        {
            errorMessage = string.Empty;
            System.Xml.XmlDocument xmlDocument = new XmlDocument();

            try
            {
                xmlDocument.LoadXml(xmlString);
            }
            catch
            {
                errorMessage = "Invalid response received from server.";
                return false;
            }

            // A reply needs a ProcessList element somewhere in the document; the Process elements
            // are then searched anywhere in it, not only under ProcessList.
            if (xmlDocument.GetElementsByTagName("ProcessList").Count == 0)
            {
                errorMessage = "Error reading ProcessList in process info.";
                return false;
            }

            XmlNodeList processNodeList = xmlDocument.GetElementsByTagName("Process");

            if (processNodeList.Count == 0)
            {
                errorMessage = "No processes available.";
                return false;
            }

            // From here, a failure returns with the entries added so far still in the list.
            availableAPIsList.Clear();
            foreach (XmlNode processNode in processNodeList)
            {
                XmlNode nameNode = processNode.SelectSingleNode("./Name");
                XmlNode pidNode = processNode.SelectSingleNode("./PID");
                XmlNode pathNode = processNode.SelectSingleNode("./Path");
                XmlNode platformNode = processNode.SelectSingleNode("./Platform");
                XmlNodeList apiNodeList = processNode.SelectNodes("./API");

                // Name, PID, Path and Platform are required for each process, while Args and WDir
                // are optional and default to empty strings.
                if (nameNode == null || pidNode == null || pathNode == null || platformNode == null)
                {
                    errorMessage = "Process info is missing required information.";
                    return false;
                }

                uint pid = 0;

                // PID must parse as an unsigned integer, so negative or non-numeric text is
                // rejected.
                if (!uint.TryParse(pidNode.InnerText, out pid))
                {
                    errorMessage = "Process info has invalid process id.";
                    return false;
                }

                string argsString = String.Empty;
                string dirString = String.Empty;

                XmlNode argsNode = processNode.SelectSingleNode("./Args");
                if (argsNode != null)
                {
                    argsString = argsNode.InnerText;
                }

                XmlNode dirNode = processNode.SelectSingleNode("./WDir");
                if (dirNode != null)
                {
                    dirString = dirNode.InnerText;
                }

                // Print API string is empty.
                if (apiNodeList.Count == 0)
                {
                    // A process that reports no API still gets one entry, with an empty API string
                    // and attached set to false.
                    availableAPIsList.Add(new APISelection(
                        nameNode.InnerText,
                        string.Empty, // the Print API string is empty
                        pathNode.InnerText,
                        pid,
                        platformNode.InnerText,
                        argsString,
                        dirString,
                        false));
                }
                else
                {
                    foreach (XmlNode apiNode in apiNodeList)
                    {
                        //Don't use DXGI as available API, skip it.
                        if (apiNode.InnerText == "DXGI")
                        {
                            // DXGI entries are skipped, so a process whose only API is DXGI adds
                            // no entries at all.
                            continue;
                        }

                        // Each kept API must carry an attached attribute; Boolean.Parse accepts
                        // "true" or "false" in any letter case.
                        XmlAttribute attachedAttribute = apiNode.Attributes["attached"];

                        if (attachedAttribute == null)
                        {
                            errorMessage = "Process info is missing attached data.";
                            return false;
                        }

                        // One entry is added for each API, for example, a process listing D3D11
                        // and D3D12 yields two entries that share its name, PID and path.
                        availableAPIsList.Add(new APISelection(
                            nameNode.InnerText,
                            apiNode.InnerText,
                            pathNode.InnerText,
                            pid,
                            platformNode.InnerText,
                            argsString,
                            dirString,
                            Boolean.Parse(attachedAttribute.InnerText)));
                    }
                }
            }

            return true;
        }

    }
}
