using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Utilities;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// Finds the <see cref="IORMDatabaseObject"/> that a script file creates, among the loaded types.
    /// </summary>
    public static class ORMDatabaseObjects
    {
        private static Dictionary<string, IORMDatabaseObject> cache;

        public static IORMDatabaseObject GetORMDatabaseObjectByFileName(string fileName)
        {
            Dictionary<string, IORMDatabaseObject> objects = cache;
            if (objects == null)
            {
                objects = new Dictionary<string, IORMDatabaseObject>(StringComparer.OrdinalIgnoreCase);
                foreach (Type type in TypeUtilities.FindAllPublicTypes(typeof(IORMDatabaseObject)))
                {
                    IORMDatabaseObject databaseObject = (IORMDatabaseObject)Activator.CreateInstance(type);
                    objects[databaseObject.ScriptFileName] = databaseObject;
                }
                cache = objects;
            }
            objects.TryGetValue(fileName, out IORMDatabaseObject found);
            return found;
        }

        /// <summary>Finds the objects again on the next lookup (after new assemblies are loaded).</summary>
        public static void CleanCache()
        {
            cache = null;
        }
    }
}
