using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>Hosts the registered services (<see cref="ServiceRegistration"/>) through the server's service loader.</summary>
    public static class ServicesHelper
    {
        private static readonly Log log = new Log("BootInitialization");

        /// <summary>The stored service registrations.</summary>
        public static ServiceRegistration[] AllServices => new ORM<ServiceRegistration>().Fetch();

        /// <summary>The registrations whose contract this instance hosts.</summary>
        public static ServiceRegistration[] HostedServices => AllServices.Where(r => ServicesHolder.Loader != null && ServicesHolder.Loader.IsHosted(r.ServiceInterfaceName)).ToArray();

        /// <summary>Hosts the registrations of that name, as <see cref="HostServices"/>.</summary>
        public static void HostService(string serviceName)
        {
            HostServices(AllServices.Where(r => r.ServiceName == serviceName).ToArray());
        }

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
