using System;
using System.Collections.Concurrent;

namespace TorveNor.Data.ORMapper.DatabaseDrivers
{
    /// <summary>
    /// Gives the driver of a database type and connection string (one per pair), and holds the
    /// threshold above which statements are logged as slow.
    /// </summary>
    public static class DatabaseDriversInfo
    {
        private static readonly ConcurrentDictionary<string, PostgreSqlDatabaseDriver> drivers = new ConcurrentDictionary<string, PostgreSqlDatabaseDriver>();

        /// <summary>
        /// Statements running longer than this many seconds are logged as warnings; 0 or less logs none.
        /// </summary>
        public static int LogSqlStatementsTakingMoreThanSeconds { get; set; }

        /// <param name="log">where the driver logs slow statements; null for its own log</param>
        public static PostgreSqlDatabaseDriver GetDriver(DatabaseType type, string connectionString, Log log)
        {
            if (type != DatabaseType.PostgreSQL)
                throw new NotSupportedException("no database driver for " + type + " on this platform; the settings must name PostgreSQL");
            if (log != null)
                return new PostgreSqlDatabaseDriver(connectionString, log);
            return drivers.GetOrAdd(connectionString ?? "", c => new PostgreSqlDatabaseDriver(c, null));
        }
    }
}
