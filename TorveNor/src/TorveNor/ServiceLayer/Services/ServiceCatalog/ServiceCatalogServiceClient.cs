/*
 * Client proxy that forwards catalog lookups by id, saves and per-folder listings to the remote
 * service. It passes the user context and the item through unchanged.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    public class ServiceCatalogServiceClient : ServiceClient<IServiceCatalogService>
    {
        public ServiceCatalogItem GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        public void Save(AbstractUserContext userContext, ServiceCatalogItem item) { Call(s => s.Save(userContext, item)); }
        public ServiceCatalogItem[] GetServiceCatalogItemsByFolderId(AbstractUserContext userContext, string folderId) { return Call(s => s.GetServiceCatalogItemsByFolderId(userContext, folderId)); }
    }
}
