/*
 * Seven layer identifiers numbered 0 to 6, from TimeControl to ObjectDatabase.
 */
namespace Client
{
    public enum LayerEnum
    {
        TimeControl = 0,
        FrameDebugger = 1,
        FrameProfiler = 2,
        Logger = 3,
        FrameCapture = 4,
        ShaderAnalyzer = 5,
        ObjectDatabase = 6
    }
}
