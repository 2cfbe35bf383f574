/*
 * Walks dotted paths over a mix of dictionaries and plain objects to read or write values, and
 * turns a type's public properties into DataDescription entries. Reads go from GetValue to the
 * private TryGetValue, which splits the path and resolves each step with TryGetMember. SetValue
 * uses the same walk for every step except the last, then assigns the last step itself.
 * GetDataDescriptionsForType resolves the CLR type, filters its properties and builds each entry
 * with Describe, which uses IsComposite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Utilities.Data
{
    /// <summary>Reads and writes values of objects and dictionaries by a dotted path ("Customer.Address.City"), and describes a type's members as flow data.</summary>
    public static class DataUtilities
    {
        public static object GetValue(object target, string path, bool throwIfNotFound)
        {
            return GetValue(target, path, throwIfNotFound, false);
        }

        /// <summary>The value at <paramref name="path"/>; null (or, with <paramref name="throwIfNotFound"/>, an exception) when a step is missing.</summary>
        public static object GetValue(object target, string path, bool throwIfNotFound, bool ignoreCase)
        {
            object value;
            // A step that is found but holds null still returns null here. Unless throwIfNotFound
            // is set, a caller cannot tell that case from a missing step.
            if (TryGetValue(target, path, ignoreCase, out value)) return value;
            if (throwIfNotFound) throw new KeyNotFoundException(string.Format("'{0}' not found", path));
            return null;
        }

        public static bool TryGetValue(object target, string path, out object value)
        {
            return TryGetValue(target, path, false, out value);
        }

        /// <summary>Sets the value at <paramref name="path"/>; the steps before the last must exist.</summary>
        public static void SetValue(object target, string path, object value)
        {
            // For "Customer.Address.City", last is 16: the parent "Customer.Address" is resolved
            // case-sensitively and "City" is assigned on it. With no dot, the target itself gets
            // the whole path as a member name.
            int last = path.LastIndexOf('.');
            if (last >= 0 && !TryGetValue(target, path.Substring(0, last), false, out target))
                throw new KeyNotFoundException(string.Format("'{0}' not found", path.Substring(0, last)));
            string name = path.Substring(last + 1);
            // The string-keyed generic dictionary is tested first, so an ExpandoObject, which is
            // not a non-generic IDictionary, can be set. A missing key is added, not rejected.
            if (target is IDictionary<string, object>) { ((IDictionary<string, object>)target)[name] = value; return; }
            if (target is IDictionary) { ((IDictionary)target)[name] = value; return; }
            // A parent that resolved to null leaves property null here, so it is reported as not
            // found. Fields are never written, although reads do fall back to them.
            PropertyInfo property = target?.GetType().GetProperty(name);
            if (property == null || !property.CanWrite) throw new KeyNotFoundException(string.Format("'{0}' not found", path));
            property.SetValue(target, value, null);
        }

        public static Type GetNativeType(DecisionsType type)
        {
            return type?.GetNativeType();
        }

        /// <summary>One description per public property of the type (those readable and/or writable, as asked).</summary>
        public static DataDescription[] GetDataDescriptionsForType(DecisionsType type, DataDescriptionType kind)
        {
            Type native = GetNativeType(type);
            // A type that cannot be resolved yields an empty array rather than an error.
            if (native == null) return new DataDescription[0];
            // Indexers are skipped. Readable requires a public getter and Writable a public
            // setter, so ReadWrite keeps only properties that have both. The sort index counts
            // only properties that passed the filter.
            return native.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0
                    && (!kind.HasFlag(DataDescriptionType.Readable) || p.GetGetMethod() != null)
                    && (!kind.HasFlag(DataDescriptionType.Writable) || p.GetSetMethod() != null))
                .Select((p, i) => Describe(p.PropertyType, p.Name, i))
                .ToArray();
        }

        public static DataDescription[] GetDataDescriptions(DataDescription data, DataDescriptionType kind)
        {
            return data == null ? new DataDescription[0] : GetDataDescriptionsForType(data.Type, kind);
        }

        private static DataDescription Describe(Type type, string name, int sortIndex)
        {
            // The item type is the array element type, or else the T of the first IEnumerable<T>
            // among the type's interfaces and the type itself; string and byte[] stay scalar. For
            // List<int>, item is int, giving a list of non-nullable int. For int?, item is null
            // and the type becomes int, marked as nullable.
            Type item = type != typeof(string) && type != typeof(byte[]) ? (type.IsArray ? type.GetElementType()
                : type.GetInterfaces().Concat(new[] { type }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    .Select(i => i.GetGenericArguments()[0]).FirstOrDefault()) : null;
            Type single = item ?? type;
            bool canBeNull = !single.IsValueType || Nullable.GetUnderlyingType(single) != null;
            return new DataDescription(new DecisionsNativeType(Nullable.GetUnderlyingType(single) ?? single), name, item != null, canBeNull)
            {
                SortIndex = sortIndex,
                UseField = true,
                HasReadableSubElements = IsComposite(single),
                HasWritableSubElements = IsComposite(single)
            };
        }

        public static bool IsComposite(Type type)
        {
            // Primitives, enums, string, decimal, DateTime, Guid, TimeSpan and any Nullable<T>
            // count as simple. Every other class or struct is composite.
            return !type.IsPrimitive && !type.IsEnum && type != typeof(string) && type != typeof(decimal) && type != typeof(DateTime)
                && type != typeof(Guid) && type != typeof(TimeSpan) && Nullable.GetUnderlyingType(type) == null;
        }

        private static bool TryGetValue(object target, string path, bool ignoreCase, out object value)
        {
            value = target;
            // An empty path resolves to the target itself, and counts as found only when the
            // target is not null.
            if (string.IsNullOrEmpty(path)) return target != null;
            foreach (string name in path.Split('.'))
            {
                // A null in the middle of the path ends the walk as not found. A null produced by
                // the final step is still a successful result.
                if (value == null) return false;
                if (!TryGetMember(value, name, ignoreCase, out value)) return false;
            }
            return true;
        }

        private static bool TryGetMember(object target, string name, bool ignoreCase, out object value)
        {
            value = null;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // Non-generic dictionaries are scanned entry by entry so the key match can honor
            // ignoreCase. Keys that are not strings never match.
            IDictionary dictionary = target as IDictionary;
            if (dictionary != null)
            {
                foreach (DictionaryEntry entry in dictionary)
                    if (string.Equals(entry.Key as string, name, comparison)) { value = entry.Value; return true; }
                return false;
            }
            if (target is IEnumerable<KeyValuePair<string, object>>)
            {
                foreach (KeyValuePair<string, object> entry in (IEnumerable<KeyValuePair<string, object>>)target)
                    if (string.Equals(entry.Key, name, comparison)) { value = entry.Value; return true; }
                return false;
            }
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | (ignoreCase ? BindingFlags.IgnoreCase : 0);
            PropertyInfo property = target.GetType().GetProperty(name, flags);
            // Public instance properties are tried before fields. A property of that name that
            // takes index parameters is passed over, and the field lookup is tried instead.
            if (property != null && property.GetIndexParameters().Length == 0) { value = property.GetValue(target, null); return true; }
            FieldInfo field = target.GetType().GetField(name, flags);
            if (field != null) { value = field.GetValue(target); return true; }
            return false;
        }
    }
}
