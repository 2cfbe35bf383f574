using System;
using System.Data;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Compares one column with a value. A null value with Equals/NotEquals tests for NULL;
    /// IsNull tests for NULL when its value is true (or null) and for NOT NULL when it is false.
    /// </summary>
    public class FieldWhereCondition : WhereCondition
    {
        public FieldWhereCondition(string fieldName, QueryMatchType matchType, object value)
        {
            FieldName = fieldName;
            MatchType = matchType;
            Value = value;
        }

        public string FieldName { get; set; }

        public QueryMatchType MatchType { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// When set, turns the value into the form the column stores.
        /// </summary>
        public IFieldConverter FieldConverter { get; set; }

        internal override string ToSql(IDbCommand command)
        {
            string field = DynamicORM.QuoteName(FieldName);
            object value = FieldConverter != null ? FieldConverter.ToDatabaseValue(Value) : ORMColumn.ToDatabaseValue(Value);
            switch (MatchType)
            {
                case QueryMatchType.IsNull:
                    return field + (Value is bool b && !b ? " IS NOT NULL" : " IS NULL");
                case QueryMatchType.NotEquals:
                    return value == null ? field + " IS NOT NULL" : field + " <> " + DynamicORM.AddParameter(command, value);
                case QueryMatchType.Contains:
                    return "CAST(" + field + " AS text) ILIKE '%' || " + DynamicORM.AddParameter(command, Convert.ToString(value)) + " || '%'";
                default:
                    return value == null ? field + " IS NULL" : field + " = " + DynamicORM.AddParameter(command, value);
            }
        }
    }
}
