namespace TorveNor.Data.ORMapper.DatabaseDrivers
{
    /// <summary>
    /// The PostgreSQL driver's scripts that check for and create a database. They run on a
    /// server-level connection, where PostgreSQL takes no parameters for a database name, so the
    /// name is written in quoted (and escaped) form.
    /// </summary>
    public class PostgreSqlScriptStorage
    {
        /// <summary>
        /// A script whose scalar result (an integer) is greater than 0 when the database exists.
        /// </summary>
        public string GetCheckDataBaseScript(string databaseName)
        {
            return "SELECT CAST(COUNT(*) AS integer) FROM pg_database WHERE datname = '" + databaseName.Replace("'", "''") + "'";
        }

        public string GetCreateDataBaseScript(string databaseName)
        {
            return "CREATE DATABASE " + DynamicORM.QuoteName(databaseName);
        }
    }
}
