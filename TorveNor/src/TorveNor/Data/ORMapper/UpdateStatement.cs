/*
 * Builds the SQL text of an UPDATE, turning each set value into a command parameter and appending
 * the conditions joined with AND.
 */
using System.Data;
using System.Linq;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// UPDATE of one table: sets the given columns on the rows that match all its conditions.
    /// </summary>
    public class UpdateStatement
    {
        public UpdateStatement(string tableName, FieldSetValue setValue, params WhereCondition[] conditions)
            : this(tableName, new[] { setValue }, conditions) { }

        public UpdateStatement(string tableName, FieldSetValue[] setValues, WhereCondition[] conditions)
        {
            TableName = tableName;
            SetValues = setValues;
            Conditions = conditions ?? new WhereCondition[0];
        }

        public string TableName { get; set; }

        public FieldSetValue[] SetValues { get; set; }

        public WhereCondition[] Conditions { get; set; }

        internal string ToSql(IDbCommand command)
        {
            // Each value is converted with ORMColumn.ToDatabaseValue before it becomes a
            // parameter, so an enum is sent as its number and a complex object as XML text.
            string sql = "UPDATE " + DynamicORM.QuoteName(TableName) + " SET "
                + string.Join(", ", SetValues.Select(v => DynamicORM.QuoteName(v.FieldName) + " = " + DynamicORM.AddParameter(command, ORMColumn.ToDatabaseValue(v.Value))));
            string where = WhereCondition.JoinAll(command, Conditions, " AND ");
            // With no condition text there is no WHERE clause, and every row of the table is
            // updated.
            return where.Length == 0 ? sql : sql + " WHERE " + where;
        }
    }
}
