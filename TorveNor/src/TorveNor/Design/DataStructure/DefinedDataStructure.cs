using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;

namespace TorveNor.Design.DataStructure
{
    /// <summary>A data structure defined in the designer; its type is generated into the code buckets.</summary>
    [ORMEntity("defined_data_structure")]
    public class DefinedDataStructure : AbstractFolderEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }
    }
}
