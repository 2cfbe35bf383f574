using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    /// <summary>An item of a folder's service catalog.</summary>
    [ORMEntity("service_catalog_item")]
    [DataContract]
    public class ServiceCatalogItem : BaseORMEntity
    {
        [ORMPrimaryKeyField("service_catalog_item_id")]
        [DataMember] public string ID { get; set; }

        /// <summary>Its place in the catalog.</summary>
        [ORMField("catalog_item_order")]
        [DataMember] public int CatalogItemOrder { get; set; }

        /// <summary>The folder whose catalog holds it.</summary>
        [ORMField("entity_folder_id")]
        [DataMember] public string EntityFolderID { get; set; }
    }
}
