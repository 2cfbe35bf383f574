using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;

namespace TorveNor.Design.DataStructure
{
    /// <summary>A data structure described by a JSON sample; each object in it gives a defined type (DefinedDataStructureIds).</summary>
    [ORMEntity]
    public class JsonDataStructure : AbstractFolderEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField(typeof(TextFieldConverter))]
        public string JsonText { get; set; }

        [ORMField]
        public string[] DefinedDataStructureIds { get; set; }
    }
}
