namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>How an action runs on several selected entities: not at all, or on each of them.</summary>
    public enum GroupActionStrategyType
    {
        NotGroupAction,
        EachEntity
    }
}
