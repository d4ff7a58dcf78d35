/*
 * Profiles a remote application's frame or a single draw call by sending profiler commands through
 * ServerComms and parsing the XML replies into profiling results. A lazily created single instance
 * caches the available counters and hardware info until InvalidateCounters clears the validity
 * flag. Profile and ProfileSingle repeat a measurement numOfRun times, checking the caller's stop
 * flag before each run and reporting progress through a delegate. When there is more than one run,
 * each value is replaced by the average of all runs, and the standard deviation is stored next to
 * it. The remaining methods send one-off commands for monitoring, incremental sampling, the draw
 * filter and counter selection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Client
{
    public class FrameProfiler
    {
        /// <summary>
        /// Created on first read of Instance; the constructor is private, so Instance is the only
        /// way to get an object.
        /// </summary>
        private static FrameProfiler singletonInstance = null;
        /// <summary>
        /// Cached counter list, handed out by reference from GetCounterInformation and refilled in
        /// place by ConvertCounterInformation.
        /// </summary>
        private List<Counter> availableCounterList = new List<Counter>();
        private HWInfo hardwareInfo = new HWInfo();
        /// <summary>
        /// When true, GetCounterInformation returns the cached list and hardware info without
        /// asking the server; only a full successful fetch sets it.
        /// </summary>
        private bool countersAreValid = false;
        /// <summary>
        /// Set by SelectCounters before the command is sent, so it holds the last requested
        /// selection even when that request failed.
        /// </summary>
        private string recentlySelectedCounters = string.Empty;

        private FrameProfiler()
        {
        }

        public static FrameProfiler Instance
        {
            get
            {
                if (null == singletonInstance)
                {
                    singletonInstance = new FrameProfiler();
                }
                return singletonInstance;
            }
        }

        /// <summary>
        /// Calculate average and standard deviation.
        /// This is used to calculate profiling result average and standard deviation.
        /// </summary>
        /// <param name="dataList">[in] List of double.</param>
        /// <param name="average">[out] Average of dataList.</param>
        /// <param name="stdDev">[out] Standard deviation of dataList.</param>
        public static void CalculateAverageAndStandardDeviation(double[] dataList, out double average, out double stdDev)
        {
            // One sample has no spread, so the deviation is defined as 0 here; the general formula
            // below would divide by zero.
            if (dataList.Length == 1)
            {
                average = dataList[0];
                stdDev = 0;
                return;
            }

            average = 0;
            foreach (double data in dataList)
            {
                average += data;
            }

            // With an empty array this is 0 divided by 0, so the average becomes NaN.
            average = average / dataList.Length;

            double variance = 0;
            foreach (double data in dataList)
            {
                variance += (data - average) * (data - average);
            }

            // Sample standard deviation, dividing by n-1; for {2, 4, 6} the average is 4, the
            // squared deviations sum to 8, 8/2 = 4 and the result is 2.
            stdDev = Math.Sqrt(variance / (dataList.Length - 1));
        }

        /// <summary>
        /// Forces the next GetCounterInformation call to fetch the counters and hardware info from
        /// the server again.
        /// </summary>
        public void InvalidateCounters()
        {
            countersAreValid = false;
        }

        /// <summary>
        /// Perform profiling for whole frame.
        /// </summary>
        /// <param name="errorMessage">[out] Error message - also used to indicate success</param>
        /// <param name="numOfRun">[in] Number of run for profiling.</param>
        /// <param name="profileDataSet">[in] Data set  of profiling result.</param>
        /// <param name="stop">[in] Stop event. If stop is true, stop current profiling.</param>
        /// <param name="del">[in] Delegate of SomeoneDelegate, called when refreshing profiling result.</param>
        /// <param name="displayProfilingDialog">[in] Display profiling dialog or not.</param>
        /// <returns>True when profiling is succeeded.</returns>
        public bool Profile(out string errorMessage, int numOfRun, ref ProfileDataSet profileDataSet, ref bool stop, ProfileDataSingle.TwoParamDelegate del, bool displayProfilingDialog = false)
        {
            errorMessage = string.Empty;
            ProfileData pd = null;

            // A new result node is made only when there is no current profile or the current one
            // already holds data; a current profile with zero entries makes the method return
            // false and leaves errorMessage empty.
            if (profileDataSet.GetCurrentProfile() == null || profileDataSet.GetCurrentProfile().Count != 0)
            {
                pd = profileDataSet.CreateNode();
                pd.NumOfRun = numOfRun;

                List<Counter> counterList = new List<Counter>();
                HWInfo hwInfoLocal = null;

                // Uses the cached counters when they are valid, so the counter list attached to
                // the node can be the same list object as the cache.
                if (!GetCounterInformation(out errorMessage, out counterList, out hwInfoLocal))
                {
                    if (errorMessage == String.Empty)
                    {
                        errorMessage = "Unable to get counter information.";
                    }
                    return false;
                }

                profileDataSet.HwInfo = hwInfoLocal;
                pd.Counters = counterList;
            }
            else
            {
                // Current profile is set but there is no data.
                // Do not update the data.
                return false;
            }

            string profileResult = string.Empty;
            bool executeResult = true;

            // profile list[run][x][y]
            List<List<List<Double>>> profileList = new List<List<List<double>>>(numOfRun);

            // The stop flag is checked before each run, so setting it stops further server
            // requests, but a request already in progress still completes.
            for (int run = 0; (run < numOfRun) && !stop; run++)
            {
                if (displayProfilingDialog)
                {
                    // Dialog path: the download callback below captures profileResult,
                    // executeResult and error, and the modal progress dialog keeps this thread
                    // waiting until the callback hides it.
                    Downloader downloader = new Downloader();

                    ProgressDialog progressDialog = new ProgressDialog();
                    string dlgTitle = string.Format("Profiling Frame: run {0} of {1} ", (run + 1), numOfRun);
                    progressDialog.Text = dlgTitle;
                    string error = string.Empty;

                    // Select the stack for downloading profiling results
                    ServerStack.Instance.SetStackFromUrl("/FP/", ref errorMessage);

                    downloader.Download(ServerComms.Instance.GetCommsAPIPrefix() + "/FP/Profiler.xml?Stream=0", delegate(DownloadState downloadState)
                    {
                        if (downloadState.status == DownloadState.STATUS.finished)
                        {
                            return;
                        }

                        if (((downloadState.ProgressPercentage() == 100)) || (downloadState.GetException() != null))
                        {
                            // if the downloaded string is the response string we will process it.
                            string tempString = downloadState.GetDownloadedString();
                                    
                            // Only a reply that starts with the profiler XML header is kept as the
                            // result; any other text is treated as progress and passed to the
                            // dialog.
                            if (tempString.StartsWith("<?xml version='1.0' encoding='ISO-8859-1'?><XML src='Profiler.xml'>"))
                            {
                                profileResult = tempString;
                            }
                            else
                            {
                                progressDialog.SetProgress(downloadState);
                            }

                            // The server sends "Ok" as its final message; finishing the download
                            // and hiding the dialog lets ShowDialog return.
                            if (tempString == "Ok")
                            {
                                downloadState.Finish();
                                progressDialog.Hide();
                            }

                            if (tempString.StartsWith("Error"))
                            {
                                executeResult = false;
                                error = tempString;

                                // Finish the download on error so it does not keep looping.
                                downloadState.Finish();
                                progressDialog.Hide();
                            }

                            if (downloadState.GetException() != null)
                            {
                                executeResult = false;
                                error = "Profiling operation failed. This may occur due to the presence of unsupported hardware or due to incorrect server configuration.";
                            }
                        }
                    }, GlobalSettings.Instance.GetIntData("ProfileTimeout"));

                    // Blocks until the callback hides the dialog on "Ok" or on an "Error" reply;
                    // afterwards errorMessage takes the callback's error text, which is empty on
                    // success.
                    progressDialog.ShowDialog(MainForm.Instance);
                    errorMessage = error;
                }
                else
                {
                    // Non-dialog path: one synchronous request per run, followed by a 50 ms pause
                    // before the next run.
                    executeResult = ServerComms.Instance.SendProfilerCommand("Profiler.xml", out profileResult, out errorMessage);
                    System.Threading.Thread.Sleep(50);

                }

                // Progress is reported before the result is checked, so the delegate also sees the
                // run that failed.
                if (null != del)
                {
                    del(run + 1, numOfRun);
                }

                if (!executeResult)
                {
                    if (errorMessage == string.Empty)
                    {
                        errorMessage = "Profiling operation failed. This may occur due to the presence of unsupported hardware or due to incorrect server configuration.";
                    }
                    return false;
                }

                if (!stop)
                {
                    // The first run is parsed fully into the node, which sets up the table shape
                    // and the non-numeric column; later runs need only the numbers.
                    if (0 == run)
                    {
                        if (ProfileDataSet.FromXML(profileResult, pd, out errorMessage))
                        {
                            if (numOfRun > 1)
                            {
                                // if numOfRun == 1 we don't need to save it because
                                // it is not used later.

                                List<List<ProfileData.ProfileDataStruct>> profileDataTable = pd.ProfileDataTable;
                                // The table is indexed as [row][column]; rows and columns are
                                // copied as doubles so later runs can be stacked in profileList by
                                // run index.
                                int x = profileDataTable.Count;
                                int y = profileDataTable[0].Count;
                                List<List<double>> profileListForRun = new List<List<double>>(x);

                                // store all results into profileList for average/Std
                                for (int i = 0; i < x; i++)
                                {
                                    List<double> row = new List<double>(y);
                                    for (int j = 0; j < y; j++)
                                    {
                                        row.Add(profileDataTable[i][j].DoubleData);
                                    }
                                    profileListForRun.Add(row);
                                }
                                profileList.Add(profileListForRun);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Later runs are parsed into the same [row][column] shape of doubles; a
                        // null return ends profiling with the parser's error message.
                        List<List<double>> dataTmp = ProfileDataSet.FromXMLSimplified(profileResult, out errorMessage);
                        if (dataTmp != null)
                        {
                            profileList.Add(dataTmp);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            // if stop is asserted, does not update result.
            // if numOfRun == 1, average and std are not needed.
            if (!stop && numOfRun > 1)
            {
                // If stop was set during the loop, this block and the node insertion are skipped,
                // yet the method still returns true.
                double[] dataForOneCalc = new double[numOfRun];
                double average;
                double stdDev;

                List<List<ProfileData.ProfileDataStruct>> profileDataTable = pd.ProfileDataTable;
                int xLength = profileList.Count;
                int yLength = profileList[0].Count;
                // Run 0 sets the sizes: profileList[run] has yLength rows with counterCount
                // columns each, and every later run is read with these bounds.
                int counterCount = profileList[0][0].Count;

                // x=0 is input element string, so start from 1.
                for (int j = 1; j < counterCount && !stop; j++)
                {
                    for (int i = 0; i < yLength && !stop; i++)
                    {
                        // copy one counter's all run result into an array to calc average and STD.
                        for (int runInd = 0; runInd < xLength; runInd++)
                        {
                            // Collects one cell across runs; for 3 runs with values 10, 12 and 14
                            // the cell becomes 12 with a deviation of 2.
                            dataForOneCalc[runInd] = profileList[runInd][i][j];
                        }
   
                        CalculateAverageAndStandardDeviation(dataForOneCalc, out average, out stdDev);
                        // The run-0 value in the node's table is overwritten with the average, and
                        // its deviation is stored next to it.
                        profileDataTable[i][j].DoubleData = average;
                        profileDataTable[i][j].StandardDeviation = stdDev;
                    }
                }
            }

            // if stop is asserted, does not update result.
            if (!stop)
            {
                // The node becomes part of the data set only after all runs finish without a stop;
                // otherwise the node made earlier is never added.
                profileDataSet.AddNodeAndSetProfileDataIndexToTheNode(pd);
            }

            return true;
        }

        /// <summary>
        /// Perform profiling for specified draw call.
        /// </summary>
        /// <param name="drawcallIndex">[in]Draw call index.</param>
        /// <param name="numOfRun">[in]Number of run for profiling.</param>
        /// <param name="errorMessage">[out]Error message.</param>
        /// <param name="profileDataSingle">[in]Data set  of profiling result.</param>
        /// <param name="stop">[in]Stop event. If stop is true, stop current profiling.</param>
        /// <param name="del">[in]Delegate of SomeoneDelegate, called when refreshing profiling result.</param>
        /// <returns>True when profiling is succeeded.</returns>
        public bool ProfileSingle(int drawcallIndex, int numOfRun, out string errorMessage, ref ProfileDataSingle profileDataSingle, ref bool stop, ProfileDataSingle.TwoParamDelegate del)
        {
            // The target is cleared first, so a failed or stopped call leaves it empty rather than
            // holding old results.
            errorMessage = string.Empty;
            profileDataSingle.Clear();
            string profileResult;
            bool success = true;

            List<List<double>> profileList = new List<List<double>>(numOfRun);

            for (int run = 0; (run < numOfRun) && !stop; run++)
            {
                // The draw call index is sent in the command text, for example
                // "DrawcallProfiler.xml=5".
                success = ServerComms.Instance.SendProfilerCommand(String.Format("DrawcallProfiler.xml={0}", drawcallIndex), out profileResult, out errorMessage);

                if (null != del)
                {
                    del(run + 1, numOfRun);
                }

                if (!success)
                {
                    if (errorMessage == string.Empty)
                    {
                        errorMessage = "Profiling operation failed. This may occur due to the presence of unsupported hardware or due to incorrect server configuration.";
                    }
                    return false;
                }

                if (run == 0)
                {
                    success = profileDataSingle.FromXML(profileResult, out errorMessage);
                    if (!success)
                    {
                        // stop profiling if any error occurs.
                        break;
                    }
                    // The first run's row goes in as profileList[0]; each later run adds its rows
                    // after it, so profileList is indexed by run and then by counter.
                    profileList.Add(profileDataSingle.ProfileDataRow);
                }
                else
                {
                    // Every list returned for a later run is appended as its own entry, so each
                    // reply is expected to hold one row per run.
                    List<List<double>> datatmp = ProfileDataSingle.FromXMLSimplified(profileResult, true, out errorMessage);
                    if (null == datatmp)
                    {
                        success = false;
                        break;
                    }
                    else
                    {
                        foreach (List<double> list in datatmp)
                        {
                            profileList.Add(list);
                        }
                    }
                }
            }

            // if stop is asserted, does not update result.
            if (!stop && success)
            {
                // Runs only when every run succeeded and stop was not set; the number of counters
                // is taken from the first run.
                int yLength = profileList[0].Count;
                double[] dataForOneCalc = new double[numOfRun];
                double average;
                double stdDev;

                for (int y = 0; y < yLength; y++)
                {
                    // copy one counter's all run result into an array to calc average and STD.
                    for (int run = 0; run < numOfRun; run++)
                    {
                        // Reads the same counter from every run; this assumes profileList has at
                        // least numOfRun entries.
                        dataForOneCalc[run] = profileList[run][y];
                    }

                    CalculateAverageAndStandardDeviation(dataForOneCalc, out average, out stdDev);
                    profileDataSingle.ProfileDataRow[y] = average;
                    // Deviations are appended while averages replace values by index, so
                    // ProfileDataRowStdDev ends up in the same counter order as ProfileDataRow.
                    profileDataSingle.ProfileDataRowStdDev.Add(stdDev);
                }

                profileDataSingle.NumOfRun = numOfRun;
            }
            else
            {
                // A stopped or failed profile leaves no partial averages behind.
                profileDataSingle.Clear();
            }

            // A stop without an error still returns true, even though the results have been
            // cleared.
            return success;
        }

        /// <summary>
        /// Get counter information.
        /// counterList and hardwareInfo can be cached. If counter is valid, this function return the cache immediately.
        /// You can invalidate the cache by calling InvalidateCounters().
        /// </summary>
        /// <param name="errorMessage">[out]Error message.</param>
        /// <param name="counters">[out]Counter list.</param>
        /// <param name="hardwareInfo">[out]Hardware information.</param>
        public bool GetCounterInformation(out string errorMessage, out List<Counter> counters, out HWInfo hardwareInfo)
        {
            errorMessage = string.Empty;
            hardwareInfo = null;

            // The outputs always point at the cached objects, even when the fetch below fails, so
            // callers can get a partly filled or stale cache.
            counters = availableCounterList;
            hardwareInfo = this.hardwareInfo;

            if (countersAreValid)
            {
                return true;
            }

            string result;

            if (!ServerComms.Instance.SendProfilerCommand("CounterInfo.xml", out result, out errorMessage))
            {
                return false;
            }

            // Fills the cached counter list in place: counters refers to availableCounterList, so
            // it is cleared and refilled directly.
            if (!ConvertCounterInformation(result, out errorMessage, ref counters))
            {
                return false;
            }

            // Hardware info is read from the same CounterInfo reply into the cached HWInfo object.
            if(!hardwareInfo.FromXML(result, out errorMessage))
            {
                return false;
            }

            // Validity is set only after the counters and the hardware info have both been parsed.
            countersAreValid = true;

            return true;
        }

        public bool ProfilerMonitor(uint time, bool timing, out string result, out string errorMessage)
        {
            errorMessage = string.Empty;
            result = string.Empty;
            string mode;

            if (timing)
            {
                mode = "timing";
            }
            else
            {
                mode = "counter";
            }

            // For example, time 500 with timing set sends "Monitor.xml=500,timing"; the server
            // reply is returned unparsed in result.
            if (!ServerComms.Instance.SendProfilerCommand(string.Format("Monitor.xml={0},{1}", time, mode), out result, out errorMessage))
            {
                return false;
            }

            return true;
        }

        public bool ProfilerIncremental(uint samples, out string result, out string errorMessage)
        {
            errorMessage = string.Empty;
            result = string.Empty;

            // Sends the sample count as command text, for example "Incremental.xml=64", and
            // returns the raw reply.
            if (!ServerComms.Instance.SendProfilerCommand(string.Format("Incremental.xml={0}", samples), out result, out errorMessage))
            {
                return false;
            }

            return true;
        }

        public bool ProfilerDrawFilter(bool enable, out string result, out string errorMessage)
        {
            errorMessage = string.Empty;
            result = string.Empty;
            string flag = string.Empty;

            // The server flag is a single letter: "t" enables the draw filter and "f" disables it.
            if (enable)
            {
                flag = "t";
            }
            else
            {
                flag = "f";
            }

            if (!ServerComms.Instance.SendProfilerCommand(string.Format("DrawFilter.xml={0}", flag), out result, out errorMessage))
            {
                return false;
            }

            return true;
        }

        public string GetSelectedCounters()
        {
            return recentlySelectedCounters;
        }

        public bool SelectCounters(out string errorMessage, string countersToSelect, out int passesRequired)
        {
            recentlySelectedCounters = countersToSelect;
            errorMessage = string.Empty;
            passesRequired = 0;

            string response = string.Empty;
            string message = "CounterSelect.txt=" + countersToSelect;

            if (!ServerComms.Instance.SendProfilerCommand(message, out response, out errorMessage))
            {
                return false;
            }

            // A valid reply has the form "OK,<passes>"; for example, "OK,3" gives passesRequired =
            // 3, and any reply not starting with OK is treated as an error.
            string[] splitResponse = response.Split(',');
            if (splitResponse[0].StartsWith("OK"))
            {
                passesRequired = int.Parse(splitResponse[1]);
            }
            else
            {
                errorMessage = "Counter select result was not valid. Please contact the Contoso GPU Developer Tools team.";
                return false;
            }
            return true;
        }

        public bool SelectCounters(out string errorMessage, ref List<int> counters, out int passesRequired)
        {
            string countersToSelect = string.Empty;
            bool first = true;

            // Joins the indices with commas, so [3, 7, 12] becomes "3,7,12" and an empty list
            // sends an empty selection.
            foreach (int counter in counters)
            {
                if (!first)
                {
                    countersToSelect += ",";
                }
                else
                {
                    first = false;
                }
                countersToSelect += String.Format("{0}", counter);
            }

            return SelectCounters(out errorMessage, countersToSelect, out passesRequired);
        }

        /// <summary>
        /// Convert counter information XML string into a counter list.
        /// </summary>
        /// <param name="xmlString">[in] Received counter information XML string.</param>
        /// <param name="errorMessage">[out] Error message - also used to indicate success</param>
        /// <param name="counters">[out] Counter list.</param>
        private bool ConvertCounterInformation(string xmlString, out string errorMessage, ref List<Counter> counters)
        {
            errorMessage = string.Empty;

            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(xmlString);
            }
            catch
            {
                errorMessage = "Invalid counter information XML." + Environment.NewLine + "Please contact the Contoso GPU Developer Tools team.";
                return false;
            }

            // Finds counter elements at any depth of the document, in document order.
            XmlNodeList counterNodeList = xmlDocument.GetElementsByTagName("counter");

            counters.Clear();
            for (int counterInd = 0; counterInd < counterNodeList.Count; counterInd++)
            {
                Counter counter = new Counter();
                // One counter that fails to parse clears the whole list, so the caller never gets
                // a partial list.
                if (!counter.FromXML(counterNodeList[counterInd], out errorMessage))
                {
                    counters.Clear();
                    return false;
                }
                // Each counter's Index is its position in the reply, starting at 0.
                counter.Index = counterInd;
                counters.Add(counter);
            }

            return true;
        }
    }
}
