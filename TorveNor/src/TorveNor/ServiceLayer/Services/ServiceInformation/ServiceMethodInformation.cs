using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>An operation of a hosted service.</summary>
    [DataContract]
    public class ServiceMethodInformation
    {
        [DataMember] public string Name { get; set; }
    }
}
