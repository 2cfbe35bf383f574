using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.CodeGeneration.CodeBucket;
using TorveNor.Utilities;
using TorveNor.Utilities.Data;

namespace TorveNor.ServiceLayer.Services.DataStore
{
    /// <summary>
    /// The data structures the designers define (their types are generated into the code buckets under the structure's
    /// name) and the entity types kept in folders.
    /// </summary>
    [AutoRegisterService("DataStructureService", typeof(IDataStructureService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class DataStructureService : IDataStructureService
    {
        /// <summary>Compiles the code buckets (where the defined structures' types are) into <paramref name="assemblyFileName"/>, loaded when <paramref name="install"/>.</summary>
        public static void RebuildCodeBucket(string[] changedStructureIds, string assemblyFileName, bool install, bool loadFromBytes, bool rebuildAll)
        {
            CodeBucketHelper.BuildAndCompileAllCodeBuckets(assemblyFileName, install);
        }

        /// <summary>The base classes and properties of the structure's generated type.</summary>
        [RegisterUser]
        public DefinedTypeInfo GetDefinedDataStructureInfo(AbstractUserContext userContext, string definitionId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            DefinedDataStructure structure = new ORM<DefinedDataStructure>().Fetch(definitionId);
            Type type = structure == null ? null : TypeUtilities.FindTypeByFullName(structure.EntityName);
            if (type == null) throw new ArgumentException("no defined data structure " + definitionId);
            List<string> bases = new List<string>();
            for (Type b = type.BaseType; b != null && b != typeof(object); b = b.BaseType) bases.Add(b.FullName);
            return new DefinedTypeInfo { BaseClasses = bases.ToArray(), Properties = DataUtilities.GetDataDescriptionsForType(new DecisionsNativeType(type), DataDescriptionType.DecisionsNative) };
        }

        /// <summary>The names of the enumeration's values (the enumeration by its type's full name).</summary>
        [RegisterUser]
        public string[] GetEnumValuesByName(AbstractUserContext userContext, string enumName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Type type = TypeUtilities.FindTypeByFullName(enumName);
            return type != null && type.IsEnum ? Enum.GetNames(type) : new string[0];
        }

        /// <summary>The full names of the stored entity types that are filed in folders.</summary>
        [RegisterUser]
        public string[] GetAllFolderEntityTypes(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return TypeUtilities.FindAllPublicTypes(typeof(AbstractFolderEntity)).Where(t => t.IsDefined(typeof(ORMEntityAttribute), false))
                .Select(t => t.FullName).OrderBy(n => n).ToArray();
        }
    }
}
