namespace TorveNor.Utilities.ImportExport
{
    /// <summary>An entity imported before the others (before the folders, or before the entities that are not folders), in its sort order.</summary>
    public interface IImportOrder
    {
        bool BeforeFolders();
        bool BeforeOtherEntities();
        int CompareSortOrder(object other);
    }
}
