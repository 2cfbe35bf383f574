/*
 * Client proxy for IFileReferenceService: each method passes its arguments through the
 * ServiceClient base's Call. An upload uses it in order: StartUpload to get the record and its id,
 * UploadChunk for each piece in sequence, then FinishUpload; GetData then reads ranges of the
 * file.
 */
using System;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.FileReference
{
    public class FileReferenceServiceClient : ServiceClient<IFileReferenceService>
    {
        public FileReference StartUpload(AbstractUserContext userContext, string fileName, long length, DateTime createdOn) { return Call(s => s.StartUpload(userContext, fileName, length, createdOn)); }
        public void UploadChunk(AbstractUserContext userContext, string fileReferenceId, byte[] chunk) { Call(s => s.UploadChunk(userContext, fileReferenceId, chunk)); }
        public void FinishUpload(AbstractUserContext userContext, string fileReferenceId) { Call(s => s.FinishUpload(userContext, fileReferenceId)); }
        public FileData GetData(AbstractUserContext userContext, FileReference fileReference, int offset, int count) { return Call(s => s.GetData(userContext, fileReference, offset, count)); }
        public string GetDirectDownloadURL(AbstractUserContext userContext, string fileReferenceId) { return Call(s => s.GetDirectDownloadURL(userContext, fileReferenceId)); }
    }
}
