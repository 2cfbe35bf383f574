using System.Data;
using Npgsql;

namespace TorveNor.Data.ORMapper.DatabaseDrivers
{
    /// <summary>
    /// Speaks to PostgreSQL through Npgsql.
    /// </summary>
    public class PostgreSqlDatabaseDriver
    {
        public PostgreSqlDatabaseDriver(string connectionString, Log log)
        {
            ConnectionString = connectionString;
            Log = log ?? new Log("Database");
        }

        public string ConnectionString { get; }

        internal Log Log { get; }

        /// <summary>
        /// PostgreSQL runs a whole script as one command, so scripts are not split.
        /// </summary>
        public string[] CommandDelimiters => null;

        public PostgreSqlScriptStorage ScriptStorage { get; } = new PostgreSqlScriptStorage();

        /// <summary>
        /// Splits a connection string into its database name and a connection string to the
        /// server's maintenance database, which is there even before the database is created.
        /// </summary>
        public void ParseConnectionString(string connectionString, out string databaseName, out string serverConnectionString)
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString);
            databaseName = builder.Database;
            builder.Database = "postgres";
            serverConnectionString = builder.ConnectionString;
        }

        /// <summary>
        /// A connection that takes no part in an ambient System.Transactions transaction: the ORM opens its
        /// own transactions, and CREATE DATABASE cannot run inside one.
        /// </summary>
        public IDbConnection CreateConnection(string connectionString)
        {
            return new NpgsqlConnection(new NpgsqlConnectionStringBuilder(connectionString) { Enlist = false }.ConnectionString);
        }
    }
}
