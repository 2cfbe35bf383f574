using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// SELECT from one table: rows that match any of its where-sets (all rows when it has none),
    /// with the named columns, or all columns when none are named.
    /// </summary>
    public class SimpleSelectStatement
    {
        public SimpleSelectStatement(string tableName, AndWhereSet whereSet)
            : this(tableName, whereSet == null ? null : new[] { whereSet }, null) { }

        public SimpleSelectStatement(string tableName, AndWhereSet[] whereSets, List<string> fieldNames)
        {
            TableName = tableName;
            WhereSets = whereSets ?? new AndWhereSet[0];
            FieldNames = fieldNames ?? new List<string>();
        }

        public string TableName { get; set; }

        public AndWhereSet[] WhereSets { get; set; }

        public List<string> FieldNames { get; set; }

        internal string ToSql(IDbCommand command, string selectList)
        {
            if (selectList == null)
                selectList = FieldNames.Count == 0 ? "*" : string.Join(", ", FieldNames.Select(DynamicORM.QuoteName));
            string sql = "SELECT " + selectList + " FROM " + DynamicORM.QuoteName(TableName);
            string where = WhereCondition.JoinAll(command, WhereSets, " OR ");
            return where.Length == 0 ? sql : sql + " WHERE " + where;
        }
    }
}
