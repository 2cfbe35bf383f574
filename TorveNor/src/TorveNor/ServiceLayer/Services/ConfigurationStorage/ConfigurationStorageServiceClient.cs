/*
 * Typed client for IConfigurationStorageService: each method forwards its arguments through the
 * inherited Call to the service operation of the same name and returns its result. Element
 * definitions, folder trees, images and type descriptions are all read this way.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>The client of the ConfigurationStorageService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ConfigurationStorageServiceClient : ServiceClient<IConfigurationStorageService>
    {
        public ElementRegistration GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        /// <summary>
        /// On the service side an unknown id throws ArgumentException, whereas GetThumbnail and
        /// GetPreviewImage yield null.
        /// </summary>
        public byte[] GetConfigurationData(AbstractUserContext userContext, string id) { return Call(s => s.GetConfigurationData(userContext, id)); }
        public ElementRegistration[] FindConfigurationsInFolderByQuery(AbstractUserContext userContext, string folderId, BaseElementRegistrationFilter filter) { return Call(s => s.FindConfigurationsInFolderByQuery(userContext, folderId, filter)); }
        /// <summary>
        /// Returns only root folders that hold a matching registration at some depth.
        /// </summary>
        public Folder.Folder[] FindRootFoldersWithConfigurationsByQuery(AbstractUserContext userContext, BaseElementRegistrationFilter filter) { return Call(s => s.FindRootFoldersWithConfigurationsByQuery(userContext, filter)); }
        /// <summary>
        /// withChildren adds a single level; deeper levels come from GetSubElementsForTree.
        /// </summary>
        public ElementForTree[] GetElementsForTree(AbstractUserContext userContext, string[] folderIds, bool includeEmptyFolders, bool withChildren, ElementType[] types, BaseElementRegistrationFilter filter) { return Call(s => s.GetElementsForTree(userContext, folderIds, includeEmptyFolders, withChildren, types, filter)); }
        public ElementForTree[] GetSubElementsForTree(AbstractUserContext userContext, string folderId, bool includeEmptyFolders, ElementType[] types, BaseElementRegistrationFilter filter) { return Call(s => s.GetSubElementsForTree(userContext, folderId, includeEmptyFolders, types, filter)); }
        /// <summary>
        /// Reaches the same service logic as GetConfigurationData.
        /// </summary>
        public byte[] GetAnyConfigurationData(AbstractUserContext userContext, string configurationId) { return Call(s => s.GetAnyConfigurationData(userContext, configurationId)); }
        /// <summary>
        /// The service always returns an empty array here.
        /// </summary>
        public UserCustomPageInfo[] GetUserCustomPages(AbstractUserContext userContext) { return Call(s => s.GetUserCustomPages(userContext)); }
        public byte[] GetThumbnail(AbstractUserContext userContext, string entityId) { return Call(s => s.GetThumbnail(userContext, entityId)); }
        public byte[] GetPreviewImage(AbstractUserContext userContext, string entityId) { return Call(s => s.GetPreviewImage(userContext, entityId)); }
        public ElementRegistration[] FindConfigurationsInFolderByName(AbstractUserContext userContext, string folderId, string name) { return Call(s => s.FindConfigurationsInFolderByName(userContext, folderId, name)); }
        /// <summary>
        /// The service returns null for an unknown id.
        /// </summary>
        public ElementInputTypeDescription GetElementInputTypeDescription(AbstractUserContext userContext, string id) { return Call(s => s.GetElementInputTypeDescription(userContext, id)); }
        /// <summary>
        /// Null for an unknown id, and an empty array when no outcome data is stored.
        /// </summary>
        public ElementOutputTypeDescription[] GetElementOutputTypeDescription(AbstractUserContext userContext, string id) { return Call(s => s.GetElementOutputTypeDescription(userContext, id)); }
        /// <summary>
        /// Lists every registration in the folder, with no type or filter limit.
        /// </summary>
        public DesignerFolderItem[] GetDesignerItems(AbstractUserContext userContext, string folderId) { return Call(s => s.GetDesignerItems(userContext, folderId)); }
    }
}
