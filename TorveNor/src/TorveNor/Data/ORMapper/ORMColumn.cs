/*
 * Wraps one field or property of an entity as a table column. The constructor fixes the column
 * name, the CLR type and an optional converter, and the value methods read or write the member
 * through reflection. Writing to the database goes through the converter if there is one, else
 * through ToDatabaseValue; reading back always goes through FromDatabaseValue by the member's
 * type. UpdateStatement also calls ToDatabaseValue directly for its SET values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// One stored member: its column name and type, and the conversion of its value both ways.
    /// </summary>
    internal class ORMColumn
    {
        public string Name;
        public Type ValueType;
        public IFieldConverter Converter;
        private readonly MemberInfo member;

        public ORMColumn(MemberInfo member, ORMFieldAttribute attribute)
        {
            this.member = member;
            // An empty or missing FieldName falls back to a name derived from the member name.
            Name = String.IsNullOrEmpty(attribute.FieldName) ? ORMFieldAttribute.GetFieldNameFromPropertyName(member.Name) : attribute.FieldName;
            ValueType = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
            // An explicit converter type wins; otherwise only a string primary key gets
            // KeyFieldConverter, and every other column has no converter.
            if (attribute.ConverterType != null)
                Converter = (IFieldConverter)Activator.CreateInstance(attribute.ConverterType);
            else if (attribute is ORMPrimaryKeyFieldAttribute && ValueType == typeof(string))
                Converter = new KeyFieldConverter();
        }

        public string DatabaseType => Converter != null ? Converter.DatabaseType : GetDatabaseType(ValueType);

        public object GetValue(object entity)
        {
            return member is FieldInfo f ? f.GetValue(entity) : ((PropertyInfo)member).GetValue(entity, null);
        }

        public void SetValue(object entity, object value)
        {
            if (member is FieldInfo f) f.SetValue(entity, value);
            else ((PropertyInfo)member).SetValue(entity, value, null);
        }

        public object GetDatabaseValue(object entity)
        {
            object value = GetValue(entity);
            return Converter != null ? Converter.ToDatabaseValue(value) : ToDatabaseValue(value);
        }

        public void SetFromDatabase(object entity, object dbValue)
        {
            SetValue(entity, FromDatabaseValue(dbValue, ValueType));
        }

        public static string GetDatabaseType(Type type)
        {
            // Nullable types map like their underlying type, so int? gives integer; enums count as
            // integer, and anything not listed, including string, char and Guid, is text.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum || type == typeof(int)) return "integer";
            if (type == typeof(long)) return "bigint";
            if (type == typeof(short) || type == typeof(byte)) return "smallint";
            if (type == typeof(bool)) return "boolean";
            if (type == typeof(DateTime)) return "timestamp";
            if (type == typeof(decimal)) return "numeric";
            if (type == typeof(double)) return "double precision";
            if (type == typeof(float)) return "real";
            if (type == typeof(TimeSpan)) return "interval";
            if (type == typeof(byte[])) return "bytea";
            return "text";
        }

        /// <summary>
        /// Enums go as their number, Guids and other simple values as text, other objects as XML.
        /// </summary>
        public static object ToDatabaseValue(object value)
        {
            if (value == null) return null;
            Type type = value.GetType();
            if (type.IsEnum) return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            // A value whose type maps to a non-text column (numbers, bool, DateTime, TimeSpan,
            // byte[]) is passed through unchanged.
            if (GetDatabaseType(type) != "text") return value;
            if (value is string || type.IsPrimitive || value is Guid || value is Uri || value is DateTimeOffset)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            // What is left is a class or struct with no column type of its own, and it is stored
            // as XmlSerializer output.
            StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            new XmlSerializer(type).Serialize(writer, value);
            return writer.ToString();
        }

        public static object FromDatabaseValue(object dbValue, Type type)
        {
            // A missing value becomes the type's default: 0 for int, false for bool, and null for
            // reference and Nullable types.
            if (dbValue == null || dbValue is DBNull)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(dbValue)) return dbValue;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(dbValue, CultureInfo.InvariantCulture));
            if (type == typeof(Guid)) return Guid.Parse((string)dbValue);
            if (type == typeof(Uri)) return new Uri((string)dbValue, UriKind.RelativeOrAbsolute);
            if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse((string)dbValue, CultureInfo.InvariantCulture);
            // Only non-primitive types that map to text reach this XML branch, matching the XML
            // that ToDatabaseValue writes; char is primitive and goes to Convert.ChangeType
            // instead.
            if (dbValue is string text && GetDatabaseType(type) == "text" && !type.IsPrimitive)
                return new XmlSerializer(type).Deserialize(new StringReader(text));
            return Convert.ChangeType(dbValue, type, CultureInfo.InvariantCulture);
        }
    }
}
