using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    /// <summary>An item of a service catalog; CatalogItemOrder is its place in the catalog.</summary>
    [ORMEntity("service_catalog_item")]
    [DataContract]
    public class ServiceCatalogItem : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }
        [ORMField("catalog_item_order")]
        [DataMember] public int CatalogItemOrder { get; set; }
    }
}
