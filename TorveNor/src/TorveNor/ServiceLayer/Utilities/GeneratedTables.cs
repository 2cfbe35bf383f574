using System;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using TorveNor.Utilities;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// The tables of the types generated for the defined data structures (in the code buckets).
    /// </summary>
    public static class GeneratedTables
    {
        private static readonly Log log = new Log("GeneratedTables");

        /// <summary>
        /// Creates the missing table, and adds the missing columns, of each stored structure's generated entity type.
        /// A structure whose type is not loaded, or is no entity, has no table to check.
        /// </summary>
        public static void CheckTableStucture()
        {
            DynamicORM orm = new DynamicORM();
            foreach (DefinedDataStructure structure in new ORM<DefinedDataStructure>().Fetch())
            {
                Type type = TypeUtilities.FindTypeByFullName(structure.EntityName);
                if (type == null || !type.IsDefined(typeof(ORMEntityAttribute), true))
                {
                    log.LogDebug("no generated entity type for structure {0} ({1})", structure.Id, structure.EntityName);
                    continue;
                }
                log.LogDebug("checking table of {0}", type.FullName);
                orm.Prepare(type, false);
            }
        }
    }
}
