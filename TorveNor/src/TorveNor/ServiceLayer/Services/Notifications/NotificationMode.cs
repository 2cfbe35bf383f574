namespace TorveNor.ServiceLayer.Services.Notifications
{
    /// <summary>How a notification is sent: at once, or gathered into a batch (which may skip an empty one).</summary>
    public enum NotificationMode
    {
        Immediate,
        Batch,
        BatchIgnoreNoDataMatch
    }
}
