using System;
using System.Data.Common;
using Npgsql;
using TorveNor.ServiceLayer;

namespace TorveNor.Data.ORMapper
{
    /// <summary>The entities of type T in the database the settings name. Only the members callers use.</summary>
    public class ORM<T>
    {
        public int RunQueryForCount(SimpleSelectStatement statement)
        {
            using (DbConnection connection = new NpgsqlConnection(Settings.GetSettings().GetDatabaseConnectionString()))
            {
                connection.Open();
                using (DbCommand command = connection.CreateCommand())
                {
                    string where = statement.BuildWhere(command);
                    command.CommandText = "SELECT COUNT(*) FROM " + statement.TableName + where;
                    return Convert.ToInt32(command.ExecuteScalar());
                }
            }
        }
    }
}
