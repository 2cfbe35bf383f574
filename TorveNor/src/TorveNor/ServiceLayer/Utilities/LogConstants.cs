/*
 * Holds two shared Log instances, created once when the class is first used.
 */
namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Shared logs.
    /// </summary>
    public static class LogConstants
    {
        public static readonly Log SYSTEM = new Log("System");
        public static readonly Log BOOT_INIT = new Log("BootInit");
    }
}
