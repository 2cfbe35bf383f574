/*
 * A data-contract action for adding an entity. It carries the entity type's full name, a name, a
 * description and a display name.
 */
using System;
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>
    /// The action that adds an entity of EntityTypeName to the folder.
    /// </summary>
    [DataContract]
    public class AddEntityAction : BaseActionType
    {
        public AddEntityAction(Type entityType, string name, string description, string displayName)
        {
            // A null entityType throws here; only the full name is kept, not the Type itself.
            EntityTypeName = entityType.FullName;
            Name = name;
            Description = description;
            DisplayName = displayName;
        }

        [DataMember]
        public string EntityTypeName { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
    }
}
