using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using TorveNor;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace ZenreLia.Utilities
{
    /// <summary>
    /// Hosts the server's WCF services on their defined endpoints and closes them again.
    /// </summary>
    public class WCFServiceManager
    {
        private static readonly WCFServiceManager instance = new WCFServiceManager();
        private readonly Dictionary<string, ServiceHost> hosts = new Dictionary<string, ServiceHost>();
        private readonly Log log = new Log("WCFServiceManager");

        /// <summary>While on, services are hosted only on the settings' initialization endpoint.</summary>
        public static bool IsInitilizationOn { get; set; }

        public static WCFServiceManager GetInstance()
        {
            return instance;
        }

        /// <summary>Hosts the service object on each endpoint; a name already hosted is replaced only when asked.</summary>
        public void RegisterService(string serviceName, object service, Type contract, EndPointDefinition[] endPoints, bool replaceExisting)
        {
            lock (hosts)
            {
                if (hosts.ContainsKey(serviceName))
                {
                    if (!replaceExisting) throw new Exception(string.Format("service '{0}' is already hosted", serviceName));
                    UnRegister(serviceName, true, true);
                }
                ServiceHost host = new ServiceHost(service);
                // The service object is hosted as it is: one instance for every call.
                host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
                host.Description.Behaviors.Add(new UnHandledErrorCatcherBehavior());
                host.Description.Behaviors.Add(new CleanUserContextOnExitBehavior());
                foreach (EndPointDefinition endPoint in endPoints)
                    host.AddServiceEndpoint(contract, endPoint.CreateBinding(), endPoint.GetUrl(serviceName));
                // The service's WSDL is read at its BasicHttp address + "?wsdl" (ServiceInformationService.GetServiceInformation).
                foreach (EndPointDefinition endPoint in endPoints)
                    if (endPoint is BasicHTTPEndPointDefinition && host.Description.Behaviors.Find<ServiceMetadataBehavior>() == null)
                        host.Description.Behaviors.Add(new ServiceMetadataBehavior() { HttpGetEnabled = true, HttpGetUrl = new Uri(endPoint.GetUrl(serviceName)) });
                // Under Mono an HTTP listener gives one channel at a time, and asking it for one more holds a pool thread
                // until the first closes: one session per HTTP host spares that thread (the pool grows slowly at boot).
                if (Array.TrueForAll(endPoints, e => e is BasicHTTPEndPointDefinition))
                    host.Description.Behaviors.Add(new ServiceThrottlingBehavior() { MaxConcurrentSessions = 1 });
                host.Open();
                hosts.Add(serviceName, host);
                log.LogDebug(null, "service '{0}' hosted", serviceName);
            }
        }

        /// <summary>The address of the hosted endpoint of the contract (full or short name) over the binding type; null when there is none.</summary>
        public string GetServiceUrl(string contractName, BindingType bindingType)
        {
            lock (hosts)
            {
                foreach (ServiceHost host in hosts.Values)
                    foreach (ServiceEndpoint endPoint in host.Description.Endpoints)
                        if ((endPoint.Contract.ContractType.FullName == contractName || endPoint.Contract.Name == contractName) && GetBindingType(endPoint.Binding) == bindingType)
                            return endPoint.Address.Uri.AbsoluteUri;
                return null;
            }
        }

        private static BindingType? GetBindingType(Binding binding)
        {
            if (binding is BasicHttpBinding) return BindingType.NetHTTP;
            if (binding is WSHttpBinding) return BindingType.WSHTTP;
            if (binding is NetTcpBinding) return BindingType.NetTCP;
            if (binding is NetNamedPipeBinding) return BindingType.NetNamedPipe;
            return null;
        }

        /// <summary>Closes every hosted service; one that fails to close is aborted when abortOnError is set.</summary>
        public void UnRegisterAll(bool throwOnError, bool abortOnError)
        {
            lock (hosts)
            {
                foreach (string serviceName in new List<string>(hosts.Keys))
                    UnRegister(serviceName, throwOnError, abortOnError);
            }
        }

        private void UnRegister(string serviceName, bool throwOnError, bool abortOnError)
        {
            ServiceHost host = hosts[serviceName];
            hosts.Remove(serviceName);
            try
            {
                host.Close();
                log.LogDebug(null, "service '{0}' closed", serviceName);
            }
            catch (Exception e)
            {
                log.LogError(this, e, "error closing service " + serviceName);
                if (abortOnError) host.Abort();
                if (throwOnError) throw;
            }
        }
    }
}
