/*
 * Client proxy for IDocumentService: each method passes its arguments unchanged through the
 * ServiceClient base's Call and returns the service's result, so checks, errors and results are
 * those of DocumentService.
 */
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Document
{
    public class DocumentServiceClient : ServiceClient<IDocumentService>
    {
        /// <summary>
        /// The returned documents carry no Contents, because that property is not a data member;
        /// GetDocumentData returns the bytes.
        /// </summary>
        public Document[] GetDocumentsByFolderId(AbstractUserContext userContext, string folderId) { return Call(s => s.GetDocumentsByFolderId(userContext, folderId)); }
        public string AddDocument(AbstractUserContext userContext, string folderId, TitleDescriptionAndFile titleAndFile) { return Call(s => s.AddDocument(userContext, folderId, titleAndFile)); }
        public void AddDocumentInFolder(AbstractUserContext userContext, Document document, FileData fileData) { Call(s => s.AddDocumentInFolder(userContext, document, fileData)); }
        public FileData GetDocumentData(AbstractUserContext userContext, string documentId) { return Call(s => s.GetDocumentData(userContext, documentId)); }
        public FileData GetDocumentDataAsPng(AbstractUserContext userContext, string documentId) { return Call(s => s.GetDocumentDataAsPng(userContext, documentId)); }
    }
}
