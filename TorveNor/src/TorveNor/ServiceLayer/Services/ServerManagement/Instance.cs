using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    [DataContract]
    public class Instance
    {
        [DataMember] public string InstanceName { get; set; }
    }
}
