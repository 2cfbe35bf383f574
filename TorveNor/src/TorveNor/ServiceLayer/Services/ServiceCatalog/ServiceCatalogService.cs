/*
 * Reads and stores service catalog items through one ORM object shared by all calls of this
 * single-instance service; each method makes exactly one ORM call.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    /// <summary>The folders' service catalog items, kept through the ORM (table service_catalog_item).</summary>
    [AutoRegisterService("ServiceCatalogService", typeof(IServiceCatalogService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ServiceCatalogService : IServiceCatalogService
    {
        /// <summary>
        /// Created once with the service and reused by every method.
        /// </summary>
        private readonly ORM<ServiceCatalogItem> items = new ORM<ServiceCatalogItem>();

        [RegisterUser]
        public ServiceCatalogItem GetByID(AbstractUserContext userContext, string id)
        {
            return items.Fetch(id);
        }

        [RegisterUser]
        public void Save(AbstractUserContext userContext, ServiceCatalogItem item)
        {
            // The item is stored as given, with no check of its fields.
            items.Store(item);
        }

        [RegisterUser]
        public ServiceCatalogItem[] GetServiceCatalogItemsByFolderId(AbstractUserContext userContext, string folderId)
        {
            // Items are matched on column entity_folder_id; they come back in whatever order the
            // ORM returns them.
            return items.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true);
        }
    }
}
