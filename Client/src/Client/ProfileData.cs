using System;
using System.Collections.Generic;

namespace Client
{
    /// <summary>
    /// One whole-frame profile: its counters, one row of values per draw call, and for each row the
    /// single-draw-call profiles taken later together with the one that is active (-1 = the row's own
    /// values).
    /// </summary>
    [Serializable]
    public class ProfileData
    {
        /// <summary>
        /// One value of a row. A class, not a struct, because the profiler writes the averages back
        /// into the cells of the table.
        /// </summary>
        [Serializable]
        public class ProfileDataStruct
        {
            public double DoubleData { get; set; }

            public double StandardDeviation { get; set; }
        }

        private List<List<ProfileDataStruct>> profileDataTable = new List<List<ProfileDataStruct>>();
        private List<string> profilerDataHeaders = new List<string>();
        private List<List<ProfileDataSingle>> profileDataSingleList = new List<List<ProfileDataSingle>>();
        private List<int> indexListActiveSingleProfile = new List<int>();

        public ProfileData()
        {
            ProfileName = string.Empty;
            NumOfRun = 1;
        }

        public string ProfileName { get; set; }

        public int NumOfRun { get; set; }

        public List<Counter> Counters { get; set; }

        public List<DrawCallInfo> DrawCallList { get; set; }

        public List<string> Hashes { get; set; }

        public List<string> ProfilerDataHeaders
        {
            get { return profilerDataHeaders; }
        }

        public List<List<ProfileDataStruct>> ProfileDataTable
        {
            get { return profileDataTable; }
        }

        public List<int> IndexListActiveSingleProfile
        {
            get { return indexListActiveSingleProfile; }
        }

        /// <summary>
        /// Appends a row; the row starts with no single profiles and shows its own values.
        /// </summary>
        public void AddDrawCallData(List<ProfileDataStruct> rowData)
        {
            profileDataTable.Add(rowData);
            profileDataSingleList.Add(new List<ProfileDataSingle>());
            indexListActiveSingleProfile.Add(-1);
        }

        public List<ProfileDataSingle> GetProfileDataSingleList(int drawCallIndexZeroBased)
        {
            return profileDataSingleList[drawCallIndexZeroBased];
        }

        public List<string> GetProfileDataSingleNameList(int drawCallIndexZeroBased)
        {
            List<string> names = new List<string>();
            foreach (ProfileDataSingle single in profileDataSingleList[drawCallIndexZeroBased])
            {
                names.Add(single.ProfileName);
            }
            return names;
        }

        public bool HasSingleProfiles()
        {
            foreach (List<ProfileDataSingle> singles in profileDataSingleList)
            {
                if (singles.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
