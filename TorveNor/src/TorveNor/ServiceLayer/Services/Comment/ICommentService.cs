/*
 * WCF contract for adding a comment to a folder: a full comment, a description-only one, or one
 * with an attached file.
 */
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Comment
{
    [ServiceContract]
    public interface ICommentService
    {
        [OperationContract] void AddComment(AbstractUserContext userContext, string folderId, Comment comment);
        [OperationContract] void AddQuickComment(AbstractUserContext userContext, string folderId, string description);
        [OperationContract] void AddDocumentComment(AbstractUserContext userContext, string folderId, Comment comment, FileData file);
    }
}
