/*
 * Named-pipe form of an endpoint definition: it builds a NetNamedPipeBinding from the security
 * mode and the base class's limits, and it forms a localhost pipe address.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A service's named-pipe endpoint (net.pipe://localhost/&lt;instance&gt;/&lt;service&gt;); Mono cannot open it.</summary>
    [Serializable]
    public class NetNamedEndPointDefinition : EndPointDefinition
    {
        public NetNamedPipeSecurityMode SecurityMode { get; set; }
        public override BindingType Type => BindingType.NetNamedPipe;

        public override Binding CreateBinding()
        {
            return new NetNamedPipeBinding(SecurityMode) { MaxReceivedMessageSize = MaxReceivedMessageSize, ReceiveTimeout = ReceiveTimeout, ReaderQuotas = { MaxArrayLength = MaxArrayLength } };
        }

        public override string GetUrl(string serviceName)
        {
            return string.Format("net.pipe://localhost/{0}/{1}", Settings.InstanceSettings.AppDomainName, serviceName);
        }
    }
}
