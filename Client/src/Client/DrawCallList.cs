/*
 * Keeps a cached list of draw calls for the current frame, together with per-draw-call GPU time
 * results, fetched from a server through synchronous string commands. Callers reach the single
 * shared object through Instance. DrawCalls, ProfileDataList, GetDrawCall and GetDrawCallCount
 * fetch through GetDrawCallList whenever the cache is marked invalid. That method first runs a
 * profile to get draw calls and GPU times together, and falls back to a plain list request if the
 * profile fails. FrameChangeReset empties the cache so the next access refetches.
 * GetSingleDrawCall adds a named result to an entry that the base profile already created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;

namespace Client
{
    public class DrawCallList
    {
        // Singleton
        private static DrawCallList instance;

        /// <summary>
        /// Handed unchanged to FrameProfiler.ProfileSingle on each single-draw-call profile run.
        /// </summary>
        public ProfileDataSingle.TwoParamDelegate ProfilingProgress { get; set; }

        // Private member variables
        private bool drawCallListValid = false;
        /// <summary>
        /// Passed by reference to ProfileSingle, so a CancelProfiling call during that run changes
        /// the value it sees; it is reset to false at the start of each single-draw-call profile.
        /// </summary>
        private bool cancelProfiling = false;
        private List<String> hashes = new List<String>();
        private List<DrawCallInfo> drawCallList = new List<DrawCallInfo>();
        /// <summary>
        /// When true, a fetch profiles for GPU time. It is set to false after that path fails, so
        /// later fetches go straight to the plain list until FrameChangeReset restores it to true.
        /// </summary>
        private bool includeGPUTime = true;
        /// <summary>
        /// Holds one entry per profiled row of the base profile, in the order the data set returns
        /// them; single-draw-call results are appended to the entry at the zero-based draw call
        /// index.
        /// </summary>
        private List<DrawCallProfileDataList> profileDataList = new List<DrawCallProfileDataList>();

        private DrawCallList()
        {
            
        }
        public static DrawCallList Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DrawCallList();
                }
                return instance;
            }
        }

        /// <summary>
        /// When the cache is valid, the setter drops it so the next access refetches using the new
        /// setting.
        /// </summary>
        public bool IncludeGPUTimeValues
        {
            get
            {
                return includeGPUTime;                
            }
            set
            {
                includeGPUTime = value;
                
                // FrameChangeReset sets includeGPUTime back to true, so the assigned value is
                // applied again after it.
                if (drawCallListValid)
                {
                    FrameChangeReset();
                    includeGPUTime = value;
                }
            }
        }

        /// <summary>
        /// Reading this can start a full fetch, including a profile run. Any error text is
        /// discarded, so after a failure the list may simply be empty.
        /// </summary>
        public List<DrawCallProfileDataList> ProfileDataList
        {
            get
            {
                if (!drawCallListValid)
                {
                    string error;
                    GetDrawCallList(out error);
                }
                return profileDataList;
            }
        }

        public List<DrawCallInfo> DrawCalls
        {
            get
            {
                if (!drawCallListValid)
                {
                    string error;
                    GetDrawCallList(out error);
                }
                return drawCallList;
            }
        }

        /// <summary>
        /// Clears every cached list and restores the GPU time default, so the next access
        /// refetches.
        /// </summary>
        public void FrameChangeReset()
        {
            profileDataList.Clear();
            hashes.Clear();
            drawCallList.Clear();
            drawCallListValid = false;
            includeGPUTime = true;
        }
       
        /// <summary>
        /// Always asks the server and never touches the cache. dci is already allocated, and may be
        /// partly filled, when the converter or the error check makes the method return false.
        /// </summary>
        public bool GetCurrentDrawCall(out string errorMessage,out DrawCallInfo dci)
        {
            errorMessage = String.Empty;
            dci = null;
            StringCommand sc = new StringCommand("/FD/CurrentDrawCall.xml", ServerCommand.CommType.SYNCH, "Frame Debugger");
            if (!ServerComms.Instance.ProcessCommand(sc))
            {
                errorMessage = sc.ErrorString;
                return false;
            }
            dci = new DrawCallInfo();
            if (!XMLConverter.ConvertSingleDrawCall(sc.ReturnString, out errorMessage, ref dci))
            {
                return false;
            }
            //Check for the gdts_dbg_response element in the DrawCallList xml document.
            if (ServerComms.Instance.CheckForError(sc.ReturnString, ref errorMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// index is one-based: with 3 draw calls, only 1 to 3 are accepted, and index 1 returns
        /// drawCallList[0].
        /// </summary>
        public bool GetDrawCall(int index, out string errorMessage,out DrawCallInfo dci)
        {
            errorMessage = String.Empty;
            dci = null;
            if (!drawCallListValid)
            {
                if (!GetDrawCallList(out errorMessage))
                {
                    //Problem with command.
                    return false;
                }
            }
            
            if (index < 1 || index > drawCallList.Count)
            {
                errorMessage = "DrawCall index out of range.";
                return false;
            }
            dci = drawCallList[index - 1];
            return true;
        }

        /// <summary>
        /// On failure count is left as the caller passed it.
        /// </summary>
        public bool GetDrawCallCount(out string errorMessage, ref int count)
        {
            errorMessage = String.Empty;
            if (!drawCallListValid)
            {
                if (!GetDrawCallList(out errorMessage))
                {
                    //Problem with command.
                    return false;
                }
                drawCallListValid = true;
               
            }
            count = drawCallList.Count;
            return true;
        }

        /// <summary>
        /// Returns at once if the cache is valid. Otherwise it tries the GPU time profile first,
        /// then the plain list request.
        /// </summary>
        public bool GetDrawCallList(out string errorMessage)
        {
            errorMessage = String.Empty;

            if (drawCallListValid)
            {
                return true;
            }

            if (includeGPUTime)
           {          
                if(GetDrawCallListWithGPUTimeValues( out errorMessage ))
                {
                    drawCallListValid = true;
                    return true;
                }
                else
                {
                    // The failed profile's errorMessage is overwritten by the steps below. The
                    // flag stays false, so later fetches skip profiling until FrameChangeReset.
                    includeGPUTime = false;
                    //Run without GPUTime and get just the list of DrawCalls.
                }
          
           }
          

            StringCommand sc = new StringCommand("/FD/DrawCallList.xml", ServerCommand.CommType.SYNCH, "Frame Debugger" );           
            if( !ServerComms.Instance.ProcessCommand( sc ) )
            {
                errorMessage = sc.ErrorString;
                return false;
            }
            // The converter assigns both lists through out parameters, which replaces these
            // cleared lists.
            drawCallList.Clear();
            hashes.Clear();
            if (!XMLConverter.ConvertDrawCallList(sc.ReturnString, out errorMessage, out drawCallList,out hashes))
            {
                //Command fails for some reson.
                return false;
            }
            drawCallListValid = true;
            return true;
        }

        /// <summary>
        /// With GPU time on, this profiles one draw call and appends the result under profileName.
        /// With it off, it only refetches the whole list, and profileName and numOfRun go unused.
        /// </summary>
        public bool GetSingleDrawCall (int drawCallIndexZeroBased, string profileName, int numOfRun, out string errorMessage)
        {
           errorMessage = String.Empty;

            // A failed profile returns false here, with no fallback to the plain list.
            if (includeGPUTime)
           {          
                 if(GetSingleDrawCallWithGPUTimeValues( drawCallIndexZeroBased, profileName, numOfRun, out errorMessage))
                {
                    drawCallListValid = true;
                    return true;
                }
                    return false;
                
          
           }

            StringCommand sc = new StringCommand("/FD/DrawCallList.xml", ServerCommand.CommType.SYNCH, "Frame Debugger");
            if (!ServerComms.Instance.ProcessCommand(sc))
            {
                errorMessage = sc.ErrorString;
                return false;
            }
            drawCallList.Clear();
            hashes.Clear();
            if (!XMLConverter.ConvertDrawCallList(sc.ReturnString, out errorMessage, out drawCallList,out hashes))
            {
                //Command fails for some reson.
                return false;
            }
            drawCallListValid = true;
            return true;
        }

        /// <summary>
        /// Only sets the flag. GetSingleDrawCall then adds no result and returns false.
        /// </summary>
        public void CancelProfiling()
        {
            cancelProfiling = true;
        }
        /// <summary>
        /// Get the list of drawcalls and the profiled info.
        /// </summary>
        private bool GetDrawCallListWithGPUTimeValues(out string errorMessage)
        {
            // Brings the profiled application forward for the run; MainForm is brought back
            // afterwards whether or not profiling succeeded.
            ConnectionManager.Instance.BringApplicationToForeground();
            profileDataList.Clear();
            // Store off previous counters
            String oldCounterString = FrameProfiler.Instance.GetSelectedCounters();
            int count = 0;
            ProfileDataSet profileDataSet = new ProfileDataSet();
            List <int> counterList = new List<int>();
            // Only counter index 0 is selected. The GPU time column is then found by name in the
            // profile headers.
            counterList.Add (0);
         
           if (FrameProfiler.Instance.SelectCounters(out errorMessage, ref counterList, out count))
            {
                bool success = false;
                // Profile
                if ( FrameProfiler.Instance.Profile (out errorMessage, 1, ref profileDataSet, ref success, null))
                {
                    // The counter's name with usage text is matched against the header strings to
                    // find the GPU time column index.
                    Counter counterObject = profileDataSet.ProfileDataList[0].Counters.Find(cc => cc.Name == "GPUTime");
                    String gpuTimeStrWithUsage = counterObject.GetNameWithUsage();
                    int gpuTimeCounterIndex = profileDataSet.ProfileDataList[0].ProfilerDataHeaders.FindIndex(str => str == gpuTimeStrWithUsage);
                    // Get the FPS gpu Time
                    foreach (List<ProfileData.ProfileDataStruct> pdsList in profileDataSet.GetCurrentProfile())
                    {
                       
                        DrawCallProfileDataList singleProfileDataList = new DrawCallProfileDataList();
                        DrawCallProfileDataList.DrawCallProfileData profDCProf = new DrawCallProfileDataList.DrawCallProfileData();
                        profDCProf.ProfileName = "Base Profile";
                        profDCProf.GpuTimeValue = pdsList[gpuTimeCounterIndex].DoubleData;
                        profDCProf.NumOfRun = profileDataSet.GetCurrentNumOfRun();
                        profDCProf.StdDev = (float)pdsList[gpuTimeCounterIndex].StandardDeviation;
                        singleProfileDataList.AddDrawCallProfileData(profDCProf);
                        profileDataList.Add(singleProfileDataList);
                    }
                    // Get drawcalls.
                         drawCallList = profileDataSet.GetCurrentDrawCallList();
                         hashes = profileDataSet.GetCurrentHashes();
                         drawCallListValid = true;
                }
            }
            // Restoring the counters overwrites errorMessage. On success it is cleared below; on
            // failure the restore's message is what the caller gets.
            FrameProfiler.Instance.SelectCounters(out errorMessage, oldCounterString, out count);
            MainForm.Instance.BringToForeground();
            // Success is judged by whether the data set has profile rows, not by what
            // SelectCounters or Profile returned.
            if ( profileDataSet.GetCurrentProfile() == null || profileDataSet.GetCurrentProfile().Count == 0)
            {
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        ///  Profile the single drawcall.
        /// </summary>
        private bool GetSingleDrawCallWithGPUTimeValues(int drawCallIndexZeroBased, string profileName, int numOfRun, out string errorMessage)
        {
            ProfileDataSingle profileDataSingle = new ProfileDataSingle();
            cancelProfiling = false;
            ConnectionManager.Instance.BringApplicationToForeground();
            // Store off previous counters
            String oldCounterString = FrameProfiler.Instance.GetSelectedCounters();
            int count = 0;
            List<int> counterList = new List<int>();
            counterList.Add(0);
            bool status = false;
            if (FrameProfiler.Instance.SelectCounters(out errorMessage, ref counterList, out count))
            {                
                // ProfileSingle takes a one-based draw call number, so zero-based index 4 is sent
                // as 5.
                status = FrameProfiler.Instance.ProfileSingle(drawCallIndexZeroBased+1, numOfRun, out errorMessage, ref profileDataSingle, ref cancelProfiling,ProfilingProgress);
                if( status)
                {
                    if (!cancelProfiling)
                    {
                        // Get the FPS gpu Time
                        int gpuTimeCounterIndex = profileDataSingle.ProfilerDataHeaders.FindIndex(str => str == "GPUTime");
                      
                        DrawCallProfileDataList.DrawCallProfileData profDCProf = new DrawCallProfileDataList.DrawCallProfileData();
                        profDCProf.ProfileName = profileName;
                        // If the column is missing, the entry is still added with only its profile
                        // name set, and errorMessage keeps whatever ProfileSingle left.
                        if (gpuTimeCounterIndex >= 0)
                        {
                            profDCProf.GpuTimeValue = profileDataSingle.ProfileDataRow[gpuTimeCounterIndex];
                            profDCProf.StdDev = (float)profileDataSingle.ProfileDataRowStdDev[gpuTimeCounterIndex];
                            profDCProf.NumOfRun = profileDataSingle.NumOfRun;
                            errorMessage = string.Empty;
                        }
                        // Needs an entry at this index in profileDataList, which only the base
                        // profile creates. profileDataList must therefore already hold at least
                        // drawCallIndexZeroBased + 1 entries.
                        profileDataList[drawCallIndexZeroBased].AddDrawCallProfileData(profDCProf);
                    }
                }
                else
                {
                    // The failure is shown to the user here and also returned to the caller.
                    MainForm.Instance.ReportError(errorMessage, string.Empty);
                }
                MainForm.Instance.BringToForeground();
            }

           FrameProfiler.Instance.SelectCounters(out errorMessage, oldCounterString, out count);

            // Returns true only when profiling succeeded and was not cancelled. The counter
            // restore on the line above has already replaced errorMessage, including on failure.
            return status && !cancelProfiling;
            
        }

    }
}
