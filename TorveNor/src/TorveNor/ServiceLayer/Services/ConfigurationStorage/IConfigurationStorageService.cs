/*
 * Declares the WCF contract through which clients read stored element registrations, their
 * definitions as bytes, thumbnails and previews, and the folder tree of elements. Single lookups
 * take an element or folder id. The query calls take a BaseElementRegistrationFilter such as
 * ElementTypeFilter or IntersectFilter, whose Matches decides for each registration. Every
 * operation takes the caller's AbstractUserContext first.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>The stored elements (flows, forms...) and their definitions.</summary>
    [ServiceContract]
    public interface IConfigurationStorageService
    {
        /// <summary>
        /// Returns the registration record of the element, while GetConfigurationData returns its
        /// stored definition as raw bytes, so a caller needing both makes two calls.
        /// </summary>
        [OperationContract] ElementRegistration GetByID(AbstractUserContext userContext, string id);
        [OperationContract] byte[] GetConfigurationData(AbstractUserContext userContext, string id);
        /// <summary>
        /// FolderService.GetFolderViewData calls this on the service instance with a null filter
        /// and keeps only the Page registrations of the result, in name order, as the folder's
        /// pages.
        /// </summary>
        [OperationContract] ElementRegistration[] FindConfigurationsInFolderByQuery(AbstractUserContext userContext, string folderId, BaseElementRegistrationFilter filter);
        [OperationContract] Folder.Folder[] FindRootFoldersWithConfigurationsByQuery(AbstractUserContext userContext, BaseElementRegistrationFilter filter);
        /// <summary>
        /// Takes several folder ids at once, along with an ElementType list and a filter, where
        /// GetSubElementsForTree takes a single folder.
        /// </summary>
        [OperationContract] ElementForTree[] GetElementsForTree(AbstractUserContext userContext, string[] folderIds, bool includeEmptyFolders, bool withChildren, ElementType[] types, BaseElementRegistrationFilter filter);
        [OperationContract] ElementForTree[] GetSubElementsForTree(AbstractUserContext userContext, string folderId, bool includeEmptyFolders, ElementType[] types, BaseElementRegistrationFilter filter);
        [OperationContract] byte[] GetAnyConfigurationData(AbstractUserContext userContext, string configurationId);
        [OperationContract] UserCustomPageInfo[] GetUserCustomPages(AbstractUserContext userContext);
        [OperationContract] byte[] GetThumbnail(AbstractUserContext userContext, string entityId);
        [OperationContract] byte[] GetPreviewImage(AbstractUserContext userContext, string entityId);
        [OperationContract] DesignerFolderItem[] GetDesignerItems(AbstractUserContext userContext, string folderId);
        [OperationContract] ElementRegistration[] FindConfigurationsInFolderByName(AbstractUserContext userContext, string folderId, string name);
        [OperationContract] ElementInputTypeDescription GetElementInputTypeDescription(AbstractUserContext userContext, string id);
        [OperationContract] ElementOutputTypeDescription[] GetElementOutputTypeDescription(AbstractUserContext userContext, string id);
    }
}
