/*
 * Lock-guarded keyed store whose entries carry a last-touched UTC time. Every read or write
 * through the indexer refreshes that time, and sweeps drop entries untouched for longer than
 * timeToLive. Each indexer or AllKeys call first runs Sweep under the same lock, and the sweep
 * only does work once sweepInterval has passed since the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorveNor
{
    /// <summary>
    /// A cache whose entries expire when not read or written for <c>timeToLive</c>; expired entries are swept
    /// at most once per <c>sweepInterval</c>. A missing or expired key reads as default(TValue).
    /// </summary>
    public class TimeBoundCache<TKey, TValue>
    {
        private readonly TimeSpan timeToLive;
        private readonly TimeSpan sweepInterval;
        /// <summary>
        /// Each value is paired with its last-touched time, and entries leave only through a sweep
        /// or Remove.
        /// </summary>
        private readonly Dictionary<TKey, KeyValuePair<DateTime, TValue>> entries = new Dictionary<TKey, KeyValuePair<DateTime, TValue>>();
        private DateTime lastSweep = DateTime.UtcNow;

        public TimeBoundCache(TimeSpan timeToLive, TimeSpan sweepInterval)
        {
            this.timeToLive = timeToLive;
            this.sweepInterval = sweepInterval;
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (entries)
                {
                    Sweep();
                    KeyValuePair<DateTime, TValue> entry;
                    // A null key reads as default without reaching the dictionary, which would
                    // throw on a null key.
                    if (key == null || !entries.TryGetValue(key, out entry)) return default(TValue);
                    entries[key] = new KeyValuePair<DateTime, TValue>(DateTime.UtcNow, entry.Value);
                    return entry.Value;
                }
            }
            set
            {
                lock (entries)
                {
                    Sweep();
                    entries[key] = new KeyValuePair<DateTime, TValue>(DateTime.UtcNow, value);
                }
            }
        }

        public TKey[] AllKeys
        {
            get
            {
                lock (entries)
                {
                    Sweep();
                    return entries.Keys.ToArray();
                }
            }
        }

        public void RemoveCacheItem(TKey key)
        {
            Remove(key);
        }

        public void Remove(TKey key)
        {
            lock (entries)
                entries.Remove(key);
        }

        /// <summary>
        /// Callers must hold the lock on entries. Example: with timeToLive 10 minutes and
        /// sweepInterval 1 minute, an entry last touched at 12:00 and not used since is removed by
        /// the first sweep that runs after 12:10.
        /// </summary>
        private void Sweep()
        {
            DateTime now = DateTime.UtcNow;
            if (now - lastSweep < sweepInterval) return;
            lastSweep = now;
            foreach (TKey key in entries.Where(e => now - e.Value.Key > timeToLive).Select(e => e.Key).ToArray())
                entries.Remove(key);
        }
    }
}
