/*
 * Generates client proxy code for the services in an assembly compiled at runtime. It first
 * collects one ContractType per AutoRegisterServiceAttribute on each service type. It then builds
 * a list of known type names by parsing the framework, core and module client dlls for the chosen
 * platform. DataContractGenerator writes DataTypes.cs, and any abstract list item type names it
 * reports are merged into the known types before the .NET or Silverlight client generator receives
 * the contract descriptions. While this runs, the static DisableDynamicKnownTypes flags on
 * DataPairKnownTypes and BaseActionTypeKnownTypes are forced to true and then restored in a
 * finally block, so other code reading those flags sees them changed during generation.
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
using TorveNor.ServiceLayer.Utilities;

namespace ZenreLia.ServicesClients.Generators
{
    internal class RuntimeCompiledAssemblyServicesClientsCodeGenerator 
    {
        private Log log = new Log(typeof(RuntimeCompiledAssemblyServicesClientsCodeGenerator));

        private readonly string frontendframeworkdll;
        private readonly string coreServicesClientsDll;
        /// <summary>
        /// Dll paths parsed for known types; the module list is never null after construction
        /// because a null argument becomes an empty array.
        /// </summary>
        private readonly string[] modulesServicesClientsDlls;

        private readonly Assembly runtimeCompiledAssembly;

        public RuntimeCompiledAssemblyServicesClientsCodeGenerator(Assembly runtimeCompiledAssembly, string frontendframeworkdll, string coreServicesClientsDll, string[] modulesServicesClientsDlls)
        {
            // An empty string is rejected the same way as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(frontendframeworkdll) ) throw new ArgumentNullException("frontendframeworkdll");
            if (string.IsNullOrEmpty(coreServicesClientsDll)) throw new ArgumentNullException("coreServicesClientsDll");
            if (runtimeCompiledAssembly == null) throw new ArgumentNullException("runtimeCompiledAssembly");

            this.runtimeCompiledAssembly = runtimeCompiledAssembly;
            this.coreServicesClientsDll = coreServicesClientsDll;
            this.frontendframeworkdll = frontendframeworkdll;
            this.modulesServicesClientsDlls = modulesServicesClientsDlls ?? new string[0];
        }
        /// <summary>
        /// Passed through to ServiceTypeUtility.GetContracts; null leaves the degree of parallelism
        /// to that call.
        /// </summary>
        public int? MaxDegreeOfParallelism { get; set; }

        /// <summary>
        /// Required whenever Platform is not DotNet; GetKnownTypes and GenerateCode throw if it is
        /// null or empty on that path.
        /// </summary>
        public string SilverlightLibsDirectory { get; set; }

        public TargetFramework Platform { get; set; }


        /// <summary>
        /// Values of the two static flags saved by DisableDynamicKnownTypes so
        /// RestoreDynamicKnownTypes can put them back.
        /// </summary>
        bool oldDataPair;
        bool oldBaseActionType;

        /// <summary>
        /// Set while the flags are overridden, so a second disable cannot overwrite the saved
        /// originals with true.
        /// </summary>
        bool disabled;
        /// <summary>
        /// Contract types are gathered before the flags are disabled; known types, data types,
        /// DataTypes.cs and contract descriptions are all produced with the flags disabled.
        /// </summary>
        public void GenerateCode(string outputDir)
        {
            if (String.IsNullOrEmpty(outputDir)) throw new ArgumentException("outputDir cannot be null nor empty", "outputDir");

            log.LogDebug("looking for services contracts types");
            var contractsTypes = GetServicesContractsTypes();

            log.LogDebug("disabling dynamic known types mechanism");
            DisableDynamicKnownTypes();
            try
            {
                // GetKnownTypes can throw for a missing SilverlightLibsDirectory; because that
                // happens inside the try, the flags are still restored.
                var knownTypes = GetKnownTypes() ?? new string[0];

                var types = GetDataTypes();

                log.LogDebug("generating code for datatypes");
                var dataContractGenerator = new DataContractGenerator();
                dataContractGenerator.KnownTypes = knownTypes ?? new string[0];
                dataContractGenerator.Platform = Platform;
                if (Platform == TargetFramework.Silverlight)
                    dataContractGenerator.SilverlightLibsDirectory = SilverlightLibsDirectory;

                var typedFile = System.IO.Path.Combine(outputDir, "DataTypes.cs");

                log.LogDebug("generating assembly data types code");
                string[] abstractListItemTypeNames;
                dataContractGenerator.GenerateCode(types, typedFile, out abstractListItemTypeNames);

                // The HashSet drops duplicates, so known types {A, B} merged with reported names
                // {B, C} give A, B and C.
                if (abstractListItemTypeNames != null)
                    knownTypes = new HashSet<string>(knownTypes.Concat(abstractListItemTypeNames)).ToArray();

                log.LogDebug("getting contracts from types");
                var contracts = GetContracts(contractsTypes, MaxDegreeOfParallelism);

                if (Platform == TargetFramework.DotNet)
                {
                    var cg = new DotNetServiceClientGenerator(outputDir, knownTypes, new string[0]);

                    log.LogDebug("generating .net services clients code...");
                    cg.AddAssemblyContracts(contracts, runtimeCompiledAssembly);
                }
                else
                {
                    // This branch handles every Platform value other than DotNet.
                    if (string.IsNullOrEmpty(SilverlightLibsDirectory))
                        throw new Exception("SilverlightLibsDirectory property must be set");

                    var cg = new SilverLightServiceClientGenerator(outputDir, knownTypes, new string[0], SilverlightLibsDirectory);

                    log.LogDebug("generating silverlight services clients code...");
                    cg.AddAssemblyContracts(contracts, runtimeCompiledAssembly);
                }
            }
            finally
            {
                // Runs even when generation throws, so the global flags are not left disabled.
                log.LogDebug("restoring dynamic known types mechanism");
                RestoreDynamicKnownTypes();
            }
        }

        /// <summary>
        /// Keeps enums and types carrying DataContractAttribute directly, since the attribute is
        /// not searched on base types; open generic type definitions are skipped.
        /// </summary>
        private Type[] GetDataTypes()
        {
            List<Type> types = new List<Type>();
            if (runtimeCompiledAssembly == null)
            {
                throw new Exception("runtimeCompiledAssembly cannot be null");
            }
            log.LogDebug("looking datatypes in '{0}'", runtimeCompiledAssembly);
            foreach (var type in runtimeCompiledAssembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }
                if (type.IsEnum
                    || type.GetCustomAttributes(typeof (DataContractAttribute), false).Length > 0)
                    types.Add(type);
            }
            return types.ToArray();
        }

        /// <summary>
        /// Module dlls come first, and the framework and core dlls are appended only if not already
        /// listed. The combined list is parsed by the platform-specific parser, which returns the
        /// known type names.
        /// </summary>
        private string[] GetKnownTypes()
        {
            List<string> knownTypes = new List<string>();

            knownTypes.AddRange(modulesServicesClientsDlls ?? new string[0]);
            if (!knownTypes.Contains(frontendframeworkdll))
                knownTypes.Add(frontendframeworkdll);
            if (!knownTypes.Contains(coreServicesClientsDll))
                knownTypes.Add(coreServicesClientsDll);

            if (Platform == TargetFramework.DotNet)
            {
                return TorveNor.Utilities.AssemblyParser.AssemblyTypesParser.ParseDotNetAssemblies(knownTypes.ToArray());
            }
            else
            {
                if (string.IsNullOrEmpty(SilverlightLibsDirectory)) 
                    throw new Exception("SilverlightLibsDirectory property must be set");

                return TorveNor.Utilities.AssemblyParser.AssemblyTypesParser.ParseSLAssemblies(knownTypes.ToArray(), SilverlightLibsDirectory);
            }


        }

        /// <summary>
        /// Maps each contract type to its description. Contract types that share an interface are
        /// generated once, under the first one.
        /// </summary>
        private static Dictionary<ContractType, ContractDescription> GetContracts(IEnumerable<ContractType> contractsTypes, int? maxDegreeOfParallelism)
        {
            var contractsTypesDict = contractsTypes.GroupBy(x => x.InterfaceType).ToDictionary(g => g.Key, g => g.First());

            var result = new Dictionary<ContractType, ContractDescription>();
            
            // With skipInvalidContracts set, interfaces that fail are left out, so the result can
            // hold fewer entries than the input.
            var contracts = ServiceTypeUtility.GetContracts(contractsTypesDict.Keys.ToArray(), includeAllMethods: true, skipInvalidContracts: true, maxDegreeOfParallelism: maxDegreeOfParallelism);

            foreach (var contract in contracts)
            {
                // Each returned interface is expected to be one of the keys passed in, so it maps
                // back to its chosen ContractType.
                var contractType = contractsTypesDict[contract.Item1];
                result[contractType] = contract.Item2;
            }

            return result;            
        }

        /// <summary>
        /// Each attribute on a service type produces its own entry, so a type with two attributes
        /// yields two ContractTypes; the interface from GetInterfaceFor is stored as returned.
        /// </summary>
        private ContractType[] GetServicesContractsTypes()
        {
            var result = new List<ContractType>();

            foreach (var type in ServiceTypeUtility.FindAllServiceTypes(runtimeCompiledAssembly))
            {
                var attributes = (AutoRegisterServiceAttribute[])type.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false);
                foreach (var attr in attributes)
                {
                    Type x = attr.GetInterfaceFor(type);
                    string name = attr.Name;

                    result.Add(new ContractType(x, name));
                }
            }
            return result.ToArray();

        }

        /// <summary>
        /// Saves the current value of both static flags before setting them to true; a repeat call
        /// while disabled returns at once.
        /// </summary>
        void DisableDynamicKnownTypes()
        {
            if (disabled) return;

            oldDataPair = TorveNor.ServiceLayer.Services.ContextData.DataPairKnownTypes.DisableDynamicKnownTypes;
            oldBaseActionType = TorveNor.ServiceLayer.Actions.BaseActionTypeKnownTypes.DisableDynamicKnownTypes;

            TorveNor.ServiceLayer.Services.ContextData.DataPairKnownTypes.DisableDynamicKnownTypes = true;
            TorveNor.ServiceLayer.Actions.BaseActionTypeKnownTypes.DisableDynamicKnownTypes = true;
            disabled = true;
        }

        /// <summary>
        /// Writes the saved values back only if a disable happened, so calling it without a prior
        /// disable changes nothing.
        /// </summary>
        void RestoreDynamicKnownTypes()
        {
            if (!disabled) return;

            TorveNor.ServiceLayer.Services.ContextData.DataPairKnownTypes.DisableDynamicKnownTypes = oldDataPair;
            TorveNor.ServiceLayer.Actions.BaseActionTypeKnownTypes.DisableDynamicKnownTypes = oldBaseActionType;
            disabled = false;
        }

        
    }
}
