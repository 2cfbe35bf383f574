using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>Hosts the registered services (<see cref="ServiceRegistration"/>) through the server's service loader.</summary>
    public static class ServicesHelper
    {
        private static readonly Log log = new Log("BootInitialization");

        /// <summary>Each service on BasicHttp: http://127.0.0.1:{HttpEndpointPort}/{virtual directory}/{instance}/API/{name}.</summary>
        public static void HostServices(ServiceRegistration[] registrations)
        {
            BasicHTTPEndPointDefinition endPoint = new BasicHTTPEndPointDefinition() { Port = Settings.GetSettings().GetHttpEndPointPort(), MaxReceivedMessageSize = int.MaxValue };
            foreach (ServiceRegistration registration in registrations)
            {
                ServicesHolder.Loader.Load(registration.ServiceName, registration.ServiceImplementationName, registration.ServiceInterfaceName, new EndPointDefinition[] { endPoint }, true);
                log.LogDebug(null, "service {0} hosted at {1}", registration.ServiceName, endPoint.GetUrl(registration.ServiceName));
            }
        }
    }
}
