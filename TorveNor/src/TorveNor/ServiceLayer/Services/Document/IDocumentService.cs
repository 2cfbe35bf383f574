/*
 * Declares the WCF contract for folder documents that DocumentService implements and
 * DocumentServiceClient calls; every operation takes the caller's AbstractUserContext first.
 */
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Document
{
    [ServiceContract]
    public interface IDocumentService
    {
        [OperationContract] Document[] GetDocumentsByFolderId(AbstractUserContext userContext, string folderId);
        [OperationContract] string AddDocument(AbstractUserContext userContext, string folderId, TitleDescriptionAndFile titleAndFile);
        /// <summary>
        /// Unlike AddDocument, takes a whole Document, and a set DocumentID selects the stored
        /// document to write over.
        /// </summary>
        [OperationContract] void AddDocumentInFolder(AbstractUserContext userContext, Document document, FileData fileData);
        [OperationContract] FileData GetDocumentData(AbstractUserContext userContext, string documentId);
        [OperationContract] FileData GetDocumentDataAsPng(AbstractUserContext userContext, string documentId);
    }
}
