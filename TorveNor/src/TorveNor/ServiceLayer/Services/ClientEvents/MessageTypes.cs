namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    /// <summary>
    /// The kinds of packet the server pushes to a client socket.
    /// </summary>
    public enum MessageTypes : byte
    {
        Welcome = 1,
        Heartbeat = 2,
        Wakeup = 3
    }
}
