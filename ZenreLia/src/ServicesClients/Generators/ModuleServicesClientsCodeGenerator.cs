/*
 * Generates client-side code for a module's WCF services from compiled assemblies.
 * GenerateFromAssemblies finds the contract interfaces declared through
 * AutoRegisterServiceAttribute, optionally narrowed to ContractsTypesNames. It collects known type
 * names from the referenced client assemblies, the frontend framework and the core services
 * clients, and writes DataTypes.cs for every enum or DataContract type found. It then builds
 * contract descriptions per assembly and passes them to the .NET or Silverlight client generator
 * chosen by Platform. Two static DisableDynamicKnownTypes switches are turned on during generation
 * and restored in a finally block from values saved on the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using TorveNor;
using TorveNor.Utilities;
using TorveNor.Utilities.AssemblyParser;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace ZenreLia.ServicesClients.Generators
{
    internal class ModuleServicesClientsCodeGenerator
    {
        /// <summary>
        /// Passed unchanged to ServiceTypeUtility.GetContracts for each assembly.
        /// </summary>
        public int? MaxDegreeOfParallelism { get; set; }

        private readonly Log log = new Log(typeof(ModuleServicesClientsCodeGenerator));
        private readonly string frontendframeworkdll;
        private readonly string coreServicesClientsDll;

        /// <summary>
        /// Filled by GenerateFromAssemblies before any code is written, so it keeps the data type
        /// names even if a later step throws.
        /// </summary>
        private string[] resultingDataTypes;
        /// <summary>
        /// These two flags hold the switch values seen before disabling. They are meaningful only
        /// while disabled is true.
        /// </summary>
        private bool oldDataPair;
        private bool oldBaseActionType;
        private bool disabled;

        /// <summary>
        /// Both paths are required, and an empty string is rejected with ArgumentNullException just
        /// like null.
        /// </summary>
        public ModuleServicesClientsCodeGenerator(string frontendframeworkdll, string coreServicesClientsDll)
        {
            if (string.IsNullOrEmpty(frontendframeworkdll)) throw new ArgumentNullException("frontendframeworkdll");
            if (string.IsNullOrEmpty(coreServicesClientsDll)) throw new ArgumentNullException("coreServicesClientsDll");

            this.coreServicesClientsDll = coreServicesClientsDll;
            this.frontendframeworkdll = frontendframeworkdll;
        }

        public string SilverlightLibsDirectory { get; set; }

        public TargetFramework Platform { get; set; }

        public bool FilterByContracts { get; set; }

        public string[] ContractsTypesNames { get; set; }

        public string[] ReferencedClientsAssemblies { get; set; }

        /// <summary>
        /// Before any generation this returns an empty array. After a run it holds the distinct
        /// full names of the data types found, so a type reached through two files is listed once.
        /// </summary>
        public string[] ResultingDataTypes
        {
            get
            {
                return this.resultingDataTypes ?? new string[0];
            }
        }

        /// <summary>
        /// Contract discovery runs before the static switches are touched, so a FilterByContracts
        /// run without ContractsTypesNames throws with nothing to restore. Every later failure,
        /// including a missing SilverlightLibsDirectory in GetKnownTypes, happens inside the try
        /// and still restores the switches.
        /// </summary>
        public void GenerateFromAssemblies(string outputDir, string[] assembliesFiles)
        {
            if (string.IsNullOrEmpty(outputDir)) throw new ArgumentException("outputDir cannot be null nor empty", "outputDir");
            if (ArrayUtilities.IsEmpty(assembliesFiles)) throw new ArgumentException("at least one assembly file must be specified", "assembliesFiles");

            this.log.LogDebug(null, "looking for services contracts types");

            Dictionary<Assembly, ContractType[]> assembliesContracts;
            if (this.FilterByContracts)
            {
                if (this.ContractsTypesNames == null) throw new Exception("ContractsTypesNames property must be set");
                assembliesContracts = this.GetServicesContractsTypes(assembliesFiles, this.ContractsTypesNames);
            }
            else assembliesContracts = this.GetServicesContractsTypes(assembliesFiles);
            this.log.LogDebug(null, "disabling dynamic known types mechanism");

            this.DisableDynamicKnownTypes();



            try
            {
                string[] knownTypes = this.GetKnownTypes();

                Type[] dataTypes = GetDataTypes(assembliesFiles);
                this.resultingDataTypes = new HashSet<String>(dataTypes.Select(dt => dt.FullName)).ToArray();

                this.log.LogDebug(null, "generating code for datatypes");

                DataContractGenerator generator = new DataContractGenerator();
                generator.KnownTypes = knownTypes ?? new string[0];
                generator.Platform = this.Platform;

                if (this.Platform == TargetFramework.Silverlight)
                    generator.SilverlightLibsDirectory = this.SilverlightLibsDirectory;

                string outFile = Path.Combine(outputDir, "DataTypes.cs");
                string[] dynamicsKnownTypes;

                this.log.LogDebug(null, "generating assembly data types code");
                generator.GenerateCode(dataTypes, outFile, out dynamicsKnownTypes);

                // Known types discovered while generating data types are merged in and
                // deduplicated, so the client generators below see them too.
                if (dynamicsKnownTypes != null) knownTypes = new HashSet<String>(knownTypes.Concat(dynamicsKnownTypes)).ToArray();


                foreach (Assembly assembly in assembliesContracts.Keys)
                {
                    this.log.LogDebug(null, "generating code for contract types in assembly '{0}'", assembly);

                    this.log.LogDebug(null, "getting contracts from types");

                    // A new client generator is created per assembly, all writing into the same
                    // outputDir. An assembly whose contract array is empty still reaches this
                    // point when no contract filter is used.
                    Dictionary<ContractType, ContractDescription> contracts = GetContracts(assembliesContracts[assembly], this.MaxDegreeOfParallelism);

                    if (this.Platform == TargetFramework.DotNet)
                    {
                        DotNetServiceClientGenerator clientGenerator = new DotNetServiceClientGenerator(outputDir, knownTypes, new string[] { });
                        this.log.LogDebug(null, "generating .net services clients code...");

                        clientGenerator.AddAssemblyContracts(contracts, assembly);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(this.SilverlightLibsDirectory)) throw new Exception("SilverlightLibsDirectory property must be set");
                        SilverLightServiceClientGenerator clientGenerator = new SilverLightServiceClientGenerator(outputDir, knownTypes, new string[] { }, this.SilverlightLibsDirectory);

                        this.log.LogDebug(null, "generating silverlight services clients code...");

                        clientGenerator.AddAssemblyContracts(contracts, assembly);
                    }
                }
            }
            finally
            {
                this.log.LogDebug(null, "restoring dynamic known types mechanism");
                this.RestoreDynamicKnownTypes();
            }
        }

        /// <summary>
        /// Directory.GetFiles with only a pattern searches the top level, so assemblies in
        /// subdirectories are not picked up.
        /// </summary>
        public void GenerateFromServicesDir(string outputDir, string moduleServicesDir)
        {
            if (string.IsNullOrEmpty(outputDir)) throw new ArgumentException("outputDir cannot be null nor empty", "outputDir");
            if (string.IsNullOrEmpty(moduleServicesDir)) throw new ArgumentException("moduleServicesDir cannot be null nor empty", "moduleServicesDir");

            GenerateFromAssemblies(outputDir, Directory.GetFiles(moduleServicesDir, "*.dll"));
        }

        /// <summary>
        /// Carga los ensambles que se encuentran en moduleServicesDir y busca los 
        /// tipos de datos que definen. Considera tipos de datos a las enumeraciones y 
        /// todos los tipos decorados con el atributo DataContractAttribute.
        /// </summary>
        /// <param name="moduleServicesDir"></param>
        /// <returns></returns>
        private Type[] GetDataTypes(string moduleServicesDir)
        {
            return GetDataTypes(Directory.GetFiles(moduleServicesDir, "*.dll"));
        }

        /// <summary>
        /// Open generic definitions are skipped. DataContractAttribute is looked up on the type
        /// itself only, with inherit false. Unlike GetModuleServicesAssemblies, a failed load here
        /// only logs a warning and continues.
        /// </summary>
        private Type[] GetDataTypes(string[] assembliesFiles)
        {
            List<Type> types = new List<Type>();
            foreach (string filename in assembliesFiles)
            {
                this.log.LogDebug(null, "loading assembly '{0}'", filename);

                Assembly assembly = Assembly.LoadFile(filename);
                if (assembly == null)
                {
                    this.log.LogWarn(null, String.Format("couldn't load assembly '{0}'", filename));
                    continue;
                }
                this.log.LogDebug(null, "looking datatypes in '{0}'", assembly);
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsGenericTypeDefinition) continue;
                    if (type.IsEnum || (type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0))
                        types.Add(type);
                }
            }
            return types.ToArray();
        }

        /// <summary>
        /// Obtiene los tipos conocidos que declaran los ensambles de clientes referenciados,
        /// el frontend framework y los clientes de servicios core, más algunos built-ins.
        /// </summary>
        /// <returns></returns>
        private string[] GetKnownTypes()
        {
            // The frontend framework and core services clients are appended unless the exact same
            // path string is already among the referenced assemblies. Silverlight parsing needs
            // SilverlightLibsDirectory, so it throws when that is not set.
            List<string> tokn = new List<string>();
            List<string> files = new List<string>();
            files.AddRange(ReferencedClientsAssemblies ?? new string[] {});
            if (!files.Contains(frontendframeworkdll)) files.Add(frontendframeworkdll);
            if (!files.Contains(coreServicesClientsDll)) files.Add(coreServicesClientsDll);

            if (this.Platform == TargetFramework.DotNet)
            {
                tokn.AddRange(AssemblyTypesParser.ParseDotNetAssemblies(files.ToArray()));
            }
            else
            {
                if (string.IsNullOrEmpty(this.SilverlightLibsDirectory)) throw new Exception("SilverlightLibsDirectory property must be set");
                tokn.AddRange(AssemblyTypesParser.ParseSLAssemblies(files.ToArray(), this.SilverlightLibsDirectory));
            }

            // Algunos built-ins que quedan fuera del alcance de la evaluación de los tipos de servicios
            tokn.Add(typeof(DayOfWeek).FullName);
            tokn.Add("System.Data.ParameterDirection");

            return tokn.ToArray();
        }

        /// <summary>
        /// ToDictionary throws on a duplicate interface. GetServicesContractsTypes never places the
        /// same interface in two entries, so one assembly's array has none. The tuples returned by
        /// the utility are mapped back from interface type to the ContractType that carries the
        /// service name.
        /// </summary>
        private static Dictionary<ContractType, ContractDescription> GetContracts(IEnumerable<ContractType> contractsTypes, int? maxDegreeOfParallelism)
        {
            Dictionary<Type, ContractType> serviceTypesContracts = contractsTypes.ToDictionary(x => x.InterfaceType);
            Dictionary<ContractType, ContractDescription> contracts = new Dictionary<ContractType, ContractDescription>();
            foreach (Tuple<Type, ContractDescription> contract in ServiceTypeUtility.GetContracts(serviceTypesContracts.Keys.ToArray(), true, true, maxDegreeOfParallelism))
            {
                ContractType contractType = serviceTypesContracts[contract.Item1];
                contracts[contractType] = contract.Item2;
            }
            return contracts;
        }

        private Assembly[] GetModuleServicesAssemblies(string moduleServicesDir)
        {
            if (!Directory.Exists(moduleServicesDir)) throw new Exception(string.Format("module services directory '{0}' does not exist", moduleServicesDir));
            return GetModuleServicesAssemblies(Directory.GetFiles(moduleServicesDir, "*.dll"));
        }

        /// <summary>
        /// Any file that loads as null aborts the whole run with an exception.
        /// </summary>
        private Assembly[] GetModuleServicesAssemblies(string[] assembliesFiles)
        {
            List<Assembly> assemblies = new List<Assembly>();
            foreach (string originalFile in assembliesFiles)
            {
                this.log.LogDebug(null, string.Format("loading module service assembly '{0}'", originalFile));
                Assembly assembly = Assembly.LoadFile(originalFile);
                if (assembly == null) throw new Exception(String.Format("cannot load module service assembly '{0}'", originalFile));
                assemblies.Add(assembly);
            }

            return assemblies.ToArray();
        }
        
        /// <summary>
        /// The interface set is shared across all assemblies, so an interface registered in an
        /// earlier file is attributed only to the first assembly in file order. Every loaded
        /// assembly gets an entry, even with an empty array.
        /// </summary>
        private Dictionary<Assembly, ContractType[]> GetServicesContractsTypes(string[] assembliesFiles)
        {
            Assembly[] assemblies = GetModuleServicesAssemblies(assembliesFiles);

            HashSet<Type> serviceTypesInterfaces = new HashSet<Type>();
            Dictionary<Assembly, ContractType[]> assemblyContractTypes = new Dictionary<Assembly, ContractType[]>();

            foreach (Assembly assembly in assemblies)
            {
                List<ContractType> contractsTypes = new List<ContractType>();

                Type[] serviceTypes = ServiceTypeUtility.FindAllServiceTypes(assembly);
                foreach (Type serviceType in serviceTypes)
                {
                    AutoRegisterServiceAttribute[] autoRegisterServiceAttributes = (AutoRegisterServiceAttribute[])serviceType.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false);

                    foreach (AutoRegisterServiceAttribute serviceAttr in autoRegisterServiceAttributes)
                    {
                        Type serviceInterface = serviceAttr.GetInterfaceFor(serviceType);
                        string serviceName = serviceAttr.Name;
                        if (!serviceTypesInterfaces.Contains(serviceInterface))
                        {
                            contractsTypes.Add(new ContractType(serviceInterface, serviceName));
                            serviceTypesInterfaces.Add(serviceInterface);
                        }
                    }
                }
                assemblyContractTypes.Add(assembly, contractsTypes.ToArray());
            }
            return assemblyContractTypes;
        }

        /// <summary>
        /// Matching uses the exact interface full name. Assemblies left with no match are removed
        /// entirely; for example, with ["A.IOrders"], an assembly declaring IOrders and IUsers
        /// keeps only IOrders, and one declaring only IUsers is dropped. The loop walks a copy of
        /// the keys because the dictionary is changed while looping.
        /// </summary>
        private Dictionary<Assembly, ContractType[]> GetServicesContractsTypes(string[] assembliesFiles, string[] contractTypesNames)
        {
            Dictionary<Assembly, ContractType[]> serviceTypes = this.GetServicesContractsTypes(assembliesFiles);
            List<Assembly> assemblies = new List<Assembly>(serviceTypes.Keys);

            while (assemblies.Count > 0)
            {
                ContractType[] x = serviceTypes[assemblies[0]];
                x = x.Where(contractType => contractTypesNames.Contains(contractType.InterfaceType.FullName)).ToArray();
                if (x.Count() == 0)
                    serviceTypes.Remove(assemblies[0]);
                else
                    serviceTypes[assemblies[0]] = x;
                assemblies.RemoveAt(0);
            }

            return serviceTypes;
        }

        /// <summary>
        /// The disabled flag makes a second call a no-op, so the saved originals are not
        /// overwritten with true. The switches are static, so they affect everything in the process
        /// until RestoreDynamicKnownTypes runs.
        /// </summary>
        private void DisableDynamicKnownTypes() 
        {
            if (disabled) return;

            this.oldDataPair = DataPairKnownTypes.DisableDynamicKnownTypes;
            this.oldBaseActionType = BaseActionTypeKnownTypes.DisableDynamicKnownTypes;
            DataPairKnownTypes.DisableDynamicKnownTypes = true;
            BaseActionTypeKnownTypes.DisableDynamicKnownTypes = true;
            disabled = true;
        }

        /// <summary>
        /// Does nothing unless the switches were disabled by this instance, so calling it without a
        /// prior disable leaves them as they are.
        /// </summary>
        private void RestoreDynamicKnownTypes()
        {
            if (!disabled) return;

            DataPairKnownTypes.DisableDynamicKnownTypes = this.oldDataPair;
            BaseActionTypeKnownTypes.DisableDynamicKnownTypes = this.oldBaseActionType;
            disabled = false;
        }
    }
}
