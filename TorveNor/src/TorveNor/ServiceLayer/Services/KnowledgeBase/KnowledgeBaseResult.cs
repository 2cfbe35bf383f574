using System;
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.KnowledgeBase
{
    /// <summary>An item of a knowledge base folder: a document or a comment posted there.</summary>
    [DataContract]
    public class KnowledgeBaseResult
    {
        [DataMember] public string ItemId { get; set; }
        /// <summary>"Document" or "Comment".</summary>
        [DataMember] public string ItemType { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string PostedBy { get; set; }
        [DataMember] public DateTime PostedOn { get; set; }
        [DataMember] public string FolderId { get; set; }
    }
}
