namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// A statement given as SQL text, run as it is (or as a stored procedure's name).
    /// </summary>
    public class SqlStatementQuery
    {
        public SqlStatementQuery(string sql) : this(sql, false) { }

        public SqlStatementQuery(string sql, bool isStoredProcedure)
        {
            Sql = sql;
            IsStoredProcedure = isStoredProcedure;
        }

        public string Sql { get; set; }

        public bool IsStoredProcedure { get; set; }

        /// <summary>
        /// Seconds the command may run; 0 waits without limit, null keeps the driver's default.
        /// </summary>
        public int? CommandTimeout { get; set; }
    }
}
