namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// The header row (table entity_header_data) that every stored entity has, by its id.
    /// </summary>
    [ORMEntity]
    public class EntityHeaderData : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string Id { get; set; }
    }
}
