using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A folder as the portal's folder tree shows it.</summary>
    [DataContract]
    public class FolderForTree
    {
        [DataMember] public string FolderID { get; set; }
        [DataMember] public string FolderName { get; set; }
        [DataMember] public string EntityFolderID { get; set; }
        [DataMember] public string FullPath { get; set; }
        [DataMember] public bool HasSubFolders { get; set; }
        [DataMember] public bool ShowInTree { get; set; }
        /// <summary>1 for a root folder, one more per level down.</summary>
        [DataMember] public int NestingLevel { get; set; }
        [DataMember] public bool AvailableForDisplayType { get; set; }
        [DataMember] public SubMenuBehavior SubMenuBehavior { get; set; }
        [DataMember] public string SubMenuGroupName { get; set; }
    }
}
