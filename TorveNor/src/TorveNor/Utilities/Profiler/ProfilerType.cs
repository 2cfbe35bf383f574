/*
 * Two profiler kinds: Server = 0 and INITIALIZATION = 1.
 */
namespace TorveNor.Utilities.Profiler
{
    public enum ProfilerType
    {
        Server,
        INITIALIZATION
    }
}
