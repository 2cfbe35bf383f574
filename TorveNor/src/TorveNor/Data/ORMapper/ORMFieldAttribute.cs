using System;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Marks a field or property as a stored column. Its column is the given name, else the member
    /// name in lower case with underscores between words. A converter type may set how the value is
    /// written (e.g. <see cref="TextFieldConverter"/> for unlimited text).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public class ORMFieldAttribute : Attribute
    {
        public ORMFieldAttribute() { }

        public ORMFieldAttribute(string fieldName)
        {
            FieldName = fieldName;
        }

        public ORMFieldAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public ORMFieldAttribute(string fieldName, Type converterType)
        {
            FieldName = fieldName;
            ConverterType = converterType;
        }

        public string FieldName { get; set; }

        public Type ConverterType { get; set; }

        public static string GetFieldNameFromPropertyName(string propertyName)
        {
            return ORMEntityAttribute.ToDatabaseName(propertyName);
        }
    }
}
