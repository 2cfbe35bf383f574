using System;
using System.Diagnostics;

namespace TorveNor.Utilities.Profiler
{
    /// <summary>
    /// Times a piece of work and logs how long it took when the returned profile is disposed.
    /// </summary>
    public static class ProfilerService
    {
        private static readonly Log log = new Log("Profiler");

        public static IDisposable StartProfile(ProfilerType type, string name)
        {
            return new Profile(type, name);
        }

        private class Profile : IDisposable
        {
            private readonly ProfilerType type;
            private readonly string name;
            private readonly Stopwatch watch = Stopwatch.StartNew();

            public Profile(ProfilerType type, string name) { this.type = type; this.name = name; }

            public void Dispose()
            {
                watch.Stop();
                log.LogDebug(null, "{0} {1}: {2} ms", type, name, watch.ElapsedMilliseconds);
            }
        }
    }
}
