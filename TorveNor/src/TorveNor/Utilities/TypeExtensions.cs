using System;

namespace TorveNor.Utilities
{
    public static class TypeExtensions
    {
        /// <summary>True for Nullable&lt;T&gt;.</summary>
        public static bool IsNullable(this Type type)
        {
            return type != null && Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>The T of Nullable&lt;T&gt;; any other type is returned as it is.</summary>
        public static Type GetInnerType(this Type type)
        {
            return Nullable.GetUnderlyingType(type) ?? type;
        }
    }
}
