using TorveNor.Data.ORMapper;

namespace TorveNor.Utilities.ImportExport
{
    /// <summary>The content of an export file (.decobj): its description and its entities, written by the ObjectGraphSerializer.</summary>
    public class EntityExportFile
    {
        public EntityExportDescription Description { get; set; }
        public IORMEntity[] Entities { get; set; }
    }
}
