namespace TorveNor.Data.ORMapper.DatabaseDrivers
{
    /// <summary>
    /// The database product the settings name. PostgreSQL has a driver here; MSSQL-only steps
    /// run only where the settings name MSSQL.
    /// </summary>
    public enum DatabaseType
    {
        PostgreSQL,
        MSSQL
    }
}
