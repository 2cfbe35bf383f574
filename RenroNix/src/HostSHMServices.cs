using System;
using System.Linq;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace RenroNix
{
    /// <summary>
    /// Registers the host manager, service fetcher and service installer services, limited by the
    /// instance type.
    /// </summary>
    public class HostSHMServices : IBootInitializable, IInstanceAware
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            try
            {
                if (CanHostService(typeof(IServiceHostManager)))
                {
                    SHMServices.RegisterHostManagerService();
                }
                if (CanHostService(typeof(IServiceFetcher)))
                {
                    SHMServices.RegisterServiceFetcherService();
                }
                if (CanHostService(typeof(IServiceInstaller)))
                {
                    SHMServices.RegisterServiceInstallerService();
                }
            }
            catch(Exception e)
            {
                if (log.IsErrorEnabled)
                    log.LogError(e, "Error starting SHM services");
                throw new Exception("Error starting SHM services", e);
            }

        }

        /// <summary>
        /// Without a RestrictServerType attribute a service runs on every instance type. Only the
        /// first attribute is checked.
        /// </summary>
        protected bool CanHostService(Type serviceInterface)
        {
            RestrictServerTypeAttribute[] serviceTypes;
            switch (InstanceType)
            {
                // Normal (an instance that is not hyper-reactor is a normal one, as ImportModules
                // reads it) and Hyper need their own type listed. A null list counts as empty, so it
                // blocks them.
                default:
                case InstanceType.Hyper:
                    serviceTypes = (RestrictServerTypeAttribute[])serviceInterface.GetCustomAttributes(typeof(RestrictServerTypeAttribute), false);
                    return serviceTypes.Length == 0 || (serviceTypes[0].AllowedInstancesTypes?? new InstanceType[]{}).Contains(InstanceType);
                // Local is allowed only when the attribute lists no types at all.
                case InstanceType.Local:
                    serviceTypes = (RestrictServerTypeAttribute[])serviceInterface.GetCustomAttributes(typeof(RestrictServerTypeAttribute), false);
                    return serviceTypes.Length == 0 || ArrayUtilities.IsEmpty(serviceTypes[0].AllowedInstancesTypes);
            }
        }
        
        /// <summary>
        /// Runs at 2300, before installed services at 2400.
        /// </summary>
        public int Ordinal => 2300;

        public InitializableHost[] Environments
        {
            get
            {
                // The control instance: the services are hosted on the instance's endpoints, which the host has none
                // of, and the portal gives its clients the fetcher beside the control instance's services.
                return new InitializableHost[]
                {
                    InitializableHost.ControlInstance
                };
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.All;
            }
        }

        public string Name => "Host SHM Services";

        public InstanceType InstanceType { get; set; }
    }
}
