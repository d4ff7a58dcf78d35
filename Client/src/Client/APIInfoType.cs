/*
 * Numbered entry kinds: none (0), API entry (1) and perf marker entry (2).
 */
namespace Client
{
    public enum APIInfoType
    {
        NoEntry = 0,
        APIEntry = 1,
        PerfMarkerEntry = 2
    }
}
