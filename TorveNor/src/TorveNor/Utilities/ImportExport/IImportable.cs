namespace TorveNor.Utilities.ImportExport
{
    /// <summary>An entity told when the import it came in by is complete.</summary>
    public interface IImportable
    {
        void ImportEntityCompleted();
    }
}
