/*
 * WCF contract for notification settings: list the types one can subscribe to, read one
 * notification, and store one either as given or assigned to the caller's account.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Notifications
{
    [ServiceContract]
    public interface INotificationService
    {
        [OperationContract] NotificationType[] GetNotificationTypes(AbstractUserContext userContext);
        [OperationContract] Notification GetNotification(AbstractUserContext userContext, string notificationId);
        [OperationContract] void AddNotification(AbstractUserContext userContext, Notification notification);
        [OperationContract] void SaveNotificationToMe(AbstractUserContext userContext, Notification notification);
    }
}
