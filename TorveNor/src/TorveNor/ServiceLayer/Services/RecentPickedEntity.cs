using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services
{
    /// <summary>An entity an account last picked in an entity picker, and when.</summary>
    [ORMEntity("recent_picked_entity")]
    public class RecentPickedEntity : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField("account_id")]
        public string AccountId { get; set; }

        [ORMField("entity_id")]
        public string EntityId { get; set; }

        [ORMField("picked_date")]
        public DateTime PickedDate { get; set; }
    }
}
