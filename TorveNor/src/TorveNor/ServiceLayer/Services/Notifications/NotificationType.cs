using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Notifications
{
    /// <summary>A kind of entity whose coming into a folder a notification can tell of, by its type name.</summary>
    [DataContract]
    public class NotificationType
    {
        [DataMember] public string EntityName { get; set; }
    }
}
