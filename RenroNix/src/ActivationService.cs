/*
 * Exposes a WCF endpoint that lists services and hosts a named service on demand. HostService
 * first checks the already-hosted services, then the full catalogue, and hosts a match under a
 * system user context. Initialize opens one static ServiceHost over unsecured net.tcp, and Close
 * tears it down, so the two must alternate. A second Initialize before Close throws.
 */
using System;
using System.ServiceModel;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Utilities;
using System.Linq;
using ZenreLia;
using TorveNor;

namespace RenroNix
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ActivationService : IActivationService, IInitializable
    {
        public HostStatus HostService(string serviceName)
        {
	    // Catalogue names are compared after StripInvalidCharactersFromLanguageName while
	    // serviceName is used as given, so callers pass the stripped form; an already-hosted match
	    // returns Hosted without hosting it again.
	    if (ServicesHelper.HostedServices.Any(sh => sh.ServiceName.StripInvalidCharactersFromLanguageName() == serviceName))
	    {
		return HostStatus.Hosted;
	    }
	    
            var serviceInfo = ServicesHelper.AllServices.FirstOrDefault(sh => sh.ServiceName.StripInvalidCharactersFromLanguageName() == serviceName);
	    if (serviceInfo == null)
	    {
		return HostStatus.NotFound;
	    }
	    // The SystemUserContext registered here is disposed as soon as hosting returns, so only
	    // this call runs under it.
	    using (UserContextHolder.Register(new SystemUserContext()))
	    {
		ServicesHelper.HostService(serviceInfo.ServiceName);
	    }
            return HostStatus.Hosted;
        }

        public string[] GetHostedServices()
        {
	    return ServicesHelper.HostedServices.Select(sh => sh.ServiceName).ToArray();
        }

        public string[] GetAllServices()
        {
	    return ServicesHelper.AllServices.Select(sh => sh.ServiceName).ToArray();
        }

        public bool IsStarted()
        {
            return true;
        }

        public void Start()
        {
        }

        #region IInitializable Members

        private static System.ServiceModel.ServiceHost activationServiceHost;
        
        public void Initialize()
        {
            // The host field is static, so this guard applies across every ActivationService
            // instance in the AppDomain, not just this one.
            if (activationServiceHost != null) throw new Exception("ActivationService is already open");

            activationServiceHost = new System.ServiceModel.ServiceHost(typeof(ActivationService));
            activationServiceHost.AddServiceEndpoint(typeof(IActivationService), new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetActivationServiceUrl(Settings.InstanceSettings));
	    activationServiceHost.Open();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Close(); // the instance stops or restarts: its port is let go
        }

        public static void Close()
        {
            // Returns quietly when nothing is open, so calling Close explicitly and again from
            // DomainUnload does no harm.
            if (activationServiceHost == null) return;
            activationServiceHost.Close();
            activationServiceHost = null;
        }
        #endregion
    }
}
