/*
 * Joins its conditions with OR into one SQL expression; a null array becomes empty, and no
 * conditions yields FALSE, which matches no rows.
 */
using System.Data;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Conditions of which at least one must hold.
    /// </summary>
    public class OrWhereSet : WhereCondition
    {
        public OrWhereSet(params WhereCondition[] conditions)
        {
            Conditions = conditions ?? new WhereCondition[0];
        }

        public WhereCondition[] Conditions { get; set; }

        internal override string ToSql(IDbCommand command)
        {
            return Conditions.Length == 0 ? "FALSE" : JoinAll(command, Conditions, " OR ");
        }
    }
}
