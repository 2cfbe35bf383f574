using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>The detail of a service's fault: what kind of error it was.</summary>
    [DataContract]
    public class FrameworkFault
    {
        [DataMember] public int ErrorCode { get; set; }
        [DataMember] public string Message { get; set; }
    }
}
