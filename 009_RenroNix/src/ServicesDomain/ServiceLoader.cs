using System;
using System.Linq;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using ZenreLia.Utilities;

namespace RenroNix.ServicesDomain
{
    /// <summary>
    /// The services this instance hosts (written for ServiceHostManager.GetAllServices: only IsHosted).
    /// </summary>
    public class ServiceLoader
    {
        private static readonly ServiceLoader instance = new ServiceLoader();
        public static ServiceLoader Instance => instance;

        /// <summary>True when the contract is hosted on an endpoint of any binding.</summary>
        public bool IsHosted(string contractName)
        {
            return Enum.GetValues(typeof(BindingType)).Cast<BindingType>().Any(b => WCFServiceManager.GetInstance().GetServiceUrl(contractName, b) != null);
        }
    }
}
