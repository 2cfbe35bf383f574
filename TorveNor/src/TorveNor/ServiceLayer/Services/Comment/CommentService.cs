/*
 * Stores comments through the ORM. AddComment stamps each one with a new id, the folder, the
 * current account's email and the local time, then stores it. AddQuickComment and
 * AddDocumentComment build a comment and end in AddComment; the document form first adds the file
 * as a folder document and keeps that document's id on the comment.
 */
using System;
using System.ServiceModel;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Comment
{
    /// <summary>The comments on folders, kept through the ORM (table comment); a document comment's file is a document of the folder.</summary>
    [AutoRegisterService("CommentService", typeof(ICommentService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CommentService : ICommentService
    {
        public static readonly CommentService Instance = new CommentService();

        private readonly ORM<Comment> comments = new ORM<Comment>();

        [RegisterUser]
        public void AddComment(AbstractUserContext userContext, string folderId, Comment comment)
        {
            // Any id the caller sent is replaced, so each call stores a new comment.
            comment.CommentId = Guid.NewGuid().ToString();
            comment.EntityFolderID = folderId;
            // The creator comes from the user context, not from the comment passed in.
            comment.CreatedBy = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress;
            comment.CreatedOnDate = DateTime.Now;
            comments.Store(comment);
        }

        [RegisterUser]
        public void AddQuickComment(AbstractUserContext userContext, string folderId, string description)
        {
            // The quick comment carries only a description; its name stays null.
            AddComment(userContext, folderId, new Comment() { CommentDescription = description });
        }

        [RegisterUser]
        public void AddDocumentComment(AbstractUserContext userContext, string folderId, Comment comment, FileData file)
        {
            // The document is added first so its id can be kept on the comment. If storing the
            // comment then throws, the document remains.
            comment.DocumentId = DocumentService.Instance.AddDocument(userContext, folderId,
                new TitleDescriptionAndFile() { Title = comment.CommentName, Description = comment.CommentDescription, File = file });
            AddComment(userContext, folderId, comment);
        }
    }
}
