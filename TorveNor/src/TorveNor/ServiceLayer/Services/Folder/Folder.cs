using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// A folder of the portal's tree, stored by the ORM; <see cref="EntityFolderID"/> is its parent (none for a root).
    /// </summary>
    [DataContract]
    [ORMEntity("folder")]
    public class Folder : AbstractFolderEntity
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

        /// <summary>The full name of the folder's behaviour class.</summary>
        [DataMember]
        [ORMField]
        public string FolderBehaviorType { get; set; }
    }
}
