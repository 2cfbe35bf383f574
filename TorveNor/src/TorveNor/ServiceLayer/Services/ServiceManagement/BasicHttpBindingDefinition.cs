/*
 * Binding description for BasicHttp endpoints, adding the BasicHttp security mode to the shared
 * limits.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    [DataContract]
    public class BasicHttpBindingDefinition : BindingDefinition
    {
        [DataMember]
        public System.ServiceModel.BasicHttpSecurityMode SecurityMode { get; set; }
    }
}
