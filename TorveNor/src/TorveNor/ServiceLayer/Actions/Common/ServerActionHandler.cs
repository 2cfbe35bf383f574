using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>Runs an action on the server: ClassName names an <see cref="IServerActionHandler"/> the common action service makes and calls.</summary>
    [DataContract]
    public class ServerActionHandler
    {
        [DataMember]
        public string ClassName { get; set; }
    }
}
