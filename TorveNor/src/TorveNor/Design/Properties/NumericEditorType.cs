namespace TorveNor.Design.Properties
{
    /// <summary>The numeric type a digits editor's text is parsed to.</summary>
    public enum NumericEditorType
    {
        Byte,
        Int16,
        Int32,
        Int64,
        UInt16,
        UInt32,
        UInt64,
        Single,
        Double,
        Decimal
    }
}
