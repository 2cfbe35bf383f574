using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ExternalServiceReference
{
    /// <summary>An endpoint a WSDL offers: its port's name, its binding and its address.</summary>
    [DataContract]
    public class ImportedEndpointDefinition
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string BindingName { get; set; }
        [DataMember] public string Address { get; set; }
    }
}
