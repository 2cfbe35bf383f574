using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// A folder of the portal's tree, stored by the ORM; <see cref="EntityFolderID"/> is its parent (none for a root).
    /// </summary>
    [DataContract]
    [ORMEntity("folder")]
    public class Folder : BaseORMEntity
    {
        public Folder() { }

        public Folder(string folderId, string name, string parentFolderId)
        {
            FolderID = folderId;
            EntityName = name;
            EntityFolderID = parentFolderId;
        }

        [DataMember]
        [ORMPrimaryKeyField("folder_id")]
        public string FolderID { get; set; }

        [DataMember]
        [ORMField]
        public string EntityName { get; set; }

        [DataMember]
        [ORMField]
        public string EntityFolderID { get; set; }

        [DataMember]
        [ORMField(typeof(TextFieldConverter))]
        public string EntityDescription { get; set; }

        /// <summary>The full name of the folder's behaviour class.</summary>
        [DataMember]
        [ORMField]
        public string FolderBehaviorType { get; set; }

        /// <summary>Its names from the root down, joined by '/'.</summary>
        [ORMField("full_path")]
        [DataMember] public string FullPath { get; set; }

        [ORMField("show_in_tree")]
        [DataMember] public bool ShowInTree { get; set; } = true;
    }
}
