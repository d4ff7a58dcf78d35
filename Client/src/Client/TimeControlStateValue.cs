/*
 * Six time-control states numbered 0 to 5, with Unknown last.
 */
namespace Client
{
    public enum TimeControlStateValue
    {
        Disabled = 0,
        Playing = 1,
        Paused = 2,
        Detached = 3,
        Inactive = 4,
        Unknown = 5
    }
}
