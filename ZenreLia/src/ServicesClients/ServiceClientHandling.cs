/*
 * Regenerates services client assemblies for a set of service interfaces. UpdateServicesClients
 * resolves each interface name to a Type and groups one ContractType per interface under its
 * declaring assembly. It runs Generate only when ServiceClientHelper reports that those assemblies
 * need an update. Generate processes the handlers in turn: it recreates each handler's code
 * directory and builds contract descriptions, which are cached across handlers. It then configures
 * a generator, feeds it the assemblies in sorted order, compiles to the handler's output path and
 * calls PostProcess. A failure at any step throws and stops the remaining handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel.Description;
using TorveNor;
using TorveNor.Utilities;
using ZenreLia.ServicesClients.Generators;
using ZenreLia.ServicesClients.Handlers;
using DotNetHandler = ZenreLia.ServicesClients.Handlers.DotNetHandler;
using ZenreLia.ServicesClients.Utilities;
using TorveNor.ServiceLayer;
using SilverlightHandler = ZenreLia.ServicesClients.Handlers.SilverLightHandler;

namespace ZenreLia.ServicesClients
{
	public static class ServiceClientHandling
	{
		private static Log log = new Log("ServiceClientHandling");
		private static readonly Assembly frameworkAssembly = typeof(TorveNor.ServiceLayer.Services.Folder.IFolderService).Assembly;
		/// <summary>
		/// Fixed order, .NET handler first and then Silverlight; Generate and
		/// CleanUpServicesClientsCode both walk this array.
		/// </summary>
		private static readonly IServicesClientsHandler[] handlers = new IServicesClientsHandler[] { new DotNetHandler(), new SilverlightHandler() };

		public static void UpdateServicesClients(ServiceInfo[] servicesInfo)
		{
			// A null argument raises ArgumentException, not ArgumentNullException.
			if (servicesInfo == null)
				throw new ArgumentException("servicesInfo argument cannot be null", "servicesInfo");
			if (servicesInfo.Length == 0)
				throw new ArgumentException("servicesInfo length cannot be 0", "servicesInfo");

			// Keyed by the assembly that declares each interface; each list holds at most one
			// ContractType per interface.
			Dictionary<Assembly, List<ContractType>> contractArchives = new Dictionary<Assembly, List<ContractType>>();
			foreach (ServiceInfo serviceInfo in servicesInfo)
			{
				// One unresolved name logs and throws, aborting the whole update before any
				// directory is touched.
				Type serviceType = TypeUtilities.FindTypeByFullName(serviceInfo.ServiceInterfaceName);
				if (serviceType == null)
				{
					if (log.IsErrorEnabled)
						log.LogError("Service Interface Type "+serviceInfo.ServiceInterfaceName+ " was not found");
					throw new Exception("Service Interface Type "+serviceInfo.ServiceInterfaceName+ " was not found");
				}
				if (!contractArchives.ContainsKey(serviceType.Assembly))
					contractArchives.Add(serviceType.Assembly, new List<ContractType>());

				// An interface is generated once, under the first service name given for it.
				if (!contractArchives[serviceType.Assembly].Any(c => c.InterfaceType == serviceType))
					contractArchives[serviceType.Assembly].Add(new ContractType(serviceType, serviceInfo.ServiceName));
			}


			// The update check receives only the distinct contract assemblies, not the individual
			// services.
			if (ServiceClientHelper.NeedsUpdate(contractArchives.Keys.ToArray()))
			{
				log.LogDebug("update is required, generating services clients");
				Generate(contractArchives, handlers);
			}
			else
			{
				log.LogDebug("update is not required");
			}
		}

		/// <summary>
		/// Deletes only top-level files in each handler's code directory, leaving subdirectories. A
		/// missing directory throws, and the first file that cannot be deleted throws and stops the
		/// clean-up.
		/// </summary>
		internal static void CleanUpServicesClientsCode()
		{
			//Clean-up Code
			foreach (IServicesClientsHandler generationInfo in handlers)
			{
				if (!generationInfo.CodeDirectory.Exists)
					throw new Exception("code directory " + generationInfo.CodeDirectory.FullName + " does not exist");

				foreach (System.IO.FileInfo codeFile in generationInfo.CodeDirectory.GetFiles())
				{
					try
					{
						codeFile.Delete();
					}
					catch (Exception e)
					{
						if (log.IsErrorEnabled)
							log.LogError("error cleaning up code directory " + generationInfo.CodeDirectory.FullName + ". Code file " + codeFile.Name + " cannot be deleted.");
						throw new Exception("error cleaning up code directory " + generationInfo.CodeDirectory.FullName + ". Code file " + codeFile.Name + " cannot be deleted.", e);
					}
				}
			}
		}

		private static void Generate(Dictionary<Assembly, List<ContractType>> installedContractsTypes, IEnumerable<IServicesClientsHandler> generationInfo)
		{
			// Keyed by file name, so Add throws ArgumentException if two contract assemblies share
			// a file name.
			Dictionary<string, Assembly> sharedAssemblies = new Dictionary<string, Assembly>();
			foreach (Assembly installedAssembly in installedContractsTypes.Keys)
			{
				sharedAssemblies.Add(Path.GetFileName(installedAssembly.Location), installedAssembly);
			}

			// Filled once per ContractType and shared by all handlers: the first handler computes
			// every description, and later handlers filter all of them out and query nothing new.
			Dictionary<ContractType, ContractDescription> contracts = new Dictionary<ContractType, ContractDescription>();
			//Generating Code and Assemblies
			foreach (IServicesClientsHandler handler in generationInfo)
			{
				// Wiping the directory keeps files from an earlier run out of this compilation.
				if (Directory.Exists(handler.CodeDirectory.FullName))
					FileUtilities.DirectoryDelete(handler.CodeDirectory.FullName, true);
				Directory.CreateDirectory(handler.CodeDirectory.FullName);

				//create ContractDescription from ContractType

				if (log.IsDebugEnabled)
					log.LogDebug("getting contracts from contracts types");
				foreach (Assembly installedAssembly in installedContractsTypes.Keys)
				{
					var installedTypes = installedContractsTypes[installedAssembly];
					// E.g. with three contracts, the first handler passes all three here and the
					// second handler passes none.
					ContractType[] contractsTypes = installedTypes.Where(c => !contracts.ContainsKey(c)).ToArray();
					foreach(var contract in GetContracts(contractsTypes))
					{
						contracts[contract.Key] = contract.Value;
					}
				}
				
				//Generate
				if (log.IsDebugEnabled)
					log.LogDebug("Generating Code and Assembly " + handler.OutputAssemblyPath);

				log.LogDebug("Creating Generator. Handler : {0}", handler);
				AbstractServiceClientGenerator generator = handler.CreateGenerator();
				// Debug info comes from the global settings, not from the handler.
				generator.IncludeDebugInfo = Settings.GetSettings().GenerateServiceClientsAssemblyDebugInfo;

				generator.AddKnownTypes(handler.GetKnownTypes());
				log.LogDebug("Generating Code And Assembly. Generator : {0}", generator);


				// Both path checks run after the generator is created but before any code is
				// written.
				if (handler.OutputAssemblyPath == null)
				{
					log.LogError(string.Format("IServiceClientHandler.OutputAssemblyPath is null on generator '{0}'", handler));
					throw new Exception(string.Format("IServiceClientHandler.OutputAssemblyPath is null on generator '{0}'", handler));
				}

				string outputAssemblyDirectory = Path.GetDirectoryName(handler.OutputAssemblyPath);
				if (!Directory.Exists(outputAssemblyDirectory))
				{
					log.LogError(string.Format("output assembly directory '{0}' does not exist", outputAssemblyDirectory));
					throw new Exception(string.Format("output assembly directory '{0}' does not exist", outputAssemblyDirectory));
				}
				try
				{
					GenerateCodeAndAssembly(generator, installedContractsTypes, contracts, handler.CodeDirectory.FullName, handler.OutputAssemblyPath, true);
				}
				catch (Exception ex)
				{
					if (log.IsErrorEnabled)
						log.LogError(ex, "error generating Services Clients Code and Assembly");
					throw new Exception("error generating Services Clients Code and Assembly", ex);
				}


				log.LogDebug("Post Processing Handler {0}", handler);
				try
				{
					// Runs only after this handler's compilation succeeded.
					handler.PostProcess();
				}
				catch (Exception ex)
				{
					log.LogError(ex, "error executing Post Processing Handler " + handler);
					throw new Exception("error executing Post Processing Handler " + handler, ex);
				}
			}

		}

		/// <summary>
		/// Maps interface types back to their ContractType; ToDictionary would throw on a repeated
		/// interface, which UpdateServicesClients prevents by adding each interface once.
		/// </summary>
		private static Dictionary<ContractType, ContractDescription> GetContracts(IEnumerable<ContractType> contractsTypes, int? maxDegreeOfParallelism = null)
		{
			Dictionary<Type, ContractType> contractsDic = contractsTypes.ToDictionary(x => x.InterfaceType);
			
			Dictionary<ContractType, ContractDescription> result = new Dictionary<ContractType, ContractDescription>();
			var contracts = ServiceTypeUtility.GetContracts(contractsDic.Keys.ToArray(), true, true, maxDegreeOfParallelism);

			foreach(var contract in contracts)
			{
				// The indexer throws KeyNotFoundException if a returned type was not among those
				// requested.
				var contractType = contractsDic[contract.Item1];

				result[contractType] = contract.Item2;
			}
			return result;
		}

		private static void GenerateCodeAndAssembly(AbstractServiceClientGenerator generator, Dictionary<Assembly, List<ContractType>> contractsTypesToGenerate, Dictionary<ContractType, ContractDescription> contracts, string codeDirectory, string outputAssemblyPath, bool mustRecompile)
		{
			// With no assemblies, the generator is fed nothing but Compile still runs.
			if (contractsTypesToGenerate.Count > 0)
			{
				Assembly[] localArchives = contractsTypesToGenerate.Keys.ToArray();

				// Any return value is discarded, so the loop below uses whatever order the array
				// holds after this call.
				ServiceClientHelper.SortAssembliesByRefCount(localArchives);


				foreach (var assembly in localArchives)
				{
					Dictionary<ContractType, ContractDescription> assemblyContracts = new Dictionary<ContractType, ContractDescription>();
					foreach(var contractType in contractsTypesToGenerate[assembly])
					{
						// Generate fills contracts for every ContractType before this call, so
						// this lookup finds each one.
						assemblyContracts.Add(contractType, contracts[contractType]);

					}
					if(log.IsDebugEnabled)
						log.LogDebug("generating code for assembly " + assembly.FullName);
					generator.AddAssemblyContracts(assemblyContracts, assembly);
				}
			}
			generator.Compile(outputAssemblyPath);
		}
	}

}
