using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>A hosted service: its name, where its WSDL is read and its operations.</summary>
    [DataContract]
    public class ServiceInformation
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string WsdlUrl { get; set; }
        [DataMember] public ServiceMethodInformation[] MethodsInformation { get; set; }
    }
}
