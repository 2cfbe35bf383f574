/*
 * Binding description for WSHttp endpoints, adding the WCF SecurityMode to the shared limits.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    [DataContract]
    public class WSHttpBindingDefinition : BindingDefinition
    {
        [DataMember]
        public System.ServiceModel.SecurityMode SecurityMode { get; set; }
    }
}
