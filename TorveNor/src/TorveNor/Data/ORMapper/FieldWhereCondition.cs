namespace TorveNor.Data.ORMapper
{
    /// <summary>One column compared with one value; a null value compares with IS [NOT] NULL.</summary>
    public class FieldWhereCondition
    {
        public FieldWhereCondition(string fieldName, QueryMatchType matchType, object value)
        {
            FieldName = fieldName;
            MatchType = matchType;
            Value = value;
        }

        public string FieldName { get; private set; }
        public QueryMatchType MatchType { get; private set; }
        public object Value { get; private set; }
    }
}
