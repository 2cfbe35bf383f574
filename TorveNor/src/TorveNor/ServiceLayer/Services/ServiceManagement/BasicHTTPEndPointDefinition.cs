using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// A service's BasicHttp endpoint: http://localhost:{Port}/{BasePath}/{service name}.
    /// </summary>
    [Serializable]
    public class BasicHTTPEndPointDefinition : EndPointDefinition
    {
        public int Port { get; set; }

        /// <summary>The path the services lie under, e.g. "decisions/Control/API".</summary>
        public string BasePath { get; set; }

        public override Binding CreateBinding()
        {
            return new BasicHttpBinding() { MaxReceivedMessageSize = int.MaxValue };
        }

        public override string GetUrl(string serviceName)
        {
            return string.Format("http://localhost:{0}/{1}/{2}", Port, BasePath, serviceName);
        }
    }
}
