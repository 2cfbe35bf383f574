using System;
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Utilities.Data
{
    /// <summary>Decisions types of .NET types, and where the metadata of defined types comes from.</summary>
    public static class DecisionsTypeHelper
    {
        /// <summary>The resolver of defined types and enumerations; registered by the host at its start.</summary>
        public static IDynamicTypeResolver DefinedTypeResolver { get; private set; }

        public static void RegisterDefinedTypeResolver(IDynamicTypeResolver resolver)
        {
            DefinedTypeResolver = resolver;
        }

        public static DecisionsType GetDecisionsTypeByName(Type type)
        {
            return (DecisionsType)type;
        }
    }
}
