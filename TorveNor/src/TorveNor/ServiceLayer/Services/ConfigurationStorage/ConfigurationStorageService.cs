/*
 * Serves element registrations and the folder tree from two ORMs. InFolder and SubFolders fetch
 * the rows of one folder by entity_folder_id, with a null folderId meaning the root, and then
 * filter in memory. HasElements recurses through visible sub-folders to decide whether a folder
 * holds any matching registration. The tree methods build ElementForTree lists, folders first.
 * Public reads call AccountService's CheckUserContext directly or through GetByID. Type
 * descriptions expand composite data types into their writable members, one level deep.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Utilities.Data;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>
    /// The element registrations kept through the ORM, by id and by folder; an element picker sees a folder's sub-folders
    /// and the registrations of the asked types that its filter offers.
    /// </summary>
    [AutoRegisterService("ConfigurationStorageService", typeof(IConfigurationStorageService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ConfigurationStorageService : IConfigurationStorageService
    {
        /// <summary>
        /// The single service object.
        /// </summary>
        public static readonly ConfigurationStorageService Instance = new ConfigurationStorageService();
        private readonly ORM<ElementRegistration> registrations = new ORM<ElementRegistration>();
        private readonly ORM<Folder.Folder> folders = new ORM<Folder.Folder>();

        [RegisterUser]
        public ElementRegistration GetByID(AbstractUserContext userContext, string id)
        {
            // Every id-based read goes through here, so this check covers them too.
            AccountService.Instance.CheckUserContext(userContext);
            // Callers treat a null result as no such registration.
            return registrations.Fetch(id);
        }

        [RegisterUser]
        public byte[] GetConfigurationData(AbstractUserContext userContext, string id)
        {
            ElementRegistration registration = GetByID(userContext, id);
            // An unknown id throws here, while GetThumbnail and GetPreviewImage return null
            // instead.
            if (registration == null)
                throw new ArgumentException(string.Format("no element is stored as '{0}'", id));
            return registration.GetData(false);
        }

        private ElementRegistration[] InFolder(string folderId, ElementType[] types, BaseElementRegistrationFilter filter)
        {
            // A null folderId becomes an IsNull condition so root items match. A null types array
            // allows every type, and a null filter allows every row. For example, types {T} with
            // filter null keeps only the folder's registrations of type T.
            return registrations.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", folderId == null ? QueryMatchType.IsNull : QueryMatchType.Equals, folderId == null ? (object)true : folderId) }, false, true)
                .Where(r => (types == null || types.Contains(r.ElementType)) && (filter == null || filter.Matches(r))).ToArray();
        }

        private Folder.Folder[] SubFolders(string folderId)
        {
            // Only folders with ShowInTree set are returned, ordered by name. Hidden folders and
            // everything under them are never searched by HasElements or listed in trees.
            return folders.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", folderId == null ? QueryMatchType.IsNull : QueryMatchType.Equals, folderId == null ? (object)true : folderId) }, false, true)
                .Where(f => f.ShowInTree).OrderBy(f => f.EntityName).ToArray();
        }

        [RegisterUser]
        public ElementRegistration[] FindConfigurationsInFolderByQuery(AbstractUserContext userContext, string folderId, BaseElementRegistrationFilter filter)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return InFolder(folderId, null, filter);
        }

        /// <summary>The root folders under which (at any depth) a registration the filter offers is kept.</summary>
        [RegisterUser]
        public Folder.Folder[] FindRootFoldersWithConfigurationsByQuery(AbstractUserContext userContext, BaseElementRegistrationFilter filter)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Roots are the visible folders with no parent. Each is kept when a registration the
            // filter offers is found at any depth, with any type allowed.
            return SubFolders(null).Where(root => HasElements(root.FolderID, null, filter)).ToArray();
        }

        private bool HasElements(string folderId, ElementType[] types, BaseElementRegistrationFilter filter)
        {
            // Searches depth-first and stops at the first match, querying once per folder visited.
            // For example, root A holds nothing and its child B holds one match: InFolder(A) is
            // empty, SubFolders(A) is [B], and HasElements(B) is true, so A counts.
            return InFolder(folderId, types, filter).Length > 0 || SubFolders(folderId).Any(f => HasElements(f.FolderID, types, filter));
        }

        [RegisterUser]
        public ElementForTree[] GetElementsForTree(AbstractUserContext userContext, string[] folderIds, bool includeEmptyFolders, bool withChildren, ElementType[] types, BaseElementRegistrationFilter filter)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // A null folderIds gives an empty result, and ids with no folder are skipped. Folders
            // are fetched by id, so they come in the given order whether or not ShowInTree is set.
            // withChildren adds only one level, whose entries have empty Children.
            return (folderIds ?? new string[0]).Select(id => folders.Fetch(id)).Where(f => f != null && (includeEmptyFolders || HasElements(f.FolderID, types, filter)))
                .Select(f => new ElementForTree { Id = f.FolderID, Name = f.EntityName, Children = withChildren ? SubElements(f.FolderID, includeEmptyFolders, types, filter) : new ElementForTree[0] }).ToArray();
        }

        [RegisterUser]
        public ElementForTree[] GetSubElementsForTree(AbstractUserContext userContext, string folderId, bool includeEmptyFolders, ElementType[] types, BaseElementRegistrationFilter filter)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return SubElements(folderId, includeEmptyFolders, types, filter);
        }

        private ElementForTree[] SubElements(string folderId, bool includeEmptyFolders, ElementType[] types, BaseElementRegistrationFilter filter)
        {
            // Visible sub-folders come first in name order, then the folder's registrations by
            // name. Each sub-folder's Children stays empty, so a caller expands it with another
            // GetSubElementsForTree call. Folders without matching content are dropped unless
            // includeEmptyFolders is set.
            return SubFolders(folderId).Where(f => includeEmptyFolders || HasElements(f.FolderID, types, filter))
                .Select(f => new ElementForTree { Id = f.FolderID, Name = f.EntityName, Children = new ElementForTree[0] })
                .Concat(InFolder(folderId, types, filter).OrderBy(r => r.EntityName).Select(r => new ElementForTree { Id = r.ComponentRegistrationId, Name = r.EntityName, IsElement = true, Children = new ElementForTree[0] }))
                .ToArray();
        }

        /// <summary>The definition of any stored element, whatever its folder.</summary>
        [RegisterUser]
        public byte[] GetAnyConfigurationData(AbstractUserContext userContext, string configurationId)
        {
            // Same check, result and exception for an unknown id as GetConfigurationData.
            return GetConfigurationData(userContext, configurationId);
        }

        /// <summary>The user's own copies of pages; this build keeps none (pages are not copied per user).</summary>
        [RegisterUser]
        public UserCustomPageInfo[] GetUserCustomPages(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Always an empty array once the context check passes.
            return new UserCustomPageInfo[0];
        }

        [RegisterUser]
        public byte[] GetThumbnail(AbstractUserContext userContext, string entityId)
        {
            ElementRegistration registration = GetByID(userContext, entityId);
            // Null both for an unknown id and for a registration without a thumbnail.
            return registration == null ? null : registration.Thumbnail;
        }

        [RegisterUser]
        public byte[] GetPreviewImage(AbstractUserContext userContext, string entityId)
        {
            ElementRegistration registration = GetByID(userContext, entityId);
            return registration == null ? null : registration.PreviewImage;
        }

        /// <summary>The elements kept in the folder, with their kinds, tags and dates, for the designer folder view.</summary>
        [RegisterUser]
        public DesignerFolderItem[] GetDesignerItems(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // No type or filter limits this list.
            return InFolder(folderId, null, null).Select(r => new DesignerFolderItem {
                Id = r.ComponentRegistrationId, Name = r.EntityName, DisplayType = r.ElementType.ToString(),
                ElementType = new[] { r.ElementType }.Concat(r.ElementAttribute ?? new ElementType[0]).Select(t => t.ToString()).Distinct().ToArray(),
                HasThumbnail = r.Thumbnail != null && r.Thumbnail.Length > 0,
                Tags = Tagging.TaggingService.Instance.GetTags(userContext, r.ComponentRegistrationId, typeof(ElementRegistration).FullName),
                CreatedOn = r.CreatedOnDate, ModifiedOn = r.ModifiedDate }).ToArray();
        }

        /// <summary>The registrations of the folder with the name.</summary>
        [RegisterUser]
        public ElementRegistration[] FindConfigurationsInFolderByName(AbstractUserContext userContext, string folderId, string name)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // An exact, case-sensitive match; every registration with that name is returned.
            return InFolder(folderId, null, null).Where(r => r.EntityName == name).ToArray();
        }

        /// <summary>Each data as an API caller gives it: a composite type with its members.</summary>
        private static TypeDescription[] Describe(DataDescription[] data)
        {
            // A null data array gives an empty array.
            return (data ?? new DataDescription[0]).Select(d => {
                // A data item without a type gets no native type and, failing the test below, is
                // treated as simple with no child nodes.
                Type native = d.Type == null ? null : d.Type.GetNativeType();
                // Complex when the type passes the type test on this line or its native type is
                // composite. Only then are its writable members listed as ChildNodes, and those
                // members are not expanded further.
                bool complex = d.Type is DecisionsDefinedType || (native != null && DataUtilities.IsComposite(native));
                return new TypeDescription { ParentNode = d, IsComplexType = complex, ChildNodes = complex ? DataUtilities.GetDataDescriptionsForType(d.Type, DataDescriptionType.Writable) : new DataDescription[0] };
            }).ToArray();
        }

        /// <summary>The element's inputs with their types' members.</summary>
        [RegisterUser]
        public ElementInputTypeDescription GetElementInputTypeDescription(AbstractUserContext userContext, string id)
        {
            ElementRegistration registration = GetByID(userContext, id);
            // Null for an unknown id rather than an exception.
            return registration == null ? null : new ElementInputTypeDescription { TypeDescription = Describe(registration.InputData) };
        }

        /// <summary>The element's outcome paths, each with its data and their types' members.</summary>
        [RegisterUser]
        public ElementOutputTypeDescription[] GetElementOutputTypeDescription(AbstractUserContext userContext, string id)
        {
            ElementRegistration registration = GetByID(userContext, id);
            // Null for an unknown id, and an empty array when the registration has no outcome
            // data. Otherwise there is one entry per outcome path, in stored order.
            return registration == null ? null : (registration.OutcomeData ?? new OutcomeScenarioData[0])
                .Select(o => new ElementOutputTypeDescription { PathName = o.ExitPointName, TypeDescriptions = Describe(o.OutputData) }).ToArray();
        }

        public ElementRegistration FindConfigurationInFolderByNameAndClassName(AbstractUserContext userContext, string folderId, string name, string className)
        {
            // All three columns are matched by the query itself. The first row is returned, or
            // null when none matches.
            return registrations.Fetch(new WhereCondition[] {
                new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId),
                new FieldWhereCondition("entity_name", QueryMatchType.Equals, name),
                new FieldWhereCondition("class_name", QueryMatchType.Equals, className) }, false, true).FirstOrDefault();
        }

        public void Save(AbstractUserContext userContext, ElementRegistration element)
        {
            // Only a missing or empty id is filled in; a given id is kept as it is.
            if (string.IsNullOrEmpty(element.ComponentRegistrationId)) element.ComponentRegistrationId = Guid.NewGuid().ToString();
            registrations.Store(element);
        }
    }
}
