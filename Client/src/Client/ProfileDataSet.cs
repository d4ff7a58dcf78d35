/*
 * Keeps an ordered list of profiling runs (ProfileData) with a current index and a baseline index,
 * and turns profiler XML into rows of values. FromXML fills a ProfileData that the caller
 * supplies. CreateNewNodeAndSetProfileDataIndexToTheNode and
 * AddNodeAndSetProfileDataIndexToTheNode append a run, select it and return the previous index, so
 * RollbackLastNewProfileDataNode can undo the append. The Current getters read the selected run
 * and fall back to null or a default when none is selected. The Base getters read the baseline
 * run, which is run 0 once any run is selected. Appends and rollbacks lock on the instance; other
 * reads and index changes do not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Client
{
    [Serializable()]
    public class ProfileDataSet
    {
        /// <summary>
        /// -1 means no run is selected. The baseline index becomes 0 whenever SetProfileDataIndex
        /// selects a run, and returns to -1 when the list is empty again.
        /// </summary>
        private int currentProfileIndex = -1;
		private int baseLineProfileIndex = -1;

        public ProfileDataSet()
        {
            Reset();
        }

        //public methods
        #region various
        public static bool FromXML(string xmlString, ProfileData data, out string errorMessage)
        {
            // Parses a profile document into data. The drawcalllist element becomes
            // data.DrawCallList and data.Hashes, and each DrawCall element becomes one row of
            // values whose column headers come from the first DrawCall. Returns false with
            // errorMessage set on any failure, and data may already hold the draw call list and
            // hashes by then. data.Counters must be non-null, because it is searched for header
            // names.
            errorMessage = string.Empty;

            bool columnsCreated = false;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the text
            // refers to.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xmlString);
            }
            catch
            {
                // Text that is not XML but starts with "Error:" (in any case) is copied into the
                // message. For example, "Error: timeout" gives "Invalid profile data set. Error:
                // timeout".
                if (xmlString.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
                {
                    errorMessage = string.Format("Invalid profile data set. {0}", xmlString);
                }
                else
                {
                    errorMessage = string.Format("Invalid profile data set.");
                }
                return false;
            }

            // Exactly one drawcalllist element must exist anywhere in the document; having none or
            // two both fail.
            System.Xml.XmlNodeList drawCallList = doc.GetElementsByTagName("drawcalllist");
            if (drawCallList.Count != 1)
            {
                errorMessage = "Profile xml does not contain a valid drawcalllist node.";
                return false;
            }

            List<DrawCallInfo> drawCallInfoList;
            List<string> hashes;

            // On failure, the caller receives the converter's own message.
            if (!XMLConverter.ConvertDrawCallList(drawCallList[0], out errorMessage, out drawCallInfoList, out hashes))
            {
                return false;
            }

            // These are stored before the count checks below, so a later false return still leaves
            // them on data.
            data.DrawCallList = drawCallInfoList;
            data.Hashes = hashes;
            // Tag names are case-sensitive, so this matches only DrawCall elements, at any depth,
            // in document order.
            System.Xml.XmlNodeList nodes = doc.GetElementsByTagName("DrawCall");

            // check that the drawcalllist and the profile have the same number of drawcalls
            if (drawCallInfoList.Count != nodes.Count)
            {
                errorMessage = "Profiler xml profile and draw call list counts do not match.";
                return false;
            }

            // This is reached only when the counts match, so it fires when both the draw call list
            // and the DrawCall set are empty.
            if (nodes.Count == 0)
            {
                errorMessage = "Profiling failed: No drawcalls were found in the results";
                return false;
            }

            foreach (System.Xml.XmlNode dcNode in nodes)
            {
                // Each DrawCall element gives one row, with one entry per child element in child
                // order.
                List<ProfileData.ProfileDataStruct> rowData = new List<ProfileData.ProfileDataStruct>();

                foreach (System.Xml.XmlNode dataNode in dcNode.ChildNodes)
                {
                    // add the column
                    if (!columnsCreated)
                    {
                        // Headers are built only while reading the first DrawCall. Later rows are
                        // appended without being checked against these headers, so their children
                        // are expected in the same order and number.
                        string columnName = dataNode.Name;
                        // Let's dig counters for current data node name
                        Counter counter = data.Counters.Find(delegate(Counter iter)
                        {
                            return iter.Name == dataNode.Name;
                        });
                        // A counter whose Name equals the element name supplies the header through
                        // GetNameWithUsage; otherwise the element name itself is the header.
                        if (counter != null)
                        {
                            columnName = counter.GetNameWithUsage();
                        }
                        data.ProfilerDataHeaders.Add(columnName);
                    }

                    // parse the value, if it can't be, then store NaN
                    ProfileData.ProfileDataStruct value = new ProfileData.ProfileDataStruct();
                    double numericValue;
                    // NumberStyles.Any with the invariant culture reads "3.25" as 3.25 with
                    // deviation 0.0. Text such as "n/a" stores NaN in both fields, so the cell
                    // still exists but holds no number.
                    if (double.TryParse(dataNode.InnerText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out numericValue))
                    {
                        value.DoubleData = numericValue;
                        value.StandardDeviation = 0.0;
                        rowData.Add(value);
                    }
                    else
                    {
                        value.DoubleData = double.NaN;
                        value.StandardDeviation = double.NaN;
                        rowData.Add(value);
                    }
                }

                // add the row
                data.AddDrawCallData(rowData);
                // This is set after the first row even if that DrawCall had no children, in which
                // case no headers are ever added.
                columnsCreated = true;
            }
            return true;
        }

        public static List<List<double>> FromXMLSimplified(string xmlString, out string errorMessage)
        {
            // Lighter parse for callers that need only numbers. It runs the same XML and
            // drawcalllist checks, but it does not convert the draw call list or compare it with
            // the DrawCall count. Each row is a plain list of doubles, with NaN for text that does
            // not parse. Returns null instead of false on failure.
            errorMessage = string.Empty;
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xmlString);
            }
            catch
            {
                if (xmlString.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
                {
                    errorMessage = string.Format("Invalid profile data set. {0}", xmlString);
                }
                else
                {
                    errorMessage = string.Format("Invalid profile data set.");
                }
                return null;
            }

            System.Xml.XmlNodeList drawCallList = doc.GetElementsByTagName("drawcalllist");
            if (drawCallList.Count != 1)
            {
                errorMessage = "Profile xml does not contain a valid drawcalllist node.";
                return null;
            }

            System.Xml.XmlNodeList nodes = doc.GetElementsByTagName("DrawCall");

            if (nodes.Count == 0)
            {
                errorMessage = "Profiling failed: No drawcalls were found in the results";
                return null;
            }

            List<List<double>> result = new List<List<double>>(nodes.Count);

            foreach (System.Xml.XmlNode dcNode in nodes)
            {
                List<double> rowData = new List<double>();

                foreach (System.Xml.XmlNode dataNode in dcNode.ChildNodes)
                {
                    double value;
                    if (double.TryParse(dataNode.InnerText, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                    {
                        rowData.Add(value);
                    }
                    else
                    {
                        rowData.Add(double.NaN);
                    }
                }

                result.Add(rowData);
            }
            return result;
        }
        #endregion

        #region public fields

        // misc
        public string Version { get; private set; }
        public List<string> EmptyColumns { get; private set; }
        public Bitmap FrameImage { get; set; }
        public List<ProfileData> ProfileDataList { get; private set; }
        public string ProcessName { get; set; }
        /// <summary>
        /// Set only when a run is added through AddNodeAndSetProfileDataIndexToTheNode; Reset
        /// leaves it unchanged.
        /// </summary>
        public DateTime Time { get; private set; }
        public HWInfo HwInfo { get; set; }
        public SortedList<string, Counter> CounterNameToCounter { get; private set; }
        public SortedList<string, List<string>> CategoryToCounterNames { get; private set; }
        public MonitorResult MonitorResult { get; set; }
        public bool HideEmptyCols { get; set; }

        #endregion

        #region register included counters by server

        /// <summary>
        /// Replaces every collection with a new empty one rather than clearing it, so lists handed
        /// out earlier keep their old contents. FrameImage, ProcessName, Time and HideEmptyCols are
        /// left as they are.
        /// </summary>
        public void Reset()
        {
            // reset fields
            this.Version = "Version 1.0";
            this.ProfileDataList = new List<ProfileData>();
            this.HwInfo = new HWInfo();
            this.CounterNameToCounter = new SortedList<string, Counter>();
            this.EmptyColumns = new List<string>();
            this.CategoryToCounterNames = new SortedList<string, List<string>>();
            this.MonitorResult = new MonitorResult();

            currentProfileIndex = -1;
			baseLineProfileIndex = -1;
        }

        #endregion

        /// <summary>
        /// Returns the position of the first header equal to columnName, or -1 if there is none.
        /// With no current run the header list is null and the call throws.
        /// </summary>
        public int GetColumnIndex(String columnName)
        {
            return this.GetCurrentProfilerDataHeaders().FindIndex(delegate(string listString)
                                                        {
                                                            return listString == columnName;
                                                        });
        }

        #region Current and Base

        /// <summary>
        /// Returns null when no run is selected; the Current getters below make the same check,
        /// each with its own fallback.
        /// </summary>
        public ProfileData GetCurrentProfileData()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex];
            }
            return null;
        }

        /// <summary>
        /// Unlike the getters around it, this has no selection check and throws when no run is
        /// selected.
        /// </summary>
        public List<ProfileDataSingle> GetCurrentProfileDataSingle(int profileRowIndex)
        {
            return GetCurrentProfileData().GetProfileDataSingleList(profileRowIndex);
        }

        public List<List<ProfileData.ProfileDataStruct>> GetCurrentProfile()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].ProfileDataTable;
            }
            return null;
        }

        public List<DrawCallInfo> GetCurrentDrawCallList()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].DrawCallList;
            }
            return null;
        }

        public List<string> GetCurrentHashes()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].Hashes;
            }
            return null;
        }

        public string GetCurrentProfileName()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].ProfileName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Falls back to 1, not 0, when nothing is selected.
        /// </summary>
        public int GetCurrentNumOfRun()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].NumOfRun;
            }
            return 1;
        }

        public List<Counter> GetCurrentCounters()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].Counters;
            }
            return null;
        }

        public List<string> GetCurrentProfilerDataHeaders()
        {
            if (currentProfileIndex >= 0)
            {
                return ProfileDataList[currentProfileIndex].ProfilerDataHeaders;
            }
            return null;
        }

        /// <summary>
        /// A valid index selects that run and resets the baseline to run 0. An out-of-range index
        /// on a non-empty list changes nothing and returns false; for example, with 3 runs, index 5
        /// leaves the current index where it was. On an empty list both indexes become -1 and the
        /// method returns false.
        /// </summary>
        public bool SetProfileDataIndex(int index)
        {
            bool result = true;
            if (index < ProfileDataList.Count && index >= 0)
            {
                currentProfileIndex = index;
				baseLineProfileIndex = 0;
            }
            else if (ProfileDataList.Count == 0)
            {
                currentProfileIndex = -1;
				baseLineProfileIndex = -1;
                result = false;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Appends an empty run, selects it, and gives it a new list holding the same Counter
        /// objects as the run just before it. Returns the index that was selected before the call,
        /// read before the lock is taken, for passing to RollbackLastNewProfileDataNode.
        /// </summary>
        public int CreateNewNodeAndSetProfileDataIndexToTheNode()
        {
            int oldCurrentProfileDataIndex = currentProfileIndex;
            lock (this)
            {
                ProfileData profileData = new ProfileData();
                ProfileDataList.Add(profileData);
                SetProfileDataIndex(ProfileDataList.Count - 1);
                // The new run is last, so index - 1 is the previously last run, which need not be
                // the run that was current before. The first run ever added gets no counters here.
                if (currentProfileIndex > 0)
                {
                    if (ProfileDataList[currentProfileIndex - 1].Counters != null)
                    {
                        ProfileDataList[currentProfileIndex].Counters = new List<Counter>();
                        foreach (Counter counter in ProfileDataList[currentProfileIndex - 1].Counters)
                        {
                            ProfileDataList[currentProfileIndex].Counters.Add(counter);
                        }
                    }
                }
            }
            return oldCurrentProfileDataIndex;
        }


        /// <summary>
        /// Appends a prepared run and selects it. Its counters are replaced by a copy of the
        /// previous run's list only when the counts differ; with 5 counters before and 3 in data,
        /// data ends up with those 5. data.Counters must be non-null once the list already has a
        /// run with counters. Also stamps Time.
        /// </summary>
        public int AddNodeAndSetProfileDataIndexToTheNode(ProfileData data)
        {
            int oldCurrentProfileDataIndex = currentProfileIndex;
            lock (this)
            {
                ProfileDataList.Add(data);
                SetProfileDataIndex(ProfileDataList.Count - 1);
                if (currentProfileIndex > 0)
                {
                    if ((ProfileDataList[currentProfileIndex - 1].Counters != null) && (data.Counters.Count != ProfileDataList[currentProfileIndex - 1].Counters.Count))
                    {
                        ProfileDataList[currentProfileIndex].Counters = new List<Counter>();
                        foreach (Counter counter in ProfileDataList[currentProfileIndex - 1].Counters)
                        {
                            ProfileDataList[currentProfileIndex].Counters.Add(counter);
                        }
                    }
                }
                this.Time = System.DateTime.Now;
            }
            return oldCurrentProfileDataIndex;
        }

        /// <summary>
        /// Removes the last run, pulls the current index back into range, then tries to restore
        /// oldCurrentProfileDataIndex. For example, with 3 runs, current 2 and old 1, removal
        /// leaves 2 runs, current is clamped to 1 and then set to 1. If the list becomes empty,
        /// both indexes end at -1. An old index that no longer exists leaves the clamped value in
        /// place.
        /// </summary>
        public void RollbackLastNewProfileDataNode(int oldCurrentProfileDataIndex)
        {
            lock (this)
            {
                if (ProfileDataList.Count > 0)
                {
                    ProfileDataList.RemoveAt(ProfileDataList.Count - 1);
                    if (currentProfileIndex > (ProfileDataList.Count - 1))
                    {
                        currentProfileIndex = ProfileDataList.Count - 1;
                        if (currentProfileIndex < 0)
                        {
                            baseLineProfileIndex = -1;
                        }
                    }
                    SetProfileDataIndex(oldCurrentProfileDataIndex);
                }
            }
        }

        /// <summary>
        /// Passes the current index as the one to restore. When the current run is the last one,
        /// that index is gone after removal, so the new last run ends up selected.
        /// </summary>
        public void RollbackLastNewProfileDataNode()
        {
            RollbackLastNewProfileDataNode(currentProfileIndex);
        }

        /// <summary>
        /// Builds a run that is not added to the list and holds the current run's Counter objects
        /// in a new list. With no current run, or with null counters, it returns a bare
        /// ProfileData.
        /// </summary>
        public ProfileData CreateNode()
        {
            ProfileData data = new ProfileData();
            if (currentProfileIndex >= 0)
            {
                if (ProfileDataList[currentProfileIndex].Counters != null)
                {
                    data.Counters = new List<Counter>();
                    foreach (Counter counter in ProfileDataList[currentProfileIndex].Counters)
                    {
                        data.Counters.Add(counter);
                    }
                }
            }
            return data;
        }

        // Profile single
        #region Profile Single

        public int GetCurrentSingleProfileIndex(int drawCallIndexZeroBased)
        {
            // Throws when no run is selected; IndexListActiveSingleProfile is indexed by
            // zero-based draw call.
            return GetCurrentProfileData().IndexListActiveSingleProfile[drawCallIndexZeroBased];
        }

        public List<string> GetCurrentSingleProfileNameList(int drawCallIndexZeroBased)
        {
            if (GetCurrentProfileData() != null)
            {
                return GetCurrentProfileData().GetProfileDataSingleNameList(drawCallIndexZeroBased);
            }
            return null;
        }

        public bool HasSingleProfileList(int drawCallIndexZeroBased)
        {
            return this.GetCurrentProfileData().GetProfileDataSingleList(drawCallIndexZeroBased).Count > 0;
        }

        /// <summary>
        /// Returns true as soon as any run, not only the current one, reports single profiles.
        /// </summary>
        public bool HasSingleProfileListGlobalScope()
        {
            bool ret = false;
            foreach (ProfileData profileData in ProfileDataList)
            {
                if (profileData.HasSingleProfiles())
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        public List<ProfileDataSingle> GetCurrentProfileDataSingleList(int drawCallIndexZeroBased)
        {
            return GetCurrentProfileData().GetProfileDataSingleList(drawCallIndexZeroBased);
        }
        
        public void SetCurrentActiveSingleProfileIndex(int drawCallIndexZeroBased, int index)
        {
            GetCurrentProfileData().IndexListActiveSingleProfile[drawCallIndexZeroBased] = index;
        }

        /// <summary>
        /// Any negative index set through SetCurrentActiveSingleProfileIndex makes this return
        /// true.
        /// </summary>
        public bool IsSingleProfileSameAsBaseProfile(int drawCallIndexZeroBased)
        {
            return GetCurrentSingleProfileIndex(drawCallIndexZeroBased) < 0;
        }
        #endregion

        /// <summary>
        /// The baseline is run 0 after any selection. With no runs the index is -1, and this and
        /// the other Base getters throw instead of returning a fallback.
        /// </summary>
        public double GetBaseValue(int drawCallIndexZeroBased, int columnIndex)
        {
            return GetValue(baseLineProfileIndex, drawCallIndexZeroBased, columnIndex);
        }

        public string GetBaseName()
        {
            return ProfileDataList[baseLineProfileIndex].ProfileName;
        }

        public int GetBaseNumOfRun()
        {
            return ProfileDataList[baseLineProfileIndex].NumOfRun;
        }

        // Current Value: from the current profile.
        public double GetCurrentValue(int drawCallIndexZeroBased, int columnIndex)
        {
            return GetValue(currentProfileIndex, drawCallIndexZeroBased, columnIndex);
        }

        /// <summary>
        /// Indexed first by zero-based draw call, then by column; cells that FromXML could not
        /// parse hold NaN.
        /// </summary>
        public double GetValue(int profileIndex, int drawCallIndexZeroBased, int columnIndex)
        {
            return ProfileDataList[profileIndex].ProfileDataTable[drawCallIndexZeroBased][columnIndex].DoubleData;
        }

        public double GetCurrentStdDev(int drawCallIndexZeroBased, int columnIndex)
        {
            return GetStdDev(currentProfileIndex, drawCallIndexZeroBased, columnIndex);
        }

        public double GetBaseStdDev(int drawCallIndexZeroBased, int columnIndex)
        {
            return GetStdDev(baseLineProfileIndex, drawCallIndexZeroBased, columnIndex);
        }

        public double GetStdDev(int profileIndex, int drawCallIndexZeroBased, int columnIndex)
        {
            return ProfileDataList[profileIndex].ProfileDataTable[drawCallIndexZeroBased][columnIndex].StandardDeviation;
        }

        public int GetBaseRowCount()
        {
            return ProfileDataList[baseLineProfileIndex].ProfileDataTable.Count;
        }

        public int GetBaseColumnCount()
        {
            // Reads the width of the first row, so an empty table throws.
            return ProfileDataList[baseLineProfileIndex].ProfileDataTable[0].Count;
        }

        public List<DrawCallInfo> GetBaseDrawCallList()
        {
            return ProfileDataList[baseLineProfileIndex].DrawCallList;
        }

        //Setters
        public void SetCurrentProfileName(string profileName)
        {
            ProfileDataList[currentProfileIndex].ProfileName = profileName;
        }

        public void SetCurrentProfileNumOfRun(int numOfRun)
        {
            ProfileDataList[currentProfileIndex].NumOfRun = numOfRun;
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list show up in this run.
        /// </summary>
        public void SetCurrentProfileCounters(List<Counter> counters)
        {
            ProfileDataList[currentProfileIndex].Counters = counters;
        }

        /// <summary>
        /// With no run selected, both this method and the next one return false.
        /// </summary>
        public bool IsAtTheFirstProfileNode()
        {
            return currentProfileIndex == 0;
        }

        public bool IsAtTheSecondOrAboveProfileNode()
        {
            return currentProfileIndex > 0;
        }

        /// <summary>
        /// Returns one entry per run in list order, with duplicates kept.
        /// </summary>
        public List<string> GetGlobalProfileNameList()
        {
            List<string> result = new List<string>();
            foreach (ProfileData profileData in ProfileDataList)
            {
                result.Add(profileData.ProfileName);
            }
            return result;
        }

        #endregion
    }
}
