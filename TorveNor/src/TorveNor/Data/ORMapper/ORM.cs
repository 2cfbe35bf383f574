namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// The ORM for one entity type.
    /// </summary>
    public class ORM<T> : DynamicORM where T : class
    {
        public T[] Fetch()
        {
            return Fetch(false, false);
        }

        public T[] Fetch(bool cascade, bool noCache)
        {
            return (T[])base.Fetch(typeof(T), cascade, noCache);
        }

        public T Fetch(object id)
        {
            return Fetch(id, false, false);
        }

        public T Fetch(object id, bool cascade, bool noCache)
        {
            return (T)Fetch(typeof(T), id, cascade, noCache);
        }

        public T[] Fetch(WhereCondition[] conditions, bool cascade, bool noCache)
        {
            return (T[])Fetch(typeof(T), conditions, cascade, noCache);
        }

        /// <summary>
        /// The entities read from the rows the statement selects.
        /// </summary>
        public T[] Fetch(SimpleSelectStatement select, bool cascade, bool noCache)
        {
            return (T[])Select(typeof(T), Prepare(typeof(T), false), cmd => select.ToSql(cmd, null));
        }

        /// <summary>
        /// The first <paramref name="count"/> entities in the order of the given column (all of them when count is negative).
        /// </summary>
        public T[] Fetch(int count, string orderByField)
        {
            ORMTypeInfo info = Prepare(typeof(T), false);
            return (T[])Select(typeof(T), info, cmd => "SELECT * FROM " + QuoteName(info.TableName)
                + (string.IsNullOrEmpty(orderByField) ? "" : " ORDER BY " + QuoteName(orderByField))
                + (count < 0 ? "" : " LIMIT " + count));
        }

        public bool Exists(object id)
        {
            return Exists(id, false, false);
        }

        public bool Exists(object id, bool cascade, bool noCache)
        {
            return Exists(typeof(T), id, cascade, noCache);
        }

        public void Store(T entity)
        {
            Store((object)entity, null);
        }

        /// <summary>
        /// Stores the entity; when field names are given, only those columns of its row are updated.
        /// </summary>
        public void Store(T entity, bool cascade, bool noCache, params string[] fieldNames)
        {
            Store((object)entity, fieldNames);
        }

        public void Delete(T entity)
        {
            Delete(typeof(T), ORMTypeInfo.Get(typeof(T)).Key.GetValue(entity));
        }

        public long GetCount(bool noCache)
        {
            ORMTypeInfo info = Prepare(typeof(T), false);
            return Scalar(cmd => "SELECT COUNT(*) FROM " + QuoteName(info.TableName));
        }
    }
}
