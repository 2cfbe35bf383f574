using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>An entity of a folder: its type, the stored entity itself (EntityData) and whom it is assigned to.</summary>
    [DataContract]
    [KnownType(typeof(Comment.Comment))]
    [KnownType(typeof(Assignments.Assignment))]
    [KnownType(typeof(Document.Document))]
    [KnownType(typeof(FileReference.FileReferenceEntity))]
    [KnownType(typeof(TorveNor.Data.ORMapper.EntityHeaderData))]
    public class FolderEntitySummaryData
    {
        [DataMember] public string EntityFullTypeName { get; set; }
        [DataMember] public DataPair EntityData { get; set; }
        [DataMember] public string AssignedTo { get; set; }
        [DataMember] public string EntityShortTypeName { get; set; }
    }
}
