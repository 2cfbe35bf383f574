using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>Where a client finds the server's services and how it binds to them.</summary>
    [DataContract]
    public class ProxyInfo
    {
        [DataMember]
        public string BaseUrl { get; set; }
        [DataMember]
        public BindingDefinition BindingDefintion { get; set; }
    }
}
