using System.Data;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// A condition of a query's WHERE clause; its values go to the command as parameters.
    /// </summary>
    public abstract class WhereCondition
    {
        internal abstract string ToSql(IDbCommand command);

        /// <summary>
        /// The conditions, each in parentheses, joined by the separator; empty when there are none.
        /// </summary>
        internal static string JoinAll(IDbCommand command, WhereCondition[] conditions, string separator)
        {
            if (conditions == null || conditions.Length == 0) return "";
            string[] parts = new string[conditions.Length];
            for (int i = 0; i < conditions.Length; i++)
                parts[i] = "(" + conditions[i].ToSql(command) + ")";
            return string.Join(separator, parts);
        }
    }
}
