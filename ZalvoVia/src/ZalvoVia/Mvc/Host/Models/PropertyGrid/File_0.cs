/*
 * Plain data holders with no logic of their own, where each property only reads or writes its
 * private backing field. EntityPickerContentModel is a DataContract type, so only the members
 * marked DataMember take part in serialization. SelectElementRegistrationTreeModel groups entity
 * type infos, picker settings, filter strings and a session id. FolderInfoData describes one
 * folder entry through public fields.
 */
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using System.Runtime.Serialization;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid
{
    /// <summary>
    /// DataContract serialization is opt-in, so a property without DataMember is neither written
    /// nor read.
    /// </summary>
    [DataContract]
    public class EntityPickerContentModel
    {
        private string rootFolderId;
        private ElementType[] elementTypes;
        private EntityTypeInfo[] entityTypeInfos;
        private string editingContextId;
        private string sessionId;

        [DataMember]
        public string RootFolderId
        {
            get { return rootFolderId; }
            set { rootFolderId = value; }
        }


        [DataMember]
        public ElementType[] ElementTypes
        {
            get { return elementTypes; }
            set { elementTypes = value; }
        }

        [DataMember]
        public EntityTypeInfo[] EntityTypeInfos
        {
            get { return entityTypeInfos; }
            set { entityTypeInfos = value; }
        }

        [DataMember]
        public string EditingContextID
        {
            get { return editingContextId; }
            set { editingContextId = value; }
        }

        /// <summary>
        /// SessionID has no DataMember attribute, so a serialized instance leaves it out and a
        /// deserialized one has it null.
        /// </summary>
        public string SessionID
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
    }

    public class SelectElementRegistrationTreeModel
    {
        /// <summary>
        /// This is a public field rather than a property, unlike the other members of this class.
        /// </summary>
        public bool IsForMultiEntityActionHandler;

        private EntityTypeInfo[] entityTypeInfos;
        private EntityPickerSettings settings;
        private string[] filters;
        private string sessionId;

        public EntityTypeInfo[] EntityTypeInfos
        {
            get { return entityTypeInfos; }
            set { entityTypeInfos = value; }
        }

        public EntityPickerSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public string[] Filters
        {
            get { return filters; }
            set { filters = value; }
        }

        public string SessionID
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
    }

    /// <summary>
    /// The folder id, name, header and display flags are all public fields, so callers set them
    /// directly with no validation.
    /// </summary>
    public class FolderInfoData
    {
        public string FolderId;
        public string FolderName;
        public bool HasSubFolders;
        public bool IsFavourite;
        public EntityHeaderData EntityHeader;
        public bool IsSelected;
        public bool IsFake;
        public bool IsExpanded;
    }
}
