using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Document
{
    /// <summary>A file stored in a folder: its name and bytes.</summary>
    [ORMEntity("document")]
    [DataContract]
    public class Document : BaseORMEntity
    {
        [ORMPrimaryKeyField("document_id")]
        [DataMember] public string DocumentID { get; set; }
        [ORMField("document_name")]
        [DataMember] public string DocumentName { get; set; }
        [ORMField("folder_id")]
        [DataMember] public string FolderID { get; set; }
        [ORMField("contents")]
        public byte[] Contents { get; set; }
        [ORMField("document_file_name")]
        [DataMember] public string DocumentFileName { get; set; }
        [ORMField("created_by")]
        [DataMember] public string CreatedBy { get; set; }
        [ORMField("created_on_date")]
        [DataMember] public System.DateTime CreatedOnDate { get; set; }
        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }
    }
}
