using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>A row of server_instances: which server hosts which instance, and its status.</summary>
    [DataContract]
    public class ServerInstances
    {
        [DataMember] public InstanceStatus Status { get; set; }
        [DataMember] public Instance Instance { get; set; }
        [DataMember] public Server Server { get; set; }
    }
}
