/*
 * Builds knowledge-base results from two ORM queries on the same folder, documents and comments,
 * mapping both onto KnowledgeBaseResult with ItemType "Document" or "Comment". The search
 * operation reuses the folder listing and filters it in memory, so both keep the same visibility
 * rules and newest-first order, and CheckUserContext runs inside the listing call.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.KnowledgeBase
{
    /// <summary>The knowledge base: the documents and comments posted in a folder, newest first, searched by text, poster, type and date.</summary>
    [AutoRegisterService("KnowledgeBaseService", typeof(IKnowledgeBaseService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class KnowledgeBaseService : IKnowledgeBaseService
    {
        public static readonly KnowledgeBaseService Instance = new KnowledgeBaseService();

        private static WhereCondition[] InFolder(string folderId)
        {
            // Both queries match entity_folder_id exactly, so items come from the folder itself,
            // not from its subfolders.
            return new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) };
        }

        [RegisterUser]
        public KnowledgeBaseResult[] GetKnowledgeBaseItemsByFolder(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Hidden items are dropped, and comments with a DocumentId are left out, keeping only
            // comments not tied to a document; both lists are then merged and sorted by PostedOn,
            // newest first.
            return new ORM<Document.Document>().Fetch(InFolder(folderId), false, true).Where(d => !d.Hidden)
                .Select(d => new KnowledgeBaseResult { ItemId = d.DocumentID, ItemType = "Document", Title = d.EntityName, Description = d.EntityDescription, PostedBy = d.CreatedBy, PostedOn = d.CreatedOnDate, FolderId = folderId })
                .Concat(new ORM<Comment.Comment>().Fetch(InFolder(folderId), false, true).Where(c => !c.Hidden && c.DocumentId == null)
                .Select(c => new KnowledgeBaseResult { ItemId = c.CommentId, ItemType = "Comment", Title = c.EntityName, Description = c.EntityDescription, PostedBy = c.CreatedBy, PostedOn = c.CreatedOnDate, FolderId = folderId }))
                .OrderByDescending(r => r.PostedOn).ToArray();
        }

        [RegisterUser]
        public KnowledgeBaseResult[] SearchKnowledeBaseItemsByType(AbstractUserContext userContext, string searchString, string postedBy, string[] kbTypes, DateTime? from, DateTime? to, string folderId)
        {
            // A null or empty searchString matches everything; otherwise it is a case-insensitive
            // substring test where a null text counts as empty. Example: "plan" matches Title "Q3
            // Planning" but not a null Title with Description "road map".
            Func<string, bool> matches = text => string.IsNullOrEmpty(searchString) || (text ?? "").IndexOf(searchString, StringComparison.OrdinalIgnoreCase) >= 0;
            // Each filter is skipped when its argument is null or empty; postedBy compares
            // case-insensitively, kbTypes compares ItemType exactly (so "document" matches
            // nothing), and from and to are inclusive bounds on PostedOn.
            return GetKnowledgeBaseItemsByFolder(userContext, folderId).Where(r => (matches(r.Title) || matches(r.Description))
                && (string.IsNullOrEmpty(postedBy) || string.Equals(r.PostedBy, postedBy, StringComparison.OrdinalIgnoreCase))
                && (kbTypes == null || kbTypes.Length == 0 || kbTypes.Contains(r.ItemType))
                && (from == null || r.PostedOn >= from) && (to == null || r.PostedOn <= to)).ToArray();
        }
    }
}
