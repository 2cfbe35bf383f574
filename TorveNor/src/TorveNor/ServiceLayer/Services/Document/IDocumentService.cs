using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Document
{
    /// <summary>The documents' contract: the operation the portal's image picker calls.</summary>
    [ServiceContract]
    public interface IDocumentService
    {
        [OperationContract] Document[] GetDocumentsByFolderId(AbstractUserContext userContext, string folderId);
    }
}
