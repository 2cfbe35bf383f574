using System;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace TorveNor.Utilities.Profiler
{
    /// <summary>
    /// Times the calls the generated services clients make: each call gets an id, is marked when
    /// it goes out and logged with its durations when done.
    /// </summary>
    public static class ClientsProfiler
    {
        private static readonly Log log = new Log("ClientsProfiler");
        private static readonly ConcurrentDictionary<string, ApiCall> calls = new ConcurrentDictionary<string, ApiCall>();

        private class ApiCall
        {
            public string Api;
            public Stopwatch Watch = Stopwatch.StartNew();
            public TimeSpan Calling;
        }

        public static string CreateApiCall(string contractName, string methodName)
        {
            string id = Guid.NewGuid().ToString("N");
            calls[id] = new ApiCall { Api = contractName + "." + methodName };
            return id;
        }

        public static void CallingApi(string callId)
        {
            ApiCall call;
            if (calls.TryGetValue(callId, out call))
                call.Calling = call.Watch.Elapsed;
        }

        public static void Done(string callId)
        {
            ApiCall call;
            if (calls.TryRemove(callId, out call))
                log.LogDebug("[PROFILER] {0}: {1} ms, {2} ms of them in the call", call.Api, call.Watch.ElapsedMilliseconds, (long)(call.Watch.Elapsed - call.Calling).TotalMilliseconds);
        }
    }
}
