/*
 * Perf marker kinds: Begin (0), End (1) and Set (2).
 */
namespace Client
{
    public enum ePerfMarkerType
    {
        Begin = 0,
        End = 1,
        Set = 2
    }
}
