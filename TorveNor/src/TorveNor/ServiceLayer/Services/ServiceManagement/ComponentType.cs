namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>What a module's Silverlight component is registered as.</summary>
    public enum ComponentType
    {
        ExecutableActivity,
        Flow
    }
}
