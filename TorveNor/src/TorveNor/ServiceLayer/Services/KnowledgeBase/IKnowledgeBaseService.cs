/*
 * WCF contract for a folder's knowledge base: one operation lists its items, the other narrows
 * that list by text, poster, item types and posting dates.
 */
using System;
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.KnowledgeBase
{
    [ServiceContract]
    public interface IKnowledgeBaseService
    {
        [OperationContract] KnowledgeBaseResult[] GetKnowledgeBaseItemsByFolder(AbstractUserContext userContext, string folderId);
        [OperationContract] KnowledgeBaseResult[] SearchKnowledeBaseItemsByType(AbstractUserContext userContext, string searchString, string postedBy, string[] kbTypes, DateTime? from, DateTime? to, string folderId);
    }
}
