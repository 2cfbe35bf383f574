/*
 * WCF contract for loading entities into the store: Import reads several exported files into a
 * target folder, while ImportFromFile reads one file and stores its entities as they are.
 */
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ImportExport
{
    [ServiceContract]
    public interface IImportExportService
    {
        [OperationContract] ImportResult Import(AbstractUserContext userContext, FileData[] files, string folderId, ImportOptions importOption);

        [OperationContract]
        [ServiceKnownType(typeof(SessionUserContext))]
        void ImportFromFile(AbstractUserContext userContext, FileData file);
    }
}
