/*
 * Client proxy for INotificationService: each method wraps the contract call in a lambda for the
 * base ServiceClient's Call; the two storing methods pass lambdas that return nothing.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Notifications
{
    /// <summary>The client of the NotificationService. The portal's ServiceHolder hands it out.</summary>
    public class NotificationServiceClient : ServiceClient<INotificationService>
    {
        public NotificationType[] GetNotificationTypes(AbstractUserContext userContext) { return Call(s => s.GetNotificationTypes(userContext)); }
        public Notification GetNotification(AbstractUserContext userContext, string notificationId) { return Call(s => s.GetNotification(userContext, notificationId)); }
        public void AddNotification(AbstractUserContext userContext, Notification notification) { Call(s => s.AddNotification(userContext, notification)); }
        /// <summary>
        /// Sends the notification as built; the service replaces its AccountID.
        /// </summary>
        public void SaveNotificationToMe(AbstractUserContext userContext, Notification notification) { Call(s => s.SaveNotificationToMe(userContext, notification)); }
    }
}
