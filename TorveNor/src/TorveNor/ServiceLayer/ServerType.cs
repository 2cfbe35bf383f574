namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// How the server hosts its instances.
    /// </summary>
    public enum ServerType
    {
        ServiceHost,
        ControlAndHostInstance,
        InterprocessProcessing,
        Hosted,
        Multi
    }
}
