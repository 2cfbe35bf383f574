namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// How the server hosts its instances. ControlAndHostInstance is the callers' other spelling of ServiceHost
    /// (the host instance with its control instance beside it).
    /// </summary>
    public enum ServerType
    {
        ServiceHost,
        ControlAndHostInstance = ServiceHost,
        InterprocessProcessing,
        Hosted,
        Multi
    }
}
