/*
 * Defines string constants that serve as keys for a service fetcher URL, session and instance
 * parameters, and client profiler settings.
 */
namespace ZalvoVia.Security
{
    public static class Constants
    {
        public const string SERVICE_FETCHER_URL_KEY = "serviceFetcherUrl";
        public const string SESSION_ID_PARAM = "SessionID";
        public const string INSTANCE_NAME_PARAM = "InstanceName";
        public const string ENABLE_PROFILER = "EnableClientsProfiler";
        public const string PROFILER_INTERVAL = "ProfilerIntervalInSeconds";
    }
}
