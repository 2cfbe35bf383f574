/*
 * Generates client proxy code for the services in a given assembly. Contract types come from the
 * first AutoRegisterServiceAttribute on each service type, and any whose interface full name is
 * listed in KnownTypes is dropped. Custom contract types are then added unless their interface is
 * already present, and they must come from the same assembly. DataTypes.cs is written for enums
 * and DataContract types. The contract descriptions, together with KnownTypes extended by the
 * abstract list item names reported by DataContractGenerator, are passed to the .NET or
 * Silverlight client generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZenreLia.ServicesClients.Generators;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using TorveNor;
using TorveNor.Utilities;
using System.IO;
using TorveNor.ServiceLayer.Utilities;

namespace ZenreLia.ServicesClients
{
    internal class ServicesClientsCodeGenerator 
    {
        private Log log = new Log(typeof (ServicesClientsCodeGenerator));

        private Assembly servicesAssembly;

        public ServicesClientsCodeGenerator(Assembly servicesAssembly)
        {
            if (servicesAssembly == null) throw new ArgumentNullException("servicesAssembly");
            this.servicesAssembly = servicesAssembly;
        }
        /// <summary>
        /// Known types that should not be part of the proxy because they are already defined in an existing assembly
        /// </summary>
        public string[] KnownTypes { get; set; }

        public string SilverlightLibsDirectory { get; set; }

        public TargetFramework Platform { get; set;}

        /// <summary>
        /// These are merged after the KnownTypes filter, so a custom type is added even if its
        /// interface full name appears in KnownTypes.
        /// </summary>
        public ContractType[] CustomContractTypesToGenerate { get; set; }

        public int? MaxDegreeOfParallelism { get; set; }

        /// <summary>
        /// The Silverlight libs directory is checked before any work starts; outputDir is not
        /// validated here.
        /// </summary>
        public void GenerateServicesClientsCode(string outputDir)
        {
            if (Platform == TargetFramework.Silverlight && string.IsNullOrEmpty(SilverlightLibsDirectory))
                throw new Exception("SilverlightLibsDirectory property must be set");

            // A null KnownTypes is treated as an empty list, both here and when configuring the
            // generators.
            var knownTypesSet = new HashSet<string>(KnownTypes ?? new string[0]);
            log.LogDebug("looking for services contracts types");
            var contractsTypes = GetContractsTypes();

            var allContracts = new HashSet<ContractType>(contractsTypes.Where(t => t != null && !knownTypesSet.Contains(t.InterfaceType.FullName)));

            if (CustomContractTypesToGenerate != null)
            {
                foreach (var contractType in CustomContractTypesToGenerate)
                {
                    if (!allContracts.Any(x => x.InterfaceType == contractType.InterfaceType))
                    {
                        // A new custom contract from another assembly stops generation with an
                        // exception instead of being skipped.
                        if (contractType.InterfaceType.Assembly != servicesAssembly)
                            throw new Exception(string.Format("custom contract type '{0}' is not in services assembly '{1}'", contractType.InterfaceType, servicesAssembly));
                        allContracts.Add(contractType);
                    }
                }
            }

            log.LogDebug("getting contracts from types");
            var contracts = GetContracts(allContracts, MaxDegreeOfParallelism);

            var types = GetDataTypes();

            log.LogDebug("generating code for datatypes");
            var dataContractGenerator = new DataContractGenerator();
            dataContractGenerator.KnownTypes = KnownTypes ?? new string[0];
            dataContractGenerator.Platform = Platform;
            if(Platform==TargetFramework.Silverlight)
                dataContractGenerator.SilverlightLibsDirectory = SilverlightLibsDirectory;

            var typedFile = Path.Combine(outputDir, "DataTypes.cs");

            log.LogDebug("generating assembly data types code");
            string[] abstractListItemTypeNames;
            dataContractGenerator.GenerateCode(types,typedFile, out abstractListItemTypeNames);

            // The reported abstract list item names are added to KnownTypes, with duplicates
            // removed by the HashSet.
            var newKnownTypes = new HashSet<string>((KnownTypes ?? new string[0]).Concat(abstractListItemTypeNames));

            if (Platform == TargetFramework.DotNet)
            {
                var cg = new DotNetServiceClientGenerator(outputDir, newKnownTypes.ToArray(), new string[0]);

                log.LogDebug("generating .net services clients code...");
                cg.AddAssemblyContracts(contracts, servicesAssembly);    
            }
            else
            {
               

                // This branch handles every Platform value other than DotNet;
                // SilverlightLibsDirectory was already checked at the start.
                var cg = new SilverLightServiceClientGenerator(outputDir, newKnownTypes.ToArray(), new string[0], SilverlightLibsDirectory);

                log.LogDebug("generating silverlight services clients code...");
                cg.AddAssemblyContracts(contracts, servicesAssembly);
            }


            
        }

        /// <summary>
        /// Entries sharing an interface collapse to the first one; descriptions returned by
        /// ServiceTypeUtility are keyed by interface and mapped back to that ContractType. Invalid
        /// contracts are skipped, so they have no entry in the result.
        /// </summary>
        private static Dictionary<ContractType, ContractDescription> GetContracts(IEnumerable<ContractType> contractsTypes, int? maxDegreeOfParallelism)
        {
            var contractsTypesDict = contractsTypes.GroupBy(x => x.InterfaceType).ToDictionary(g => g.Key, g => g.First());

            var result = new Dictionary<ContractType, ContractDescription>();
            
            var contracts = ServiceTypeUtility.GetContracts(
                contractsTypesDict.Keys.ToArray(),
                includeAllMethods: true,
                skipInvalidContracts: true,
                maxDegreeOfParallelism: maxDegreeOfParallelism);

            foreach (var contract in contracts)
            {
                var contractType = contractsTypesDict[contract.Item1];
                result[contractType] = contract.Item2;
            }

            return result;            
        }

        /// <summary>
        /// Only the first AutoRegisterServiceAttribute of each service type is used. Types without
        /// the attribute, or whose attribute yields no interface, contribute nothing.
        /// </summary>
        private IEnumerable<ContractType> GetContractsTypes()
        {
            log.LogDebug("looking services types in '{0}'", servicesAssembly);

            var serviceTypes = ServiceTypeUtility.FindAllServiceTypes(servicesAssembly);
            var list = new List<ContractType>();
            foreach (var type in serviceTypes)
            {
                AutoRegisterServiceAttribute[] attributes = (AutoRegisterServiceAttribute[])type.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false);
                if (attributes.Length == 0)
                {
                    continue;
                }
                var contractType = attributes[0].GetInterfaceFor(type);
              string  name = attributes[0].Name;
                if (contractType != null)
                {
                    log.LogDebug("adding contract type '{0}'", contractType);
                    list.Add(new ContractType(contractType, name));
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Keeps enums and types with DataContractAttribute declared directly on them, skipping
        /// open generic type definitions.
        /// </summary>
        private Type[] GetDataTypes()
        {
            log.LogDebug("looking datatypes in '{0}'", servicesAssembly);

            List<Type> types = new List<Type>();

            foreach (var type in servicesAssembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }
                if (type.IsEnum 
                    || type.GetCustomAttributes(typeof(DataContractAttribute),false).Length > 0)
                    types.Add(type);
            }
            return types.ToArray();
        }
    }
}
