/*
 * Binding description for NetTcp endpoints, adding the WCF SecurityMode to the shared limits.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    [DataContract]
    public class NetTcpBindingDefinition : BindingDefinition
    {
        [DataMember]
        public System.ServiceModel.SecurityMode SecurityMode { get; set; }
    }
}
