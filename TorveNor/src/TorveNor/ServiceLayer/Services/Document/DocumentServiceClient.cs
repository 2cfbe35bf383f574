using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Document
{
    public class DocumentServiceClient : ServiceClient<IDocumentService>
    {
        public Document[] GetDocumentsByFolderId(AbstractUserContext userContext, string folderId) { return Call(s => s.GetDocumentsByFolderId(userContext, folderId)); }
    }
}
