using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>A hosted service and the names of its operations.</summary>
    [DataContract]
    public class DecisionsServiceInfo
    {
        [DataMember] public string ServiceName { get; set; }
        [DataMember] public string[] MethodNames { get; set; }
    }
}
