namespace TorveNor.ServiceLayer.Services.ImportExport
{
    /// <summary>Where imported entities go whose folder is not in the instance.</summary>
    public enum ImportOptions
    {
        /// <summary>The missing folder is made (under the import's folder) with the entity in it.</summary>
        FolderHierarchyForMissingFolder,
        /// <summary>Every entity goes into the import's folder.</summary>
        IgnoreFolders,
        /// <summary>An entity whose folder is missing goes into the import's folder.</summary>
        RootFolderForMissingFolder
    }
}
