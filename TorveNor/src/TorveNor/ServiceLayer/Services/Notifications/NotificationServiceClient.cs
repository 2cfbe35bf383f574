namespace TorveNor.ServiceLayer.Services.Notifications
{
    /// <summary>The client of the NotificationService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class NotificationServiceClient
    {
    }
}
