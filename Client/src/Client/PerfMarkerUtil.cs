namespace Client
{
    /// <summary>
    /// Recognises the calls that open, close or set a PerfMarker in a traced call list. Names
    /// are matched without their interface or version prefix.
    /// </summary>
    public static class PerfMarkerUtil
    {
        private static readonly string[] beginCalls = { "BeginEvent", "D3DPERF_BeginEvent", "glPushDebugGroup", "glPushGroupMarkerEXT", "vkCmdDebugMarkerBeginEXT" };
        private static readonly string[] endCalls = { "EndEvent", "D3DPERF_EndEvent", "glPopDebugGroup", "glPopGroupMarkerEXT", "vkCmdDebugMarkerEndEXT" };
        private static readonly string[] setCalls = { "SetMarker", "D3DPERF_SetMarker", "glInsertEventMarkerEXT", "glDebugMessageInsert", "vkCmdDebugMarkerInsertEXT" };

        public static bool IsPerfMarkerCall(string call, ePerfMarkerType markerType)
        {
            string[] calls = (markerType == ePerfMarkerType.Begin) ? beginCalls : (markerType == ePerfMarkerType.End) ? endCalls : setCalls;
            return System.Array.IndexOf(calls, call) >= 0;
        }
    }
}
