/*
 * BasicHttp form of an endpoint definition: it builds a BasicHttpBinding from the configured
 * security mode and the base class's size and timeout limits, and it forms the loopback URL that
 * clients use.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>A service's BasicHttp endpoint on the loopback.</summary>
    [Serializable]
    public class BasicHTTPEndPointDefinition : EndPointDefinition
    {
        public int Port { get; set; }
        public BasicHttpSecurityMode SecurityMode { get; set; }
        public override BindingType Type => BindingType.NetHTTP;

        public override Binding CreateBinding()
        {
            return new BasicHttpBinding(SecurityMode) { MaxReceivedMessageSize = MaxReceivedMessageSize, ReceiveTimeout = ReceiveTimeout, ReaderQuotas = { MaxArrayLength = MaxArrayLength } };
        }

        /// <summary>http://127.0.0.1:port/&lt;virtual directory&gt;/&lt;instance&gt;/API/&lt;service&gt;, as the portal's clients address it.</summary>
        public override string GetUrl(string serviceName)
        {
            string virtualDirectory = (Settings.InstanceSettings.VirtualDirectory ?? "").Trim('/');
            return string.Format("http://127.0.0.1:{0}/{1}{2}/API/{3}", Port, virtualDirectory.Length > 0 ? virtualDirectory + "/" : "", Settings.InstanceSettings.AppDomainName, serviceName);
        }
    }
}
