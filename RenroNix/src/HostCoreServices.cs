using System;
using System.Reflection;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using ZenreLia.Utilities;

namespace RenroNix
{
    /// <summary>
    /// Hosts the core's services ([AutoRegisterService] classes of TorveNor) in the control instance, which serves
    /// the web portal (the settings' DefaultInstanceName), on BasicHttp where the portal's services clients reach
    /// them: http://127.0.0.1:{HttpEndpointPort}/{VirtualDirectoryName}/{instance}/API/{name}.
    /// </summary>
    public class HostCoreServices : IBootInitializable
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            // The instance's domain is unloaded when the instance stops or restarts: its services let go of the port.
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => WCFServiceManager.GetInstance().UnRegisterAll(false, true);
            BasicHTTPEndPointDefinition endPoint = new BasicHTTPEndPointDefinition() { Port = Settings.GetSettings().GetHttpEndPointPort(), MaxReceivedMessageSize = int.MaxValue };
            foreach (Type type in ServiceTypeUtility.FindAllServiceTypes(typeof(AutoRegisterServiceAttribute).Assembly))
            {
                AutoRegisterServiceAttribute attribute = (AutoRegisterServiceAttribute)type.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false)[0];
                FieldInfo instance = type.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
                Type contract = attribute.GetInterfaceFor(type);
                // Hosted already in this domain (the instance started again): kept where it is.
                if (WCFServiceManager.GetInstance().GetServiceUrl(contract.FullName, BindingType.NetHTTP) != null) continue;
                object service = instance != null ? instance.GetValue(null) : Activator.CreateInstance(type);
                WCFServiceManager.GetInstance().RegisterService(attribute.Name, service, contract, new EndPointDefinition[] { endPoint }, true);
                log.LogDebug(null, "service {0} hosted at {1}", attribute.Name, endPoint.GetUrl(attribute.Name));
            }
        }

        public int Ordinal => 2400;

        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.ControlInstance };

        public InitializablePhase Phase => InitializablePhase.Service;

        public string Name => "Host Core Services";
    }
}
