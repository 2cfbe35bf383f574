namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// The type of a server instance. HostInstance and UnmanagedInstance are the callers' other
    /// spellings of Host and Unmanaged.
    /// </summary>
    public enum InstanceType
    {
        Host,
        HostInstance = Host,
        ControlInstance,
        Unmanaged,
        UnmanagedInstance = Unmanaged,
        Resource,
        User,
        Normal,
        Hyper,
        Local,
        Server,
        Bundle,
        EditingEngine,
        WebUserMode,
        WebWorkerMode
    }
}
