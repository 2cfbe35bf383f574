using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Description;
using System.Threading.Tasks;

using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Utilities
{
    public static class ServiceTypeUtility
    {
        private static readonly Log log = new Log("ServiceTypeUtility");

        /// <summary>The service classes of an assembly: concrete classes with [AutoRegisterService].</summary>
        public static Type[] FindAllServiceTypes(Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(AutoRegisterServiceAttribute), false)).ToArray();
        }

        /// <summary>The contracts a service class is hosted with, by service name (one per [AutoRegisterService]).</summary>
        public static Dictionary<string, Type> GetAllInterfaces(Type serviceType)
        {
            Dictionary<string, Type> interfaces = new Dictionary<string, Type>();
            foreach (AutoRegisterServiceAttribute attribute in serviceType.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false))
                interfaces[attribute.Name ?? string.Empty] = attribute.GetInterfaceFor(serviceType);
            return interfaces;
        }

        /// <summary>Throws when the type is no valid WCF contract (its description can't be built).</summary>
        public static void CheckContractType(Type contractType)
        {
            if (contractType == null) throw new ArgumentNullException("contractType", "the service type implements no contract its attribute names");
            ContractDescription.GetContract(contractType);
        }

        /// <summary>
        /// The WCF description of each contract interface, built in parallel. includeAllMethods: the
        /// description holds the operations of the interface and of the contracts it inherits. With
        /// skipInvalidContracts, an interface that is no valid contract is logged and left out;
        /// otherwise its error is thrown.
        /// </summary>
        public static IEnumerable<Tuple<Type, ContractDescription>> GetContracts(Type[] contractTypes, bool includeAllMethods, bool skipInvalidContracts, int? maxDegreeOfParallelism)
        {
            ConcurrentBag<Tuple<Type, ContractDescription>> result = new ConcurrentBag<Tuple<Type, ContractDescription>>();
            ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism ?? -1 };
            Parallel.ForEach(contractTypes, options, type =>
            {
                try
                {
                    result.Add(Tuple.Create(type, ContractDescription.GetContract(type)));
                }
                catch (Exception ex)
                {
                    if (!skipInvalidContracts)
                        throw new Exception("invalid contract type " + type.FullName, ex);
                    log.LogWarn("invalid contract type {0} skipped: {1}", type.FullName, ex.Message);
                }
            });
            return result.ToArray();
        }
    }
}
