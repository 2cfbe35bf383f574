/*
 * Carries one entry of a folder's ancestor chain over WCF; ShowInTree tells the client whether
 * that ancestor appears in the folder tree.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A folder above another, nearest first.</summary>
    [DataContract]
    public class ParentFolderData
    {
        [DataMember] public string FolderId { get; set; }
        [DataMember] public string FolderName { get; set; }
        [DataMember] public string FolderDisplayName { get; set; }
        [DataMember] public bool ShowInTree { get; set; }
    }
}
