using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// A select on one table: rows match when any of the AndWhereSets holds. Values go in as
    /// parameters; column and table names are the program's own.
    /// </summary>
    public class SimpleSelectStatement
    {
        public SimpleSelectStatement(string tableName, AndWhereSet[] whereSets, List<string> fields)
        {
            TableName = tableName;
            WhereSets = whereSets ?? new AndWhereSet[0];
            Fields = fields ?? new List<string>();
        }

        public string TableName { get; private set; }
        public AndWhereSet[] WhereSets { get; private set; }
        public List<string> Fields { get; private set; }

        /// <summary>The WHERE clause (empty when there is none); its values are added to the command as parameters.</summary>
        internal string BuildWhere(DbCommand command)
        {
            List<string> ors = new List<string>();
            foreach (AndWhereSet set in WhereSets)
            {
                List<string> ands = new List<string>();
                foreach (FieldWhereCondition condition in set.Conditions)
                {
                    bool equals = condition.MatchType == QueryMatchType.Equals;
                    if (condition.Value == null)
                    {
                        ands.Add(condition.FieldName + (equals ? " IS NULL" : " IS NOT NULL"));
                        continue;
                    }
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "p" + command.Parameters.Count;
                    parameter.Value = condition.Value;
                    command.Parameters.Add(parameter);
                    ands.Add(condition.FieldName + (equals ? " = @" : " <> @") + parameter.ParameterName);
                }
                if (ands.Count > 0)
                    ors.Add("(" + string.Join(" AND ", ands) + ")");
            }
            return ors.Count == 0 ? "" : " WHERE " + string.Join(" OR ", ors);
        }
    }
}
