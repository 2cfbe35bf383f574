/*
 * The WCF contract for chunked file uploads that FileReferenceService implements: start an upload,
 * add chunks, finish it, then read byte ranges or ask for a download address. Every operation
 * takes the caller's AbstractUserContext first.
 */
using System;
using TorveNor.Data.DataTypes;
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.FileReference
{
    /// <summary>Files uploaded to the server in chunks.</summary>
    [ServiceContract]
    public interface IFileReferenceService
    {
        [OperationContract] FileReference StartUpload(AbstractUserContext userContext, string fileName, long length, DateTime createdOn);
        [OperationContract] void UploadChunk(AbstractUserContext userContext, string fileReferenceId, byte[] chunk);
        [OperationContract] void FinishUpload(AbstractUserContext userContext, string fileReferenceId);
        /// <summary>
        /// Takes a whole FileReference, but the service reads only its Id.
        /// </summary>
        [OperationContract] FileData GetData(AbstractUserContext userContext, FileReference fileReference, int offset, int count);
        [OperationContract] string GetDirectDownloadURL(AbstractUserContext userContext, string fileReferenceId);
    }
}
