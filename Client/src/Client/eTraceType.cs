/*
 * Trace kinds numbered 0 to 4: none, API, GPU, linked and auto-capture.
 */
namespace Client
{
    public enum eTraceType
    {
        None = 0,
        API = 1,
        GPU = 2,
        Linked = 3,
        AutoCapture = 4
    }
}
