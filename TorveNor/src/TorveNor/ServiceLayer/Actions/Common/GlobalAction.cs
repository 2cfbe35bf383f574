using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>An action offered everywhere in the portal (table global_action), by the kind of action it is.</summary>
    [ORMEntity("global_action")]
    public class GlobalAction : BaseORMEntity
    {
        [ORMPrimaryKeyField("action_unique_name")]
        public string ActionUniqueName { get; set; }
        [ORMField("name")]
        public string Name { get; set; }
        [ORMField("category")]
        public string Category { get; set; }
        [ORMField("action_type")]
        public EntityActionType ActionType { get; set; }
    }
}
