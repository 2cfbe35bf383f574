namespace TorveNor.Design.ConfigurationStorage.DataGraph
{
    /// <summary>Whether objects read by <see cref="ObjectGraphSerializer"/> have their references to stored elements refreshed.</summary>
    public enum ReferenceUpdatePolicy
    {
        NeverUpdate
    }
}
