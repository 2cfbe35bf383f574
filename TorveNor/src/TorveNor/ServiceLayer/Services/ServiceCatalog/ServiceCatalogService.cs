using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    /// <summary>The service catalogs' items (<see cref="ServiceCatalogItem"/>), through the ORM.</summary>
    [AutoRegisterService("ServiceCatalogService", typeof(IServiceCatalogService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ServiceCatalogService : IServiceCatalogService
    {
        private readonly ORM<ServiceCatalogItem> items = new ORM<ServiceCatalogItem>();

        public ServiceCatalogItem GetByID(AbstractUserContext userContext, string id)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return items.Fetch(id);
        }

        public void Save(AbstractUserContext userContext, ServiceCatalogItem item)
        {
            AccountService.Instance.CheckUserContext(userContext);
            items.Store(item);
        }
    }
}
