/*
 * ORM-mapped row of table entity_tag that ties one tag text to an entity by its id and type name;
 * each row holds one tag and is keyed by its string Id.
 */
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Tagging
{
    /// <summary>A tag put on an entity (table entity_tag).</summary>
    [ORMEntity("entity_tag")]
    public class EntityTag : BaseORMEntity
    {
        [ORMPrimaryKeyField("id")]
        public string Id { get; set; }
        [ORMField("entity_id")]
        public string EntityId { get; set; }
        [ORMField("entity_type_name")]
        public string EntityTypeName { get; set; }
        [ORMField("tag")]
        public string Tag { get; set; }
    }
}
