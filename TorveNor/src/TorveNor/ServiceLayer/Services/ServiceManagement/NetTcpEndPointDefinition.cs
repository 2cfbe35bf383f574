/*
 * NetTcp form of an endpoint definition: it builds a NetTcpBinding from the configured security
 * mode and the base class's limits, and it forms the loopback URL with the same path layout as the
 * HTTP forms.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A service's NetTcp endpoint on the loopback.</summary>
    [Serializable]
    public class NetTcpEndPointDefinition : EndPointDefinition
    {
        public int Port { get; set; }
        public SecurityMode SecurityMode { get; set; }
        public override BindingType Type => BindingType.NetTCP;

        public override Binding CreateBinding()
        {
            return new NetTcpBinding(SecurityMode) { MaxReceivedMessageSize = MaxReceivedMessageSize, ReceiveTimeout = ReceiveTimeout, ReaderQuotas = { MaxArrayLength = MaxArrayLength } };
        }

        /// <summary>net.tcp://127.0.0.1:port/&lt;virtual directory&gt;/&lt;instance&gt;/API/&lt;service&gt;, as the portal's clients address it.</summary>
        public override string GetUrl(string serviceName)
        {
            return string.Format("net.tcp://127.0.0.1:{0}/{1}/{2}/API/{3}", Port, Settings.InstanceSettings.VirtualDirectory, Settings.InstanceSettings.AppDomainName, serviceName);
        }
    }
}
