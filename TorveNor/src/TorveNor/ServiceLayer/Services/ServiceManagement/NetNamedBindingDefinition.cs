/*
 * Binding description for named-pipe endpoints, adding the named-pipe security mode to the shared
 * limits.
 */
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    [DataContract]
    public class NetNamedBindingDefinition : BindingDefinition
    {
        [DataMember]
        public System.ServiceModel.NetNamedPipeSecurityMode SecurityMode { get; set; }
    }
}
