using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.FileReference
{
    /// <summary>A stored file (FileReferenceId) filed in a folder as an entity.</summary>
    [ORMEntity("file_reference_entity")]
    [DataContract]
    public class FileReferenceEntity : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }
        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }
        [ORMField("entity_folder_id")]
        [DataMember] public string EntityFolderID { get; set; }
        [ORMField("file_reference_id")]
        [DataMember] public string FileReferenceId { get; set; }
        /// <summary>The stored file, when it is handed out with the entity.</summary>
        [DataMember] public FileReference FileReference { get; set; }
        [ORMField("created_by")]
        [DataMember] public string CreatedBy { get; set; }
        [ORMField("created_on_date")]
        [DataMember] public DateTime CreatedOnDate { get; set; }
        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }
    }
}
