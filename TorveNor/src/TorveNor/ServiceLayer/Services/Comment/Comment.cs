/*
 * ORM entity for the comment table. Each stored property maps to one column and is a DataMember
 * for WCF. CommentName and CommentDescription carry neither attribute, so they are neither stored
 * nor serialized; they read and write EntityName and EntityDescription.
 */
using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Comment
{
    /// <summary>A comment on a folder. CommentName and CommentDescription are its entity name and description.</summary>
    [ORMEntity("comment")]
    [DataContract]
    public class Comment : BaseORMEntity
    {
        /// <summary>
        /// CommentService.AddComment always overwrites this with a new Guid.
        /// </summary>
        [ORMPrimaryKeyField("comment_id")]
        [DataMember] public string CommentId { get; set; }

        [ORMField("entity_folder_id")]
        [DataMember] public string EntityFolderID { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }

        [ORMField("entity_description")]
        [DataMember] public string EntityDescription { get; set; }

        /// <summary>The document attached to a document comment.</summary>
        [ORMField("document_id")]
        [DataMember] public string DocumentId { get; set; }

        [ORMField("created_by")]
        [DataMember] public string CreatedBy { get; set; }

        /// <summary>
        /// AddComment sets this from DateTime.Now, which is local server time.
        /// </summary>
        [ORMField("created_on_date")]
        [DataMember] public DateTime CreatedOnDate { get; set; }

        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }

        [ORMField("comment_type")]
        [DataMember] public CommentType Type { get; set; }

        /// <summary>
        /// Pure alias: setting CommentName changes EntityName and so what is stored.
        /// </summary>
        public string CommentName { get { return EntityName; } set { EntityName = value; } }

        public string CommentDescription { get { return EntityDescription; } set { EntityDescription = value; } }
    }
}
