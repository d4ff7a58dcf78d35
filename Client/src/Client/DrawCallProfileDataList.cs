/*
 * Keeps an ordered list of per-profile GPU timing results with a cursor, Current. The cursor
 * follows the most recent addition or can be moved by index or by profile name.
 */
using System;
using System.Collections.Generic;

namespace Client
{
    public class DrawCallProfileDataList
    {
        public class DrawCallProfileData
        {
            public string ProfileName { get; set;}

            public double GpuTimeValue { get; set; }

            public float StdDev { get; set; }

            public int NumOfRun { get; set; }

            public DrawCallProfileData()
            {
            }
        }

        private List<DrawCallProfileData> dataList;
        private int indexOfCurrentNode;
        public const string BaseProfileString = "Base Profile";
        public DrawCallProfileDataList()
        {
            dataList = new List<DrawCallProfileData>();
            indexOfCurrentNode = 0;
        }

        public DrawCallProfileData Current
        {
            get
            {
                if( indexOfCurrentNode < dataList.Count && indexOfCurrentNode >= 0 )
                    return dataList[indexOfCurrentNode];
                else
                    return null;
            }
        }

        public int Count
        {
            get
            {
                return dataList.Count;
            }
        }

        public bool CurrentIsBase
        {
            get
            {
                // This is true whenever the cursor is 0, including on an empty list where Current
                // is null.
                return indexOfCurrentNode == 0;
            }
        }

        public DrawCallProfileData this[int index]
        {
            get
            {
                if(index < dataList.Count && index >= 0)
                    return dataList[index];
                else
                    return null;
            }
        }

        public void AddDrawCallProfileData( DrawCallProfileData data )
        {
            // Adding an entry moves the cursor to it, so after three adds Current is at index 2.
            dataList.Add(data);

            // setcurrent index to the last node in the list
            indexOfCurrentNode = dataList.Count - 1;
        }

        public void SetCurrentIndex(int index)
        {
            // The index is not range-checked; an out-of-range value makes Current return null.
            indexOfCurrentNode = index;
        }

        public void SetCurrentName( String profileName )
        {
            // FindIndex returns the first match, or -1 when no profile has that name. In the -1
            // case Current is null and CurrentIsBase is false.
            int index = dataList.FindIndex(delegate(DrawCallProfileData node)
            {
                return node.ProfileName == profileName;
            });

            indexOfCurrentNode = index;
        }
    }
}
