namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// Whether the server pushes events to its clients over sockets.
    /// </summary>
    public enum PushModeStatus
    {
        Disabled,
        Enabled
    }
}
