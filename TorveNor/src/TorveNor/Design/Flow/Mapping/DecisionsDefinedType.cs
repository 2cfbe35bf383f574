using System;
using System.Runtime.Serialization;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities;

namespace TorveNor.Design.Flow.Mapping
{
    /// <summary>Flow data of a user-defined data structure, known by its definition id (the full name of the type built for it).</summary>
    [Writable]
    [DataContract]
    public class DecisionsDefinedType : DecisionsType
    {
        public DecisionsDefinedType() { }

        public DecisionsDefinedType(string definitionId)
        {
            DefinitionId = definitionId;
        }

        [WritableValue]
        [DataMember]
        public string DefinitionId { get; set; }

        public override string Name
        {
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
