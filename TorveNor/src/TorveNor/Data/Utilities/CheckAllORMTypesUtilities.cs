using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorveNor.Data.ORMapper;

namespace TorveNor.Data.Utilities
{
    /// <summary>
    /// Maps every loaded entity type (a class marked with <see cref="ORMEntityAttribute"/>) to its
    /// table, and brings the tables up to the entities' columns.
    /// </summary>
    public static class CheckAllORMTypesUtilities
    {
        private static readonly Log log = new Log("CheckAllORMTypes");

        /// <summary>
        /// Reads the mapping of every entity type; two types that claim one table are logged.
        /// </summary>
        public static Type[] BuildTableTypeMapping()
        {
            Type[] types = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(GetTypes)
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.IsDefined(typeof(ORMEntityAttribute), true)).ToArray();
            Dictionary<string, Type> tables = new Dictionary<string, Type>();
            foreach (Type type in types)
            {
                string table = ORMTypeInfo.Get(type, false).TableName;
                if (tables.TryGetValue(table, out Type other))
                    log.LogWarn("table '{0}' is mapped by both {1} and {2}", table, other.FullName, type.FullName);
                else
                    tables[table] = type;
            }
            return types;
        }

        /// <summary>
        /// Creates each entity type's missing table and adds its missing columns.
        /// </summary>
        public static void CheckTablesStucture()
        {
            DynamicORM orm = new DynamicORM();
            foreach (Type type in BuildTableTypeMapping())
            {
                log.LogDebug("checking table of {0}", type.FullName);
                orm.Prepare(type, false);
            }
        }

        private static Type[] GetTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }
    }
}
