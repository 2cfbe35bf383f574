/*
 * Turns an object graph into an XML document of nested elements and back. Each element carries the
 * value's type name, a null flag, or a ref to an object already written. Simple values are the
 * element's text; dictionaries hold e elements with k and v children, other enumerables hold i
 * elements, and other objects hold named v elements for their stored members. Writer and Reader
 * each live for one call, and their id tables are what let shared and cyclic references come back
 * as the same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Utilities;

namespace TorveNor.Design.ConfigurationStorage
{
    /// <summary>
    /// Writes a graph of objects to XML text and reads it back. A [Writable] object (or one with
    /// [WritableValue] members, or an <see cref="IWritable"/>) is stored as its [WritableValue] members
    /// plus what its <see cref="IWritable.Save"/> adds; any other object as its public read/write
    /// properties. Lists, arrays and dictionaries keep their items; an object met twice is stored once and referred to.
    /// <see cref="IBeforeWrite"/>, <see cref="IBeforeRead"/> and <see cref="IReadComplete"/> are called around.
    /// </summary>
    public static class ObjectGraphSerializer
    {
        /// <summary>
        /// These are the element and attribute names of the stored XML, and reading looks for
        /// exactly these names, so renaming any of them leaves earlier data unreadable.
        /// </summary>
        internal const string ROOT = "graph", OBJECT = "o", VALUE = "v", ITEM = "i", ENTRY = "e", KEY = "k", NAME = "n", TYPE = "t", ID = "id", REF = "ref", NULL = "null";

        private static readonly Log log = new Log(typeof(ObjectGraphSerializer));

        public static byte[] Serialize(object graph)
        {
            XElement root = new XElement(ROOT);
            new Writer().Encode(root, graph);
            using (MemoryStream stream = new MemoryStream())
            {
                new XDocument(root).Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>Reads the stored graph into <paramref name="target"/> (its root's values) and returns it.</summary>
        public static T Deserialize<T>(this byte[] data, T target)
        {
            XElement root = Load(data);
            // Empty or null data leaves the target untouched and returns it.
            if (root == null) return target;
            // The stored type name takes precedence; T is used only when the root's type name is
            // absent or cannot be resolved.
            return (T)new Reader().Decode(root, typeof(T), target);
        }

        /// <summary>Reads the stored graph into a new object of the stored type.</summary>
        public static object Deserialize(byte[] data, ReferenceUpdatePolicy policy)
        {
            XElement root = Load(data);
            // With typeof(object) as the expected type and no target, a root whose type cannot be
            // resolved is logged and read as null.
            return root == null ? null : new Reader().Decode(root, typeof(object), null);
        }

        private static XElement Load(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            using (MemoryStream stream = new MemoryStream(data))
                return XDocument.Load(stream).Root;
        }

        internal sealed class Writer
        {
            /// <summary>
            /// Ids are keyed by object identity, not Equals, so two equal but distinct objects are
            /// stored separately.
            /// </summary>
            private readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceComparer.Instance);

            internal void Encode(XElement element, object value)
            {
                if (value == null) { element.SetAttributeValue(NULL, true); return; }
                Type type = value.GetType();
                // Every Type instance is tagged with typeof(Type), whatever its runtime class, so
                // the reader recognises it and resolves the assembly-qualified name in its text.
                element.SetAttributeValue(TYPE, TypeName(value is Type ? typeof(Type) : type));
                // Simple types are tested before the collection checks, so string and byte[] are
                // written as text rather than as item lists.
                if (IsSimple(type)) { element.Value = FormatSimple(value); return; }
                if (value is Type) { element.Value = ((Type)value).AssemblyQualifiedName; return; }
                // Dictionaries are tested before plain enumerables because they are enumerable
                // too; a writable type skips both branches and is stored by its members instead.
                if (value is IDictionary && !IsWritable(type))
                {
                    foreach (DictionaryEntry entry in (IDictionary)value)
                    {
                        XElement key = new XElement(KEY), item = new XElement(VALUE);
                        Encode(key, entry.Key);
                        Encode(item, entry.Value);
                        element.Add(new XElement(ENTRY, key, item));
                    }
                    return;
                }
                if (value is IEnumerable && !IsWritable(type))
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        XElement itemElement = new XElement(ITEM);
                        Encode(itemElement, item);
                        element.Add(itemElement);
                    }
                    return;
                }
                // Only reference-type objects reaching this point get ids; collections and simple
                // values have already returned and are written in full each time they occur.
                if (!type.IsValueType)
                {
                    int id;
                    // A repeat is written as just a ref to the first occurrence's id, with no type
                    // or members.
                    if (ids.TryGetValue(value, out id)) { element.SetAttributeValue(TYPE, null); element.SetAttributeValue(REF, id); return; }
                    // The id is recorded before members are encoded, so a member that points back
                    // to this object becomes a ref instead of recursing forever; ids start at 1 in
                    // the order objects are first met.
                    ids[value] = ids.Count + 1;
                    element.SetAttributeValue(ID, ids.Count);
                }
                (value as IBeforeWrite)?.BeforeWrite();
                WriteStream stream = new WriteStream(element, this);
                // Stored members are written first and IWritable.Save runs after them, so a value
                // Save adds under an existing member name replaces that member's element.
                foreach (MemberInfo member in StoredMembers(type))
                    stream.Add(member.Name, member is PropertyInfo ? ((PropertyInfo)member).GetValue(value, null) : ((FieldInfo)member).GetValue(value));
                (value as IWritable)?.Save(stream);
            }
        }

        private sealed class Reader
        {
            private readonly Dictionary<int, object> objects = new Dictionary<int, object>();

            internal object Decode(XElement element, Type expected, object target)
            {
                if ((bool?)element.Attribute(NULL) == true) return null;
                int? reference = (int?)element.Attribute(REF);
                // A ref to an id not yet seen reads as null; a ref to an object still being read
                // returns that partly filled instance.
                if (reference.HasValue) return objects.TryGetValue(reference.Value, out object known) ? known : null;
                string typeName = (string)element.Attribute(TYPE);
                // Nested elements are decoded with no expected type, so they rely on their own
                // type attribute.
                Type type = ResolveType(typeName) ?? expected;
                if (type == null || type == typeof(object) && target == null)
                {
                    log.LogWarn("Cannot find type '{0}'", typeName);
                    return null;
                }
                if (IsSimple(type)) return ParseSimple(element.Value, type);
                if (type == typeof(Type)) return ResolveType(element.Value);
                if (typeof(IDictionary).IsAssignableFrom(type) && !IsWritable(type))
                {
                    IDictionary dictionary = (IDictionary)Create(type);
                    // Key and value types come from the generic arguments, e.g. string and int for
                    // Dictionary<string,int>, and decoded entries are converted to them; a
                    // non-generic dictionary keeps them as object.
                    Type[] types = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
                    foreach (XElement entry in element.Elements(ENTRY))
                        dictionary[ConvertValue(Decode(entry.Element(KEY), null, null), types[0])] = ConvertValue(Decode(entry.Element(VALUE), null, null), types[1]);
                    return dictionary;
                }
                // Items are decoded into a List<object> first and then converted by ConvertValue
                // to the wanted array, list or interface.
                if (typeof(IEnumerable).IsAssignableFrom(type) && !IsWritable(type))
                    return ConvertValue(element.Elements(ITEM).Select(e => Decode(e, null, null)).ToList(), type);

                // A supplied target is filled in place; only the root can have one, since nested
                // decodes pass null.
                object instance = target ?? Create(type);
                int? id = (int?)element.Attribute(ID);
                // The instance is registered under its id before its members are decoded, so refs
                // to it from inside its own members resolve to it.
                if (id.HasValue) objects[id.Value] = instance;
                (instance as IBeforeRead)?.BeforeRead();
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (XElement valueElement in element.Elements(VALUE))
                    values[(string)valueElement.Attribute(NAME)] = Decode(valueElement, null, null);
                ReadStream stream = new ReadStream(values);
                // Members are set first; IWritable.Read then sees the same values, and
                // ReadComplete runs last, once the object is filled.
                foreach (MemberInfo member in StoredMembers(instance.GetType()))
                {
                    // Members absent from the stored data keep whatever value the instance already
                    // has.
                    if (!stream.ContainsValue(member.Name)) continue;
                    PropertyInfo property = member as PropertyInfo;
                    if (property != null)
                    {
                        // Non-public setters are used too; a property with no setter at all is
                        // skipped.
                        MethodInfo setter = property.GetSetMethod(true);
                        if (setter != null) setter.Invoke(instance, new[] { stream.GetValue(member.Name, property.PropertyType) });
                    }
                    else
                        ((FieldInfo)member).SetValue(instance, stream.GetValue(member.Name, ((FieldInfo)member).FieldType));
                }
                (instance as IWritable)?.Read(stream);
                (instance as IReadComplete)?.ReadComplete();
                return instance;
            }

            private static object Create(Type type)
            {
                // A parameterless constructor, public or not, is run when present; otherwise the
                // object is created without any constructor, so field initializers do not run
                // either.
                if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(type, true);
                return FormatterServices.GetUninitializedObject(type);
            }
        }

        /// <summary>Turns a read value into <paramref name="type"/>: numbers, enums, strings, lists and arrays are converted.</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (type == null || type == typeof(object)) return value;
            Type underlying = Nullable.GetUnderlyingType(type);
            // Null gives the default of a non-nullable value type, e.g. 0 for int, and null
            // otherwise.
            if (value == null) return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            type = underlying ?? type;
            // Strings parse as enum names, ignoring case, while numbers become the enum value with
            // that number.
            if (type.IsEnum)
                return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
            if (type == typeof(string)) return value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            if (value is string && IsSimple(type)) return ParseSimple((string)value, type);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (value is IEnumerable && !(value is string))
            {
                Type itemType = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : typeof(object);
                List<object> items = ((IEnumerable)value).Cast<object>().Select(i => ConvertValue(i, itemType)).ToList();
                // Arrays, and interfaces that an array of the item type implements, get an array:
                // List<object> {1, 2} read for IList<int> or IEnumerable<int> becomes an int[] of
                // length 2.
                if (type.IsArray || type.IsInterface && type.IsAssignableFrom(itemType.MakeArrayType()))
                {
                    Array array = Array.CreateInstance(itemType, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                // Concrete IList types are created and filled item by item; other interfaces get a
                // List of the item type.
                if (typeof(IList).IsAssignableFrom(type) || type.IsInterface)
                {
                    IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(itemType) : type);
                    foreach (object item in items) list.Add(item);
                    return list;
                }
            }
            // Anything not handled, such as a list read for a HashSet, is returned unchanged.
            return value;
        }

        private static bool IsSimple(Type type)
        {
            // byte[] counts as simple, so it is stored as one base64 text rather than one item per
            // byte.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset) || type == typeof(byte[]);
        }

        private static string FormatSimple(object value)
        {
            if (value is byte[]) return Convert.ToBase64String((byte[])value);
            // Round-trip formats ("o", "c", "R") keep full precision and, for DateTime, the Kind,
            // which ParseSimple restores with RoundtripKind.
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is DateTimeOffset) return ((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is TimeSpan) return ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
            if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is float) return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            // Everything else, enums and integers included, is written as invariant-culture text,
            // so stored data does not depend on the machine's culture.
            return value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static object ParseSimple(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(byte[])) return Convert.FromBase64String(text);
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Guid)) return Guid.Parse(text);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static bool IsWritable(Type type)
        {
            return type.IsDefined(typeof(WritableAttribute), true) || typeof(IWritable).IsAssignableFrom(type);
        }

        private static readonly Dictionary<Type, MemberInfo[]> membersByType = new Dictionary<Type, MemberInfo[]>();

        /// <summary>The [WritableValue] properties and fields of a writable type (its bases' private ones too), else its public read/write properties.</summary>
        private static MemberInfo[] StoredMembers(Type type)
        {
            lock (membersByType)
            {
                MemberInfo[] members;
                if (membersByType.TryGetValue(type, out members)) return members;
                List<MemberInfo> found = new List<MemberInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // Walks from the type to its bases, so derived declarations come first and win
                // over base members of the same name; indexers are never stored.
                for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
                    foreach (MemberInfo member in current.GetProperties(flags).Cast<MemberInfo>().Concat(current.GetFields(flags)))
                        if (Attribute.IsDefined(member, typeof(WritableValueAttribute), true) && !found.Any(m => m.Name == member.Name)
                            && !(member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length > 0))
                            found.Add(member);
                // Only a type with no [WritableValue] members that is neither [Writable] nor
                // IWritable falls back to its public properties with a public setter; a writable
                // type with none stores only what Save adds.
                if (found.Count == 0 && !IsWritable(type))
                    found.AddRange(type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                        .Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0));
                return membersByType[type] = found.ToArray();
            }
        }

        private static string TypeName(Type type)
        {
            // Core library types are named by full name alone; others get their full name, a comma
            // and the assembly's simple name.
            return type.Assembly == typeof(object).Assembly ? type.FullName : type.FullName + ", " + type.Assembly.GetName().Name;
        }

        private static Type ResolveType(string name)
        {
            return string.IsNullOrEmpty(name) ? null : TypeUtilities.FindTypeByFullName(name);
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            /// <summary>
            /// Compares by identity and uses the runtime identity hash, ignoring any Equals or
            /// GetHashCode override on the stored objects.
            /// </summary>
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
        }
    }
}
