/*
 * Client proxy that exposes only Import, passing it through the base ServiceClient's Call.
 */
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ImportExport
{
    public class ImportExportServiceClient : ServiceClient<IImportExportService>
    {
        public ImportResult Import(AbstractUserContext userContext, FileData[] files, string folderId, ImportOptions importOption) { return Call(s => s.Import(userContext, files, folderId, importOption)); }
    }
}
