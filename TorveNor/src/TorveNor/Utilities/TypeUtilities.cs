using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;

namespace TorveNor.Utilities
{
    /// <summary>
    /// Finds types across the assemblies loaded in the current AppDomain.
    /// </summary>
    public static class TypeUtilities
    {
        /// <summary>All public, creatable types of the loaded assemblies that derive from or implement <paramref name="baseType"/>.</summary>
        public static Type[] FindAllPublicTypes(Type baseType)
        {
            return FindAllPublicTypes(baseType, false);
        }

        public static Type[] FindAllPublicTypes(Type baseType, bool includeAbstract)
        {
            List<Type> found = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                foreach (Type type in GetLoadableTypes(assembly))
                {
                    if (!type.IsPublic || type == baseType || !baseType.IsAssignableFrom(type)) continue;
                    if (!includeAbstract && (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)) continue;
                    found.Add(type);
                }
            }
            return found.ToArray();
        }

        /// <summary>The type with this full name in any loaded assembly, or null.</summary>
        public static Type FindTypeByFullName(string fullName)
        {
            return FindTypeByFullName(fullName, false);
        }

        /// <summary>
        /// As <see cref="FindTypeByFullName(string)"/>, optionally ignoring case. An assembly-qualified name whose
        /// assembly (or version) is not found is looked up again by its full name alone.
        /// </summary>
        public static Type FindTypeByFullName(string fullName, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(fullName)) return null;
            Type type = Type.GetType(fullName, false, ignoreCase);
            if (type != null) return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false, ignoreCase);
                if (type != null) return type;
            }
            int comma = fullName.IndexOf('[') < 0 ? fullName.IndexOf(',') : -1;
            return comma > 0 ? FindTypeByFullName(fullName.Substring(0, comma).Trim(), ignoreCase) : null;
        }

        /// <summary>A new object of the type named <paramref name="typeName"/> (full or assembly-qualified), or default when the name finds no such type.</summary>
        public static T InstantiateFromString<T>(string typeName)
        {
            Type type = FindTypeByFullName(typeName);
            return type != null && typeof(T).IsAssignableFrom(type) ? (T)Activator.CreateInstance(type) : default(T);
        }

        /// <summary>Registers the type as a native data type (<see cref="NativeDataType"/>).</summary>
        public static void RegisterNativeType(string typeName, bool isDataContract)
        {
            new ORM<NativeDataType>().Store(new NativeDataType() { TypeName = typeName, IsDataContract = isDataContract });
        }

        /// <summary>Registers each public [DataContract] type of the assembly as a native data type.</summary>
        public static void UpdateNativeTypesInAssembly(Assembly assembly)
        {
            foreach (Type type in GetLoadableTypes(assembly).Where(t => t.IsPublic && !t.ContainsGenericParameters && t.GetCustomAttribute<DataContractAttribute>() != null))
                RegisterNativeType(type.FullName, true);
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
