namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// One column set to a value by an <see cref="UpdateStatement"/>.
    /// </summary>
    public class FieldSetValue
    {
        public FieldSetValue(string fieldName, object value)
        {
            FieldName = fieldName;
            Value = value;
        }

        public string FieldName { get; set; }

        public object Value { get; set; }
    }
}
