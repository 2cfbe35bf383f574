using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.RootNodes
{
    /// <summary>A folder shown at the top of the folder tree (table root_node_folder), ordered by FolderPosition then FolderIndex.</summary>
    [ORMEntity]
    public class RootNodeFolder : AbstractFolderEntity
    {
        [ORMPrimaryKeyField]
        public string FolderID { get; set; }

        [ORMField]
        public bool IsEnabled { get; set; }

        [ORMField]
        public string OverrideName { get; set; }

        [ORMField]
        public int FolderIndex { get; set; }

        [ORMField]
        public FolderPosition FolderPosition { get; set; }
    }
}
