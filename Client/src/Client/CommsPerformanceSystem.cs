using System;
using System.Collections.Generic;
using System.Xml;

namespace Client
{
    class CommsPerformanceSystem
    {
        private static CommsPerformanceSystem instance;
        // The timings of the commands recorded since the last clear, oldest first.
        private List<CommandTiming> timings = new List<CommandTiming>();

        #region Public Functions

        public int GetTimingCount()
        {
            lock (timings)
            {
                return timings.Count;
            }
        }

        public CommandTiming GetTiming(int index)
        {
            lock (timings)
            {
                return (index >= 0 && index < timings.Count) ? timings[index] : null;
            }
        }

        /// <summary>
        /// The latest timing whose command URL ends with the given URL, so a server's path-only
        /// URL matches the full URL the client sent.
        /// </summary>
        public CommandTiming GetTimingByURL(string strURL)
        {
            lock (timings)
            {
                return timings.FindLast(timing => timing.m_strCommand != null && timing.m_strCommand.EndsWith(strURL));
            }
        }

        public CommandTiming SetServerRoundTrip(string strUrl, double value)
        {
            CommandTiming timing = GetTimingByURL(strUrl);
            if (timing != null)
            {
                timing.m_fServerRoundTripTime = value;
            }
            return timing;
        }

        public void SetFound(Boolean value)
        {
            lock (timings)
            {
                foreach (CommandTiming timing in timings)
                {
                    timing.m_bFound = value;
                }
            }
        }

        private CommsPerformanceSystem()
        {
        }

        public static CommsPerformanceSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CommsPerformanceSystem();
                }
                return instance;
            }
        }

        public void ClearAllTimingCommands()
        {
            lock (timings)
            {
                timings.Clear();
            }
        }

        /// <summary>
        /// Lists the command's timing, once: ServerComms lists each request it sends, and a window
        /// may list it again after its callback.
        /// </summary>
        public void ExtractTimingInformation(ServerCommand cmd)
        {
            lock (timings)
            {
                if (!timings.Contains(cmd.CmdTiming))
                {
                    timings.Add(cmd.CmdTiming);
                }
            }
        }

        /// <summary>
        /// Parses a server timing report and copies each CommandTiming entry's values onto the
        /// timing that matches its URL. Entries without a URL are skipped.
        /// </summary>
        public void ExtractServerCommandTimings(StringCommand cmd)
        {
            String strReturnString = cmd.ReturnString;
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser cannot fetch any external DTD or entity that the
            // server's reply refers to.
            xmlDoc.XmlResolver = null;
            //Try to load the returned string into an XML document, if this fails display an error and exit.
            try
            {
                xmlDoc.LoadXml(strReturnString);
            }
            catch (XmlException xmlException)
            {
                // The raw reply is shown as the message text and the parse error as the caption.
                // Returning here leaves every timing's found flag as it was.
                System.Windows.Forms.MessageBox.Show(null, cmd.ReturnString, xmlException.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // Found flags are cleared only after the reply has parsed. After this, a timing is
            // flagged only if this report gives it a RequestID.
            SetFound(false);

            //Get an XmlNodeList of all Command Timings.
            XmlNodeList timingNodeList = xmlDoc.GetElementsByTagName("CommandTiming");
            //Go through all nodes in the list.
            foreach (XmlNode node in timingNodeList)
            {
                //Get the url of the command this timing corresponds to so that it canbe used some performance filtering work later on.
                XmlNode urlNode = node.SelectSingleNode("./URL");

                //If we got a valid url node continue to process the other CommandTiming information.
                if (urlNode != null)
                {
                    String strUrl = urlNode.InnerText;
                    XmlNode roundTripNode = node.SelectSingleNode("ServerRoundTripTime");
                    CommandTiming foundTiming = SetServerRoundTrip(strUrl, Convert.ToDouble(roundTripNode.InnerText, System.Globalization.CultureInfo.InvariantCulture));

                    // If we have a timing for this url
                    if (foundTiming != null)
                    {
                        //Get and set the server allocated request ID for this command.
                        XmlNode requestIDNode = node.SelectSingleNode("./RequestID");
                        if (requestIDNode != null)
                        {
                            String strRequest = requestIDNode.InnerText;
                            // A timing counts as found only when its entry carries a RequestID.
                            // The other values are stored either way.
                            foundTiming.m_nRequestID = Convert.ToInt32(strRequest);
                            foundTiming.m_bFound = true;
                        }

                        //Get and set the shared memory transfer time.
                        XmlNode sharedTransferNode = node.SelectSingleNode("SharedMemoryTransferTime");
                        if (sharedTransferNode != null)
                        {
                            foundTiming.m_fSharedMemoryTransferTime = Convert.ToDouble(sharedTransferNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        }

                        //Get and set the response size.
                        XmlNode responseSizeNode = node.SelectSingleNode("ResponseSize");
                        if (responseSizeNode != null)
                        {
                            // A negative or non-numeric size makes Convert throw.
                            foundTiming.m_uResponseSize = Convert.ToUInt64(responseSizeNode.InnerText);
                        }

                        //Get and set the server loading metric.
                        XmlNode serverLoadingNode = node.SelectSingleNode("ServerLoading");
                        if (serverLoadingNode != null)
                        {
                            foundTiming.m_nServerLoading = Convert.ToInt32(serverLoadingNode.InnerText);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
