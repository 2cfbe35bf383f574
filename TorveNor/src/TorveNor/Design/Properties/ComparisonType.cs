namespace TorveNor.Design.Properties
{
    /// <summary>How <see cref="PropertyHiddenByValueComparableAttribute"/> compares; the copies of the parts spell equality three ways.</summary>
    public enum ComparisonType
    {
        Equal,
        EQ = Equal,
        Equals = Equal,
        NotEqual,
        LessThan,
        GreaterThan
    }
}
