namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The state of a server instance.
    /// </summary>
    public enum InstanceStatus
    {
        Unknown,
        NotStarted,
        Starting,
        Initializing,
        Up,
        Running,
        Stopped,
        Disabled
    }
}
