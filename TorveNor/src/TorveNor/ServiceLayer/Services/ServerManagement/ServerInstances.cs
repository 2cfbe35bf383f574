using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>A row of server_instances: which server hosts which instance, and its status. Instance and Server are loaded by ServerInstanceService.</summary>
    [DataContract]
    [ORMEntity("server_instances")]
    public class ServerInstances
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }
        [ORMField]
        [DataMember] public string ServerId { get; set; }
        [ORMField]
        [DataMember] public string InstanceId { get; set; }
        [ORMField]
        [DataMember] public InstanceStatus Status { get; set; }
        [DataMember] public Instance Instance { get; set; }
        [DataMember] public Server Server { get; set; }
    }
}
