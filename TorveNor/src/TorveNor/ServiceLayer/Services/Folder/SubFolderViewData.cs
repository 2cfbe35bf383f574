/*
 * Adds navigation details to SubFolderData: whether the folder has children, and how its submenu
 * behaves and is grouped. It can be sent where SubFolderData is declared because of that class's
 * KnownType.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A subfolder as the navigation shows it.</summary>
    [DataContract]
    public class SubFolderViewData : SubFolderData
    {
        [DataMember] public bool HasSubFolders { get; set; }
        [DataMember] public SubMenuBehavior SubMenuBehavior { get; set; }
        [DataMember] public string SubMenuGroupName { get; set; }
    }
}
