/*
 * Maps a row of the document table to an ORM entity that is also a WCF data contract: each
 * ORMField attribute names a column, and DataMember marks what travels to clients. DocumentService
 * fills, stores and reads these records.
 */
using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Document
{
    /// <summary>A file kept in a folder, with its title and description.</summary>
    [ORMEntity("document")]
    [DataContract]
    public class Document : BaseORMEntity
    {
        /// <summary>
        /// The key for ORM Fetch by id and for Store, which writes over the row with the same id;
        /// DocumentService fills it with a new GUID string when none is given.
        /// </summary>
        [ORMPrimaryKeyField("document_id")]
        [DataMember] public string DocumentID { get; set; }

        [ORMField("entity_folder_id")]
        [DataMember] public string EntityFolderID { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }

        [ORMField("entity_description")]
        [DataMember] public string EntityDescription { get; set; }

        [ORMField("document_file_name")]
        [DataMember] public string DocumentFileName { get; set; }

        [ORMField("document_type")]
        [DataMember] public string DocumentType { get; set; }

        /// <summary>
        /// Contents carries no DataMember, so the file bytes stay out of a Document sent to
        /// clients; the document lists carry no bytes, which come through GetDocumentData instead.
        /// </summary>
        [ORMField("contents")]
        public byte[] Contents { get; set; }

        [ORMField("created_by")]
        [DataMember] public string CreatedBy { get; set; }

        [ORMField("created_on_date")]
        [DataMember] public DateTime CreatedOnDate { get; set; }

        /// <summary>
        /// Hidden documents are left out of GetDocumentsByFolderId, though GetDocumentData still
        /// serves them by id.
        /// </summary>
        [ORMField("hidden")]
        [DataMember] public bool Hidden { get; set; }

        /// <summary>A document is named by its entity name.</summary>
        public string DocumentName { get { return EntityName; } set { EntityName = value; } }
    }
}
