namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>What a relation points to.</summary>
    public enum RelationType
    {
        Account,
        Group
    }
}
