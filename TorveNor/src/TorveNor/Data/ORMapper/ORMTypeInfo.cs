/*
 * Builds the table name and the ordered list of mapped columns once for each entity type, and
 * hands the shared result to callers through Get. When there is a primary key column, it is always
 * first in Columns.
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
    /// How one entity type maps to its table: the table name and one column per member marked
    /// with <see cref="ORMFieldAttribute"/> (fields and properties, public or not, of the type and its bases).
    /// </summary>
    internal class ORMTypeInfo
    {
        private static readonly ConcurrentDictionary<Type, ORMTypeInfo> infos = new ConcurrentDictionary<Type, ORMTypeInfo>();

        public Type Type;
        public string TableName;
        public List<ORMColumn> Columns = new List<ORMColumn>();
        public ORMColumn Key;

        public static ORMTypeInfo Get(Type type, bool requireKey = true)
        {
            // The info is cached before the key check, so a type without a key stays cached, and
            // later calls with requireKey false still get it.
            ORMTypeInfo info = infos.GetOrAdd(type, t => new ORMTypeInfo(t));
            if (requireKey && info.Key == null)
                throw new InvalidOperationException("type " + type.FullName + " has no member marked ORMPrimaryKeyField");
            return info;
        }

        private ORMTypeInfo(Type type)
        {
            Type = type;
            TableName = ORMEntityAttribute.GetTableName(type);
            HashSet<string> names = new HashSet<string>();
            // Walks from the type itself up through its bases with DeclaredOnly, so private
            // members of base classes are found too.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo member in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(member is FieldInfo) && !(member is PropertyInfo)) continue;
                    ORMFieldAttribute attribute = (ORMFieldAttribute)Attribute.GetCustomAttribute(member, typeof(ORMFieldAttribute), true);
                    if (attribute == null) continue;
                    ORMColumn column = new ORMColumn(member, attribute);
                    // Column names already taken are skipped, so a derived member wins over a base
                    // member mapped to the same column.
                    if (!names.Add(column.Name)) continue;
                    // Only the first key-marked member becomes Key; any later one is kept as an
                    // ordinary column.
                    if (attribute is ORMPrimaryKeyFieldAttribute && Key == null)
                    {
                        Key = column;
                        Columns.Insert(0, column);
                    }
                    else
                        Columns.Add(column);
                }
            }
        }
    }
}
