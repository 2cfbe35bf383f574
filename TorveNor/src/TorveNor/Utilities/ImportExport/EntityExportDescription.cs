namespace TorveNor.Utilities.ImportExport
{
    /// <summary>What an export file says of itself: the module it belongs to and whether it holds structures (imported in their own pass).</summary>
    public class EntityExportDescription
    {
        public string ModuleName { get; set; }
        public bool StructureImport { get; set; }
    }
}
