/*
 * Receives files uploaded in pieces and serves them back, keeping each one as a FileReference
 * record through the ORM. A caller first calls StartUpload with the declared length, then
 * UploadChunk once per piece in order, then FinishUpload, which checks that the bytes received
 * match the declared size and marks the record complete. After that, Get rejects any further
 * chunks. GetData reads a byte range of a stored file, and GetDirectDownloadURL returns a portal
 * address whose download action FileReferenceDownloadHandler serves.
 */
using System;
using TorveNor.Data.DataTypes;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.FileReference
{
    /// <summary>File references kept through the ORM; each chunk is appended to the contents until the upload is finished.</summary>
    [AutoRegisterService("FileReferenceService", typeof(IFileReferenceService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FileReferenceService : IFileReferenceService
    {
        /// <summary>
        /// Every call uses this one ORM, because WCF runs the service as a single instance.
        /// </summary>
        private readonly ORM<FileReference> files = new ORM<FileReference>();

        /// <summary>
        /// Finds a record that still accepts writes: an unknown id throws ArgumentException and a
        /// finished upload throws InvalidOperationException, so chunks and finishing apply only
        /// while an upload is open.
        /// </summary>
        private FileReference Get(string fileReferenceId)
        {
            FileReference file = files.Fetch(fileReferenceId);
            if (file == null)
                throw new ArgumentException(string.Format("no file reference '{0}'", fileReferenceId));
            if (file.IsComplete)
                throw new InvalidOperationException(string.Format("the upload of '{0}' is finished", file.FileName));
            return file;
        }

        [RegisterUser]
        public FileReference StartUpload(AbstractUserContext userContext, string fileName, long length, DateTime createdOn)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Size is an int, so the long length is cast and only lengths up to int.MaxValue keep
            // their value. The contents start as an empty array rather than null.
            FileReference file = new FileReference { Id = Guid.NewGuid().ToString(), FileName = fileName, Size = (int)length, CreatedOn = createdOn, Contents = new byte[0] };
            files.Store(file);
            return file;
        }

        [RegisterUser]
        public void UploadChunk(AbstractUserContext userContext, string fileReferenceId, byte[] chunk)
        {
            AccountService.Instance.CheckUserContext(userContext);
            FileReference file = Get(fileReferenceId);
            // Each chunk is added at the end, so chunks must arrive in order, and a null chunk
            // adds nothing. The whole contents are copied and stored again on each call, so three
            // 1 MB chunks store 1, 2 and then 3 MB.
            file.Contents = (file.Contents ?? new byte[0]).Concat(chunk ?? new byte[0]).ToArray();
            files.Store(file);
        }

        [RegisterUser]
        public void FinishUpload(AbstractUserContext userContext, string fileReferenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            FileReference file = Get(fileReferenceId);
            // With Size 100 and 60 bytes received this throws, reporting 60 of 100 bytes; the
            // record stays open, so more chunks can still follow.
            if ((file.Contents ?? new byte[0]).Length != file.Size)
                throw new InvalidOperationException(string.Format("'{0}' has {1} of its {2} bytes", file.FileName, (file.Contents ?? new byte[0]).Length, file.Size));
            // Once the record is complete, Get rejects it, so any later UploadChunk or
            // FinishUpload on it throws.
            file.IsComplete = true;
            files.Store(file);
        }

        /// <summary>count bytes of the stored file from offset (fewer at its end), under its name.</summary>
        [RegisterUser]
        public FileData GetData(AbstractUserContext userContext, FileReference fileReference, int offset, int count)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Only fileReference.Id is read; the record is fetched again whether its upload is
            // complete or not.
            FileReference file = files.Fetch(fileReference.Id);
            if (file == null)
                throw new ArgumentException(string.Format("no file reference '{0}'", fileReference.Id));
            // Skip and Take stay within the contents: for 10 bytes, offset 8 with count 5 gives 2
            // bytes, and an offset past the end gives none.
            return new FileData(file.FileName, (file.Contents ?? new byte[0]).Skip(offset).Take(count).ToArray());
        }

        /// <summary>The download action of file references, which the portal's Action/ProcessDownloadFileAction runs.</summary>
        public const string DOWNLOAD_ACTION_NAME = "FileReference|Download";

        /// <summary>
        /// The portal's address (from its root) that serves the file reference: the download action of file references
        /// (stored when it is not yet) on the reference's id.
        /// </summary>
        [RegisterUser]
        public string GetDirectDownloadURL(AbstractUserContext userContext, string fileReferenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The download action is stored the first time a call finds it missing; its
            // ServerHandlerClassName lets the portal reach FileReferenceDownloadHandler for the
            // download.
            ORM<Actions.EntityTypeAction> actions = new ORM<Actions.EntityTypeAction>();
            if (actions.Fetch(DOWNLOAD_ACTION_NAME) == null)
                actions.Store(new Actions.EntityTypeAction { ActionUniqueName = DOWNLOAD_ACTION_NAME, EntityTypeName = typeof(FileReference).FullName, Name = "Download",
                    ActionType = Actions.EntityActionType.FILE, ServerHandlerClassName = typeof(FileReferenceDownloadHandler).FullName });
            // Both values are escaped, so the '|' in the action name is sent as %7C. The address
            // is relative to the portal root, and the id is not checked against the stored
            // records.
            return string.Format("/Action/ProcessDownloadFileAction?actionUniqueId={0}&entityId={1}", Uri.EscapeDataString(DOWNLOAD_ACTION_NAME), Uri.EscapeDataString(fileReferenceId));
        }
    }
}
