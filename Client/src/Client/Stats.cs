/*
 * Struct of two unsigned counters: a total draw count and a breakpoint.
 */
namespace Client
{
    public struct Stats
    {
        public uint TotalDrawCount;
        public uint Breakpoint;
    }
}
