/*
 * Every public operation first calls Prepare, which resolves the type's mapping and, once per
 * connection string and table, creates or widens the table. It then hands Execute, Select or
 * Scalar a callback that builds the SQL text against the very command it is given, so values
 * become parameters of that same command. Run opens a new connection for each statement and
 * commits only when a transaction was asked for. Timed logs statements slower than the configured
 * limit. Writes go through Execute, which moves the shared change counter, and Store also keeps a
 * header row per named entity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using TorveNor.Data.ORMapper.DatabaseDrivers;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Stores, fetches and deletes entities of any type marked with <see cref="ORMEntityAttribute"/>,
    /// and runs statements, on the database the settings name. An entity's table is created, and
    /// its missing columns added, the first time the process uses its type.
    /// The two flags of Fetch/Exists (cascade, noCache) keep their callers' form: this ORM reads the
    /// database on every call and its entities hold no child entities.
    /// </summary>
    public class DynamicORM
    {
        /// <summary>
        /// Keys are the connection string, a bar and the table name, so a changed connection string
        /// makes every table be checked again on the new database. Values are only ever set to
        /// true.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> checkedTables = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Serializes the table checks so that two threads preparing the same new type don't both
        /// run the DDL before either one marks it done.
        /// </summary>
        private static readonly object tableLock = new object();
        /// <summary>
        /// Read and written only through Interlocked, so threads always see whole 64-bit values.
        /// </summary>
        private static long changeCount;

        /// <summary>
        /// The driver of the database the settings name, on the current connection string.
        /// </summary>
        public static PostgreSqlDatabaseDriver DatabaseDriver
        {
            // Looked up on every access, so a changed setting or connection string applies from
            // the next statement on.
            get { return DatabaseDriversInfo.GetDriver(Settings.GetSettings().DataBaseType, ConnectionStringHolder.ConnectionString, null); }
        }

        /// <summary>Counts the writes made through the ORM in this process; caches reload when it moves.</summary>
        internal static long ChangeCount => Interlocked.Read(ref changeCount);

        /// <summary>
        /// Requires a key. Selects the rows whose key equals id and returns the first, or null when
        /// none match.
        /// </summary>
        public object Fetch(Type type, object id, bool cascade, bool noCache)
        {
            ORMTypeInfo info = Prepare(type);
            object[] found = Select(type, info, null, new FieldWhereCondition(info.Key.Name, QueryMatchType.Equals, id) { FieldConverter = info.Key.Converter });
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// Needs no key, so keyless types can be listed too. Returns every row of the table as an
        /// array of the entity type.
        /// </summary>
        public object[] Fetch(Type type, bool cascade, bool noCache)
        {
            return Select(type, Prepare(type, false), null);
        }

        /// <summary>
        /// The conditions are joined with AND; an empty array returns every row.
        /// </summary>
        public object[] Fetch(Type type, WhereCondition[] conditions, bool cascade, bool noCache)
        {
            return Select(type, Prepare(type, false), null, conditions);
        }

        /// <summary>
        /// Counts the rows with that key and returns true when the count is above zero.
        /// </summary>
        public bool Exists(Type type, object id, bool cascade, bool noCache)
        {
            ORMTypeInfo info = Prepare(type);
            return Scalar(cmd => "SELECT COUNT(*) FROM " + QuoteName(info.TableName) + " WHERE "
                + new FieldWhereCondition(info.Key.Name, QueryMatchType.Equals, id) { FieldConverter = info.Key.Converter }.ToSql(cmd)) > 0;
        }

        /// <summary>
        /// Inserts the entity, or updates it when a row has its key. An empty string or Guid key is
        /// given a new Guid first.
        /// </summary>
        public void Store(object entity)
        {
            Store(entity, null);
        }

        /// <summary>
        /// With fieldNames, only those columns are updated, in the row that has the entity's key.
        /// Without them, the whole entity is upserted.
        /// </summary>
        internal void Store(object entity, string[] fieldNames)
        {
            ORMTypeInfo info = Prepare(entity.GetType(), false);
            (entity as BaseORMEntity)?.BeforeSave();
            // BeforeSave has already run, so a key it sets is the one used. Keys of types other
            // than string and Guid are stored as they are.
            if (info.Key != null)
            {
                object key = info.Key.GetValue(entity);
                // A null or empty string key, or an empty Guid key, is replaced on the entity
                // itself before the statement is built. The caller's object therefore holds the
                // generated key afterwards.
                if (info.Key.ValueType == typeof(string) && String.IsNullOrEmpty((string)key))
                    info.Key.SetValue(entity, Guid.NewGuid().ToString());
                else if (info.Key.ValueType == typeof(Guid) && (Guid)key == Guid.Empty)
                    info.Key.SetValue(entity, Guid.NewGuid());
            }
            Execute(false, cmd =>
            {
                // Names that aren't among the type's columns are ignored. Because this is a plain
                // UPDATE, a row that doesn't exist yet is not inserted.
                if (fieldNames != null && fieldNames.Length > 0 && info.Key != null)
                {
                    IEnumerable<ORMColumn> columns = info.Columns.Where(c => fieldNames.Contains(c.Name));
                    // Parameters are numbered in the order they are added, so the SET values come
                    // first (p0, p1, …) and the key's value comes last.
                    return "UPDATE " + QuoteName(info.TableName) + " SET "
                        + string.Join(", ", columns.Select(c => QuoteName(c.Name) + " = " + AddParameter(cmd, c.GetDatabaseValue(entity))))
                        + " WHERE " + QuoteName(info.Key.Name) + " = " + AddParameter(cmd, info.Key.GetDatabaseValue(entity));
                }
                // Every mapped column, the key included, gets a parameter, in column order.
                string sql = "INSERT INTO " + QuoteName(info.TableName) + " (" + string.Join(", ", info.Columns.Select(c => QuoteName(c.Name)))
                    + ") VALUES (" + string.Join(", ", info.Columns.Select(c => AddParameter(cmd, c.GetDatabaseValue(entity)))) + ")";
                // Without a key there is nothing to conflict on, so each Store adds a new row.
                if (info.Key == null) return sql;
                ORMColumn[] others = info.Columns.Where(c => c != info.Key).ToArray();
                // Example: columns Id (the key) and Name give INSERT INTO "T" ("Id", "Name")
                // VALUES (@p0, @p1) ON CONFLICT ("Id") DO UPDATE SET "Name" = EXCLUDED."Name". A
                // table whose only column is the key does nothing on conflict.
                return sql + " ON CONFLICT (" + QuoteName(info.Key.Name) + ") DO " + (others.Length == 0 ? "NOTHING"
                    : "UPDATE SET " + string.Join(", ", others.Select(c => QuoteName(c.Name) + " = EXCLUDED." + QuoteName(c.Name))));
            });
            // The header is written after the entity's statement, in a separate statement, so a
            // failure here still leaves the entity row stored.
            if (KeepsHeader(info)) StoreHeader(entity, info);
        }

        /// <summary>
        /// Requires a key. Removes the row whose key equals id, then, for header-keeping types,
        /// that id's header row.
        /// </summary>
        public void Delete(Type type, object id)
        {
            ORMTypeInfo info = Prepare(type);
            Execute(false, cmd => "DELETE FROM " + QuoteName(info.TableName) + " WHERE "
                + new FieldWhereCondition(info.Key.Name, QueryMatchType.Equals, id) { FieldConverter = info.Key.Converter }.ToSql(cmd));
            // The header is keyed by the id's text, matching the text StoreHeader wrote. The
            // nested delete of the header type keeps no header of its own, so it stops there.
            if (KeepsHeader(info)) Delete(typeof(EntityHeaderData), Convert.ToString(id));
        }

        /// <summary>Whether the type's entities keep a header row: those that name themselves (an EntityName member, as the entities
        /// filed in folders have), but for the header row itself.</summary>
        private static bool KeepsHeader(ORMTypeInfo info)
        {
            // GetProperty finds public properties only; a field named EntityName doesn't count.
            return info.Key != null && info.Type != typeof(EntityHeaderData) && info.Type.GetProperty("EntityName") != null;
        }

        /// <summary>Stores the entity's header row from its members (EntityName, EntityDescription, EntityFolderID, Hidden, State); it was
        /// created by and on what the row held, else the entity's CreatedBy and CreatedOnDate, else now by the current user, who changed it now.</summary>
        private void StoreHeader(object entity, ORMTypeInfo info)
        {
            // The existing header is read first, so its creator, creation date and
            // ExtensionTypeName carry over unchanged across saves.
            string id = Convert.ToString(info.Key.GetValue(entity)), user = CurrentAccountId();
            EntityHeaderData row = (EntityHeaderData)Fetch(typeof(EntityHeaderData), id, false, true);
            // CreatedOnDate counts only when it holds a DateTime. A missing member or
            // default(DateTime) falls back to now.
            DateTime now = DateTime.Now, createdOn = Member(entity, "CreatedOnDate") as DateTime? ?? default(DateTime);
            // Goes through Store, which upserts on Id. KeepsHeader is false for the header type,
            // so this doesn't recurse. Hidden is false unless the member holds a bool, and State
            // is stored as its ToString text.
            Store(new EntityHeaderData() { Id = id, EntityName = Member(entity, "EntityName") as string, EntityDescription = Member(entity, "EntityDescription") as string,
                FolderID = Member(entity, "EntityFolderID") as string, TypeName = info.Type.FullName, ShortTypeName = info.Type.Name,
                Hidden = Member(entity, "Hidden") as bool? ?? false, State = Member(entity, "State")?.ToString(),
                CreatedBy = row?.CreatedBy ?? Member(entity, "CreatedBy") as string ?? user, CreatedOnDate = row?.CreatedOnDate ?? (createdOn == default(DateTime) ? now : createdOn),
                ModifiedBy = user, ModifiedDate = now, ExtensionTypeName = row?.ExtensionTypeName });
        }

        /// <summary>The value of the entity's public property of that name, or null (the entities name, describe and file themselves alike).</summary>
        internal static object Member(object entity, string name)
        {
            // Public properties only. A type with no such property gives null, as does a property
            // whose value is null.
            return entity.GetType().GetProperty(name)?.GetValue(entity, null);
        }

        /// <summary>The account id of the user the thread works as (a session's account), or null.</summary>
        private string CurrentAccountId()
        {
            AbstractUserContext user = UserContextHolder.GetCurrent();
            // A session context's SessionValue is tried first, then a secured context's
            // SecuredKey.
            string session = (user as SessionUserContext)?.SessionValue ?? (user as SecuredUserContext)?.SecuredKey;
            // With neither key, the result is the context's UserName, or null when no context is
            // current. With a key, it is the AccountId of that AccountSession row, or null when no
            // such row exists.
            return session == null ? user?.UserName : ((AccountSession)Fetch(typeof(AccountSession), session, false, true))?.AccountId;
        }

        /// <summary>Runs the statement in a transaction of its own.</summary>
        public int RunCommand(SqlStatementQuery query)
        {
            // The query's stored-procedure flag and timeout are applied through Apply before it
            // runs. Like every statement through Execute, this moves ChangeCount.
            return Execute(true, cmd => Apply(cmd, query));
        }

        public int RunCommandWithoutTransaction(SqlStatementQuery query)
        {
            return Execute(false, cmd => Apply(cmd, query));
        }

        public int RunUpdateQuery(UpdateStatement update)
        {
            // The statement builds its own SQL and adds its parameters to the command it is given.
            return Execute(false, update.ToSql);
        }

        public long RunQueryForCount(SimpleSelectStatement select)
        {
            // The statement is rendered with COUNT(*) as its select list. A null result counts as
            // 0.
            return Scalar(cmd => select.ToSql(cmd, "COUNT(*)"));
        }

        internal static string QuoteName(string name)
        {
            // Embedded double quotes are doubled, so a"b becomes "a""b" and is read as one quoted
            // identifier.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        internal static string AddParameter(IDbCommand command, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            // Names run p0, p1, … in the order parameters join this command, so they stay unique
            // within one statement.
            parameter.ParameterName = "p" + command.Parameters.Count;
            // A null value is sent as DBNull, so the column receives SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return "@" + parameter.ParameterName;
        }

        /// <summary>
        /// The type's mapping, after its table is made to hold every column of the entity.
        /// </summary>
        internal ORMTypeInfo Prepare(Type type, bool requireKey = true)
        {
            ORMTypeInfo info = ORMTypeInfo.Get(type, requireKey);
            PostgreSqlDatabaseDriver driver = DatabaseDriver;
            string tableKey = driver.ConnectionString + "|" + info.TableName;
            // This fast path skips the lock once a table has been checked. The second check under
            // the lock covers a thread that finished the DDL while this one was waiting.
            if (checkedTables.ContainsKey(tableKey)) return info;
            lock (tableLock)
            {
                if (checkedTables.ContainsKey(tableKey)) return info;
                string table = QuoteName(info.TableName);
                // Creates the table with every column if it is missing, then adds each column that
                // an existing table lacks. Existing columns keep their types, and columns no
                // longer mapped stay in place.
                string sql = "CREATE TABLE IF NOT EXISTS " + table + " (" + string.Join(", ", info.Columns.Select(c => QuoteName(c.Name) + " " + c.DatabaseType))
                    + (info.Key == null ? "" : ", PRIMARY KEY (" + QuoteName(info.Key.Name) + ")") + ");";
                foreach (ORMColumn column in info.Columns)
                    sql += "ALTER TABLE " + table + " ADD COLUMN IF NOT EXISTS " + QuoteName(column.Name) + " " + column.DatabaseType + ";";
                // All of it runs as one batch in one transaction. The table is marked checked only
                // after that succeeds, so a failed check is retried on the next call.
                Execute(true, cmd => sql);
                checkedTables[tableKey] = true;
            }
            return info;
        }

        internal object[] Select(Type type, ORMTypeInfo info, Func<IDbCommand, string> buildSql, params WhereCondition[] conditions)
        {
            // Without a builder, selects every column with the conditions joined by AND. With no
            // conditions, there is no WHERE at all.
            if (buildSql == null)
                buildSql = cmd =>
                {
                    string where = WhereCondition.JoinAll(cmd, conditions, " AND ");
                    return "SELECT * FROM " + QuoteName(info.TableName) + (where.Length == 0 ? "" : " WHERE " + where);
                };
            List<object> result = new List<object>();
            Run(false, cmd =>
            {
                cmd.CommandText = buildSql(cmd);
                using (IDataReader reader = Timed(cmd, cmd.ExecuteReader))
                {
                    // Each reader column is matched once, by name, to a mapped column. Unmatched
                    // columns stay null and are skipped for every row, so a table column the type
                    // no longer maps is read but set on nothing.
                    ORMColumn[] columns = new ORMColumn[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                        columns[i] = info.Columns.FirstOrDefault(c => c.Name == reader.GetName(i));
                    while (reader.Read())
                    {
                        object entity = CreateEntity(type);
                        for (int i = 0; i < columns.Length; i++)
                            columns[i]?.SetFromDatabase(entity, reader.GetValue(i));
                        result.Add(entity);
                    }
                }
                return 0;
            });
            // Building an array of the entity type lets callers cast the result to that type's
            // array.
            Array array = Array.CreateInstance(type, result.Count);
            for (int i = 0; i < result.Count; i++) array.SetValue(result[i], i);
            return (object[])array;
        }

        internal long Scalar(Func<IDbCommand, string> buildSql)
        {
            // A null result becomes 0.
            return Convert.ToInt64(QueryScalar(buildSql));
        }

        internal object QueryScalar(Func<IDbCommand, string> buildSql)
        {
            object value = null;
            Run(false, cmd =>
            {
                cmd.CommandText = buildSql(cmd);
                // ExecuteScalar returns the first column of the first row.
                value = Timed(cmd, cmd.ExecuteScalar);
                return 0;
            });
            return value;
        }

        private static object CreateEntity(Type type)
        {
            // A parameterless constructor, public or not, is run. Otherwise the object is created
            // without running any constructor, so field initializers don't run either.
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return FormatterServices.GetUninitializedObject(type);
        }

        private static string Apply(IDbCommand command, SqlStatementQuery query)
        {
            // Sets the command type and timeout on the command; Run's callback then assigns the
            // returned text as CommandText.
            if (query.IsStoredProcedure) command.CommandType = CommandType.StoredProcedure;
            if (query.CommandTimeout.HasValue) command.CommandTimeout = query.CommandTimeout.Value;
            return query.Sql;
        }

        private int Execute(bool inTransaction, Func<IDbCommand, string> buildSql)
        {
            // Counted before the statement runs, so a write that fails still moves ChangeCount.
            Interlocked.Increment(ref changeCount);
            return Run(inTransaction, cmd =>
            {
                cmd.CommandText = buildSql(cmd);
                return Timed(cmd, cmd.ExecuteNonQuery);
            });
        }

        private int Run(bool inTransaction, Func<IDbCommand, int> work)
        {
            PostgreSqlDatabaseDriver driver = DatabaseDriver;
            // Each statement gets a fresh connection that is closed when the call returns. A
            // Select reads all its rows before that happens.
            using (IDbConnection connection = driver.CreateConnection(driver.ConnectionString))
            {
                connection.Open();
                using (IDbTransaction transaction = inTransaction ? connection.BeginTransaction() : null)
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    // If work throws, Commit is skipped and the transaction is disposed
                    // uncommitted, so its changes are not kept.
                    int result = work(command);
                    transaction?.Commit();
                    return result;
                }
            }
        }

        private static TResult Timed<TResult>(IDbCommand command, Func<TResult> run)
        {
            // Only the call itself is timed. For a reader that means ExecuteReader, not the
            // reading of rows afterwards.
            Stopwatch watch = Stopwatch.StartNew();
            TResult result = run();
            int limit = DatabaseDriversInfo.LogSqlStatementsTakingMoreThanSeconds;
            // A limit of 0 or less turns this logging off. Example: with a limit of 5, a statement
            // taking 7.23 s is logged as "took 7.2 s" together with its text.
            if (limit > 0 && watch.Elapsed.TotalSeconds > limit)
                DatabaseDriver.Log.LogWarn("sql statement took {0:0.0} s: {1}", watch.Elapsed.TotalSeconds, command.CommandText);
            return result;
        }
    }
}
