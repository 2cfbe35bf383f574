/*
 * Base WCF data for a subfolder, id and display name; KnownType lets SubFolderViewData travel
 * where this type is declared.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    [DataContract]
    [KnownType(typeof(SubFolderViewData))]
    public class SubFolderData
    {
        [DataMember] public string FolderId { get; set; }
        [DataMember] public string FolderDisplayName { get; set; }
    }
}
