/*
 * Keeps one shared array of every entity of type T and reloads it whenever DynamicORM.ChangeCount
 * differs from the count recorded at the last load; callers take GetCache and then read
 * AllEntities or filter it with FindAll.
 */
using System;
using System.Linq;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// All entities of one type, read once and read again after any write through the ORM.
    /// </summary>
    public class EntityCache<T> where T : class
    {
        private static EntityCache<T> current;
        private readonly long version;

        private EntityCache(long version, T[] entities)
        {
            this.version = version;
            AllEntities = entities;
        }

        public T[] AllEntities { get; }

        public static EntityCache<T> GetCache()
        {
            EntityCache<T> cache = current;
            long version = DynamicORM.ChangeCount;
            // A change count that has moved since the last load means a write has happened since,
            // so the whole set is fetched again.
            if (cache == null || cache.version != version)
            {
                T[] entities = new ORM<T>().Fetch();
                current = cache = new EntityCache<T>(version, entities);
            }
            return cache;
        }

        public T[] FindAll(Func<T, bool> match)
        {
            return AllEntities.Where(match).ToArray();
        }
    }
}
