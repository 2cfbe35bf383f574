/*
 * Keeps documents (files with a title and description) in folders through an ORM over Document,
 * and returns them as folder lists, as raw file data, or re-encoded as PNG. When a document is
 * added, the server sets its id, its author (the current account's email address) and its creation
 * time. Folder lists carry no file bytes; those come from GetDocumentData, which
 * GetDocumentDataAsPng builds on. WCF runs the service as a single instance
 * (InstanceContextMode.Single), so every call uses the same documents field.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Document
{
    /// <summary>The documents of the folders, kept through the ORM (table document).</summary>
    [AutoRegisterService("DocumentService", typeof(IDocumentService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class DocumentService : IDocumentService
    {
        /// <summary>
        /// Gives in-process code direct access to the service without going through
        /// DocumentServiceClient.
        /// </summary>
        public static readonly DocumentService Instance = new DocumentService();

        private readonly ORM<Document> documents = new ORM<Document>();

        [RegisterUser]
        public Document[] GetDocumentsByFolderId(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The ORM query selects the folder's rows; hidden rows are then dropped and the rest
            // sorted oldest first in memory.
            return documents.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true)
                .Where(d => !d.Hidden).OrderBy(d => d.CreatedOnDate).ToArray();
        }

        [RegisterUser]
        public string AddDocument(AbstractUserContext userContext, string folderId, TitleDescriptionAndFile titleAndFile)
        {
            // titleAndFile and its File must be non-null, or building the record fails before
            // anything is stored. The id is a fresh GUID, so every call adds a new document.
            Document document = new Document()
            {
                DocumentID = Guid.NewGuid().ToString(),
                EntityFolderID = folderId,
                EntityName = titleAndFile.Title,
                EntityDescription = titleAndFile.Description,
                DocumentFileName = titleAndFile.File.FileName,
                Contents = titleAndFile.File.Contents,
                CreatedBy = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress,
                CreatedOnDate = DateTime.Now
            };
            documents.Store(document);
            return document.DocumentID;
        }

        /// <summary>Stores the document (over the one of its id, if any) with the file's name and contents.</summary>
        [RegisterUser]
        public void AddDocumentInFolder(AbstractUserContext userContext, Document document, FileData fileData)
        {
            // A caller-given id is kept, and Store then writes over the document of that id. Only
            // a null id gets a new GUID.
            document.DocumentID = document.DocumentID ?? Guid.NewGuid().ToString();
            document.DocumentFileName = fileData.FileName;
            document.Contents = fileData.Contents;
            // Author and creation time are always set here and replace whatever values the caller
            // sent.
            document.CreatedBy = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress;
            document.CreatedOnDate = DateTime.Now;
            documents.Store(document);
        }

        [RegisterUser]
        public FileData GetDocumentData(AbstractUserContext userContext, string documentId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Document document = documents.Fetch(documentId);
            // A missing id throws a plain Exception that names the id; with
            // IncludeExceptionDetailInFaults set, clients receive it as a fault carrying the
            // details.
            if (document == null) throw new Exception("no document was found with id " + documentId);
            return new FileData(document.DocumentFileName, document.Contents);
        }

        /// <summary>The document's image converted to PNG.</summary>
        [RegisterUser]
        public FileData GetDocumentDataAsPng(AbstractUserContext userContext, string documentId)
        {
            // The user check happens inside GetDocumentData. The stored bytes must be in an image
            // format System.Drawing can read, or FromStream throws.
            FileData data = GetDocumentData(userContext, documentId);
            using (MemoryStream source = new MemoryStream(data.Contents))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(source))
            using (MemoryStream png = new MemoryStream())
            {
                image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                // Only the extension changes, so scan.jpg becomes scan.png; ToArray copies the PNG
                // bytes out before the streams are disposed.
                return new FileData(Path.ChangeExtension(data.FileName, ".png"), png.ToArray());
            }
        }
    }
}
