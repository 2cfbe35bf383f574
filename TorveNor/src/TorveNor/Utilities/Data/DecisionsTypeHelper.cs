using System;
using System.Collections.Concurrent;
using System.Linq;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Utilities.Data
{
    /// <summary>Decisions types of .NET types, and where the metadata of defined types comes from.</summary>
    public static class DecisionsTypeHelper
    {
        /// <summary>The resolver of defined types and enumerations; registered by the host at its start.</summary>
        public static IDynamicTypeResolver DefinedTypeResolver { get; private set; }

        // metadata of defined types already resolved, by definition id
        private static readonly ConcurrentDictionary<string, DefinedTypeMetadata> definedTypes = new ConcurrentDictionary<string, DefinedTypeMetadata>();

        public static void RegisterDefinedTypeResolver(IDynamicTypeResolver resolver)
        {
            DefinedTypeResolver = resolver;
        }

        public static DecisionsType GetDecisionsTypeByName(Type type)
        {
            return (DecisionsType)type;
        }

        public static DefinedTypeMetadata GetDefinedTypeMetadata(DecisionsDefinedType type)
        {
            return definedTypes.GetOrAdd(type.DefinitionId, id => DefinedTypeResolver.Resolve(type));
        }

        /// <summary>Drops the cached metadata of a defined type (by definition id or by its short name) after it changed.</summary>
        public static void InvalidateDataType(string dataTypeName)
        {
            DefinedTypeMetadata removed;
            foreach (string key in definedTypes.Keys.Where(k => k == dataTypeName || k.EndsWith("." + dataTypeName)).ToArray())
                definedTypes.TryRemove(key, out removed);
        }
    }
}
