using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>A value of a folder's additional data (table folder_data_value), by name; kept as text.</summary>
    [ORMEntity("folder_data_value")]
    public class FolderDataValue : BaseORMEntity
    {
        /// <summary>The folder's id and the value's name, joined by '/'.</summary>
        [ORMPrimaryKeyField("id")]
        public string Id { get; set; }
        [ORMField("folder_id")]
        public string FolderId { get; set; }
        [ORMField("name")]
        public string Name { get; set; }
        [ORMField("value")]
        public string Value { get; set; }
    }
}
