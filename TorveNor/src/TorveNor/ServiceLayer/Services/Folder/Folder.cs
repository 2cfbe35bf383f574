using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A folder of the instance; EntityFolderID is its parent (null for a root folder).</summary>
    [ORMEntity("folder")]
    [DataContract]
    public class Folder : AbstractFolderEntity
    {
        public Folder() { }

        public Folder(string folderId, string name, string parentFolderId)
        {
            FolderID = folderId;
            EntityName = name;
            EntityFolderID = parentFolderId;
        }

        [ORMPrimaryKeyField("folder_id")]
        [DataMember] public string FolderID { get; set; }

        /// <summary>Its names from the root down, joined by '/'.</summary>
        [ORMField("full_path")]
        [DataMember] public string FullPath { get; set; }

        [ORMField("folder_behavior_type")]
        [DataMember] public string FolderBehaviorType { get; set; }

        [ORMField("show_in_tree")]
        [DataMember] public bool ShowInTree { get; set; } = true;
    }
}
