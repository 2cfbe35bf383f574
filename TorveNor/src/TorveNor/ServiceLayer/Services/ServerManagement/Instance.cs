/*
 * Persisted record of a server instance, in table instance, keyed by InstanceId with its display
 * name.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    [DataContract]
    [ORMEntity("instance")]
    public class Instance
    {
        [ORMPrimaryKeyField]
        [DataMember] public string InstanceId { get; set; }
        [ORMField]
        [DataMember] public string InstanceName { get; set; }
    }
}
