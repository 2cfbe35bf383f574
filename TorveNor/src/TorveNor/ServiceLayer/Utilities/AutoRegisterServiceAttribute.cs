using System;
using System.Linq;
using System.ServiceModel;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>Marks a class as a service the server hosts under Name, with its contract interface.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AutoRegisterServiceAttribute : Attribute
    {
        public AutoRegisterServiceAttribute(string name, Type contractInterface)
        {
            Name = name;
            ContractInterface = contractInterface;
        }

        public string Name { get; private set; }

        public Type ContractInterface { get; private set; }

        /// <summary>The contract the service type is hosted with: the one named here, else its only [ServiceContract] interface; null when neither.</summary>
        public Type GetInterfaceFor(Type serviceType)
        {
            if (ContractInterface != null)
                return ContractInterface.IsAssignableFrom(serviceType) ? ContractInterface : null;
            Type[] contracts = serviceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToArray();
            return contracts.Length == 1 ? contracts[0] : null;
        }
    }
}
