using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Comment
{
    /// <summary>The client of the CommentService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class CommentServiceClient : ServiceClient<ICommentService>
    {
        public void AddComment(AbstractUserContext userContext, string folderId, Comment comment) { Call(s => s.AddComment(userContext, folderId, comment)); }
        public void AddQuickComment(AbstractUserContext userContext, string folderId, string description) { Call(s => s.AddQuickComment(userContext, folderId, description)); }
        public void AddDocumentComment(AbstractUserContext userContext, string folderId, Comment comment, FileData file) { Call(s => s.AddDocumentComment(userContext, folderId, comment, file)); }
    }
}
