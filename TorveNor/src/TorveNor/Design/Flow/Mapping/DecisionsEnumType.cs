/*
 * Flow data type for a user-defined enum, known by DefinitionId; its native type is looked up by
 * that full name.
 */
using System;
using TorveNor.Utilities;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>Flow data of a user-defined enumeration, known by its definition id.</summary>
    public class DecisionsEnumType : DecisionsType
    {
        public string DefinitionId { get; set; }

        public override string Name
        {
            // The name is the part after the last dot, so "My.Enums.Color" gives "Color", and an
            // id without a dot is returned whole.
            get { return DefinitionId == null ? null : DefinitionId.Substring(DefinitionId.LastIndexOf('.') + 1); }
        }

        protected override string Key
        {
            get { return DefinitionId; }
        }

        public override Type GetNativeType()
        {
            return TypeUtilities.FindTypeByFullName(DefinitionId);
        }
    }
}
