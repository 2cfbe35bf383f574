namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// How a <see cref="FieldWhereCondition"/> compares its field with its value.
    /// NotEqual and NotEquals are the same comparison (callers use both names).
    /// </summary>
    public enum QueryMatchType
    {
        Equals,
        NotEquals,
        NotEqual = NotEquals,
        IsNull,
        Contains
    }
}
