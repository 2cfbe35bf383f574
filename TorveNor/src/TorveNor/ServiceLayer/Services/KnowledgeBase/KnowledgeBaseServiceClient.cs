using System;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.KnowledgeBase
{
    /// <summary>The client of the KnowledgeBaseService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class KnowledgeBaseServiceClient : ServiceClient<IKnowledgeBaseService>
    {
        public KnowledgeBaseResult[] GetKnowledgeBaseItemsByFolder(AbstractUserContext userContext, string folderId) { return Call(s => s.GetKnowledgeBaseItemsByFolder(userContext, folderId)); }
        public KnowledgeBaseResult[] SearchKnowledeBaseItemsByType(AbstractUserContext userContext, string searchString, string postedBy, string[] kbTypes, DateTime? from, DateTime? to, string folderId) { return Call(s => s.SearchKnowledeBaseItemsByType(userContext, searchString, postedBy, kbTypes, from, to, folderId)); }
    }
}
