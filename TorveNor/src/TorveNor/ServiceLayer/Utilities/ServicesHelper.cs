using System.IO;
using System.Linq;
using System.Reflection;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>Hosts the registered services (<see cref="ServiceRegistration"/>) through the server's service loader; loads the modules' service libraries.</summary>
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

        /// <summary>Loads into this domain, where the type scans find their types, the service libraries of each module named: Modules\&lt;module&gt;\ServicesDlls of the current directory, as the module import has them.</summary>
        public static void LoadServicesLibraries(string[] moduleNames)
        {
            foreach (string moduleName in moduleNames)
            {
                DirectoryInfo directory = new DirectoryInfo(Path.Combine("Modules", moduleName, AbstractServiceResource.GetResourceDirName(typeof(ServiceLibrary))));
                if (!directory.Exists) continue; // a module without service libraries
                foreach (FileInfo library in directory.GetFiles("*.dll"))
                {
                    log.LogDebug(null, "loading service library {0} of module {1}", library.Name, moduleName);
                    Assembly.LoadFrom(library.FullName);
                }
            }
        }
    }
}
