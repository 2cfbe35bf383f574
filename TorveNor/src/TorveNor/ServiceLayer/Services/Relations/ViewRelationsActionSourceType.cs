namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>What the portal's view-relations tree starts from.</summary>
    public enum ViewRelationsActionSourceType
    {
        Account,
        Group,
        RelationInfo
    }
}
