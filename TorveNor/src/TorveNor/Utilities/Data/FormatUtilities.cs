/*
 * Classifies CLR types for formatting, unwrapping Nullable<T> first so that int? and DateTime?
 * count like int and DateTime. IsNumber goes by TypeCode, which for an enum is the code of its
 * underlying integer type, so enums count as numbers; Char and Boolean do not.
 */
using System;

namespace TorveNor.Utilities.Data
{
    /// <summary>Which values a column formats as dates or as numbers.</summary>
    public static class FormatUtilities
    {
        public static bool IsDateTime(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(DateTime) || type == typeof(DateTimeOffset);
        }

        public static bool IsNumber(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
