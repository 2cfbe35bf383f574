using System;
using System.Runtime.Serialization;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// The header row (table entity_header_data) that every stored entity has, by its id.
    /// </summary>
    [ORMEntity]
    [DataContract]
    public class EntityHeaderData : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }
        [ORMField("entity_description")]
        [DataMember] public string EntityDescription { get; set; }
        [ORMField("entity_folder_id")]
        [DataMember] public string FolderID { get; set; }
        [ORMField("type_name")]
        [DataMember] public string TypeName { get; set; }
        [ORMField("short_type_name")]
        [DataMember] public string ShortTypeName { get; set; }
        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }
        [ORMField("state")]
        [DataMember] public string State { get; set; }
        [ORMField("created_by")]
        [DataMember] public string CreatedBy { get; set; }
        [ORMField("created_on_date")]
        [DataMember] public DateTime CreatedOnDate { get; set; }
        [ORMField("modified_by")]
        [DataMember] public string ModifiedBy { get; set; }
        [ORMField("modified_date")]
        [DataMember] public DateTime ModifiedDate { get; set; }
    }
}
