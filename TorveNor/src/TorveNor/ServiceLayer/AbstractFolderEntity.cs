using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// A stored entity filed in a folder: its name and the folder (EntityFolderID) it lies in.
    /// </summary>
    [System.Serializable]
    public abstract class AbstractFolderEntity : BaseORMEntity
    {
        [ORMField]
        public string EntityName { get; set; }

        [ORMField]
        public string EntityFolderID { get; set; }
    }
}
