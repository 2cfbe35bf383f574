/*
 * Keeps notification settings as one shared WCF instance over one ORM<Notification>. Offered types
 * are not a fixed list: they come from the type names of entity headers in the store.
 * SaveNotificationToMe sets the current account and then goes through AddNotification, so both
 * storing paths run CheckUserContext and Store the same way.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Notifications
{
    /// <summary>Keeps the accounts' notifications through the ORM; the types offered are those of the entities stored in folders.</summary>
    [AutoRegisterService("NotificationService", typeof(INotificationService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class NotificationService : INotificationService
    {
        public static readonly NotificationService Instance = new NotificationService();

        private readonly ORM<Notification> notifications = new ORM<Notification>();

        [RegisterUser]
        public NotificationType[] GetNotificationTypes(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Loads all entity headers and reduces them in memory: empty names dropped, duplicates
            // merged, the rest sorted. Example: headers of types Task, Document, Task and one with
            // no type give Document, Task.
            return new ORM<EntityHeaderData>().Fetch(false, true).Select(e => e.TypeName).Where(t => !string.IsNullOrEmpty(t)).Distinct().OrderBy(t => t)
                .Select(t => new NotificationType { EntityName = t }).ToArray();
        }

        [RegisterUser]
        public Notification GetNotification(AbstractUserContext userContext, string notificationId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return notifications.Fetch(notificationId, false, true);
        }

        /// <summary>Stores the notification (a new one gets its id from the ORM).</summary>
        [RegisterUser]
        public void AddNotification(AbstractUserContext userContext, Notification notification)
        {
            AccountService.Instance.CheckUserContext(userContext);
            notifications.Store(notification);
        }

        /// <summary>Stores the notification as the current account's.</summary>
        [RegisterUser]
        public void SaveNotificationToMe(AbstractUserContext userContext, Notification notification)
        {
            // Any AccountID the client sent is replaced by the current account's before storing.
            notification.AccountID = AccountService.Instance.GetCurrentAccountID(userContext);
            AddNotification(userContext, notification);
        }
    }
}
