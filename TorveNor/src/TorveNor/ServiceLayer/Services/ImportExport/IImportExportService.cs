using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ImportExport
{
    /// <summary>The import/export service's contract: the operation the server's install scripts call.</summary>
    [ServiceContract]
    public interface IImportExportService
    {
        [OperationContract]
        [ServiceKnownType(typeof(SessionUserContext))]
        void ImportFromFile(AbstractUserContext userContext, FileData file);
    }
}
