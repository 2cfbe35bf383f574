/*
 * Pairs an entity id with an entity type name; the parameterless constructor leaves both null
 * until the properties are set.
 */
using TorveNor.ServiceLayer;
namespace Welnotec.Components
{
    public class EntityActionData
    {
        public EntityActionData(string entityId, string entityTypeName)
        {
            EntityId = entityId;
            EntityTypeName = entityTypeName;
        }

        public EntityActionData()
        {            
        }     
        public string EntityId { get; set; }
        public string EntityTypeName { get; set; }
    }
}
