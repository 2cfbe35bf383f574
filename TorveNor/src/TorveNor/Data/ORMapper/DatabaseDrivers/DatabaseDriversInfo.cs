namespace TorveNor.Data.ORMapper.DatabaseDrivers
{
    /// <summary>
    /// Settings shared by the database drivers.
    /// </summary>
    public static class DatabaseDriversInfo
    {
        /// <summary>Statements running longer than this are logged (0: none).</summary>
        public static int LogSqlStatementsTakingMoreThanSeconds { get; set; }
    }
}
