/*
 * Joins its conditions with AND into one SQL condition built on the given command. A null or empty
 * set gives TRUE, which matches every row.
 */
using System.Data;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Conditions that must all hold.
    /// </summary>
    public class AndWhereSet : WhereCondition
    {
        public AndWhereSet(params WhereCondition[] conditions)
        {
            Conditions = conditions ?? new WhereCondition[0];
        }

        public WhereCondition[] Conditions { get; set; }

        internal override string ToSql(IDbCommand command)
        {
            return Conditions.Length == 0 ? "TRUE" : JoinAll(command, Conditions, " AND ");
        }
    }
}
