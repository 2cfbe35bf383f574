/*
 * Serves clients of a WCF service host in two ways: it turns configured endpoint definitions into
 * binding descriptions and URLs, and it lists and returns the library files a client downloads for
 * each install type. Files come from three sources: resource records kept through the ORM and
 * stored under module or lib directories, dynamic known types directories under the instance
 * Control directory, and fixed DLLs in the framework directory. GetDLLList enumerates files per
 * install type, and GetDLL resolves one name per install type from mostly the same sources. Both
 * first reset the process current directory to the application base so that the relative paths
 * used here resolve there. Static helpers also deploy or remove resource files together with their
 * ORM records.
 */
#region using

using System;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.Utilities;
using System.ServiceModel;
using System.IO;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Data.DataTypes;
using System.Collections.Generic;
using TorveNor.ServiceLayer;
using System.Linq;

using System.Security;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Folder;
using RenroNix.ServicesDomain;

#endregion

namespace RenroNix
{
    /// <summary>
    /// IncludeExceptionDetailInFaults makes WCF put exception details into the faults it sends
    /// back, so the messages of the exceptions thrown below reach remote callers.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ServiceHostManager : BaseEntityService<ServiceRegistration>, IServiceHostManager
    {
        /// <summary>
        /// Returns the binding defintion based on the BindingType that is being requested
        /// </summary>
        /// <param name="bindingType">the type of binding</param>
        public BindingDefinition GetBindingDefinition(BindingType bindingType)
        {
            EndPointDefinition initEndPoint;
            EndPointDefinition epDefintion;
            BindingDefinition bindingInfo;

            // In initialization mode only the single initialization endpoint counts: a request for
            // any other binding type gets null and does not fall back to the defined endpoints.
            if (ZenreLia.Utilities.WCFServiceManager.IsInitilizationOn)
            {
                initEndPoint = Settings.GetSettings().InitializationEndPoint;

                // A missing initialization endpoint in this mode is a configuration error and
                // throws, whereas a binding type that does not match simply returns null.
                if (initEndPoint == null)
                    throw new Exception("Initialization is On, but there's no Initialization EndPoint");

                if (initEndPoint.Type != bindingType)
                    return null;

                epDefintion = initEndPoint;
            }
            else
            {
                // If several defined endpoints share the requested type, the first one in
                // configuration order wins; if there is none, the caller gets null.
                epDefintion = Settings.InstanceSettings.DefinedEndPoints.FirstOrDefault(e => e.Type == bindingType);

                if (epDefintion == null) 
                    return null;
            }

            bindingInfo = null;
            // Each concrete endpoint definition maps to its matching binding definition, and only
            // the security mode is carried over here; any other endpoint class throws, so
            // bindingInfo is set whenever execution passes this chain.
            if (epDefintion is BasicHTTPEndPointDefinition)
                bindingInfo = new BasicHttpBindingDefinition()
                {
                    SecurityMode = (epDefintion as BasicHTTPEndPointDefinition).SecurityMode
                };
            else if (epDefintion is WSHTTPEndPointDefinition)
                bindingInfo = new WSHttpBindingDefinition()
                {
                    SecurityMode = (epDefintion as WSHTTPEndPointDefinition).SecurityMode
                };
            else if (epDefintion is NetNamedEndPointDefinition)
                bindingInfo = new NetNamedBindingDefinition()
                {
                    SecurityMode = (epDefintion as NetNamedEndPointDefinition).SecurityMode
                };
            else if (epDefintion is NetTcpEndPointDefinition)
                bindingInfo = new NetTcpBindingDefinition()
                {
                    SecurityMode = (epDefintion as NetTcpEndPointDefinition).SecurityMode
                };
            else
                throw new Exception("unknown type");

            // These size and timeout limits live on the common base class, so they are copied the
            // same way for every binding kind.
            bindingInfo.MaxArrayLength = epDefintion.MaxArrayLength;
            bindingInfo.MaxReceivedMessageSize = epDefintion.MaxReceivedMessageSize;
            bindingInfo.ReceiveTimeout = epDefintion.ReceiveTimeout;

            return bindingInfo;
        }

        /// <summary>
        /// Returns the service url
        /// </summary>
        /// <param name="ServiceContractName">the name of the contract to get the url for</param>
        /// <param name="host">the host name</param>
        /// <param name="bindingType">the type of binding to retrieve the url for</param>
        public string GetServiceUrl(string ServiceContractName, string host, BindingType bindingType)
        {
            // Only null is rejected for host; an empty contract name is rejected as well as null.
            if (String.IsNullOrEmpty(ServiceContractName)) throw new ArgumentException("ServiceContractName cannot be null nor empty", "ServiceContractName");
            if (host == null) throw new ArgumentNullException("host");

            // A null URL means the service manager has no address for this contract and binding,
            // and it is passed on as null instead of throwing.
            string url = ZenreLia.Utilities.WCFServiceManager.GetInstance().GetServiceUrl(ServiceContractName, bindingType);

            if (url == null) return null;

            Uri uri = new Uri(url);

            UriBuilder sb = new UriBuilder(uri.Scheme, host, uri.Port, uri.AbsolutePath);

            return sb.Uri.AbsoluteUri;
        }


        /// <summary>
        /// Returns the service mex url
        /// </summary>
        /// <param name="ServiceContractName">the name of the contract to retrieve the import url for</param>
        /// <returns></returns>
        public string GetServiceMetadataUrl(string ServiceContractName)
        {
            if (String.IsNullOrEmpty(ServiceContractName)) throw new ArgumentException("ServiceContractName cannot be null nor empty", "ServiceContractName");

            // The registration is looked up by contract name; a missing registration or one with
            // no service name throws, because no URL can be built from it.
            ServiceRegistration reg = orm.Fetch(ServiceContractName, false, true);

            if (reg == null)
                throw new Exception(String.Format("service with contract '{0}' is not registered", ServiceContractName));

            if (String.IsNullOrEmpty(reg.ServiceName))
                throw new Exception("ServiceRegistration.ServiceName cannot be null nor empty");

            // The metadata address always comes from the first basic HTTP endpoint, whatever
            // bindings the service uses; the cast cannot fail because the predicate matches only
            // that type, and a null result stays null.
            BasicHTTPEndPointDefinition bindingDefintion = (BasicHTTPEndPointDefinition)Settings.InstanceSettings.DefinedEndPoints.FirstOrDefault(e => e is BasicHTTPEndPointDefinition);
            if (bindingDefintion == null)
                throw new Exception("No http endpoint available.");

            // The endpoint builds the address from the registered service name, and ?wsdl is
            // appended, which is the standard WCF query for the WSDL document.
            return bindingDefintion.GetUrl(reg.ServiceName) + "?wsdl";
        }
        /// <summary>
        /// Returns the dlls that are available from the host
        /// </summary>
        /// <param name="typeOfInstall">the type of resource</param>
        public FileInfoData[] GetDLLList(InstallType typeOfInstall)
        {

            // Later checks use relative paths such as .\framework, .\lib\ and .\Modules, including
            // those in GetResources, and these resolve against the current directory; the change
            // applies to the whole process.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // Each generated client DLL is added only when it exists on disk, so a missing one is
            // silently left out of the list.
            string clientLibDir = Settings.InstanceSettings.ServiceClientDlls;
            
            FileInfo netClientDllInfo = new FileInfo(Path.Combine(clientLibDir, "RuntimeCompiledAssemblyServicesClients.Net.dll"));
            FileInfo slClientDllInfo = new FileInfo(Path.Combine(clientLibDir, "RuntimeCompiledAssemblyServicesClients.SL.dll"));

            List<FileInfoData> result = new List<FileInfoData>();

            // WebLibrary and CliLibrary lists are built the same way: registered resources, then
            // .NET dynamic known types, then the .NET client DLL. Silverlight uses the SL
            // variants, AgentLibrary adds CLI libraries, and the core types list fixed framework
            // files and throw when one is missing.
            switch (typeOfInstall)
            {
                // Services have no download path, so this case is logged and throws.
                case InstallType.Service:
                    log.LogError(null, "Services can only be uploaded");
                    throw new Exception("Services can only be uploaded");
                case InstallType.WebLibrary:
                    result.AddRange(GetResources<WebLibrary>());
                    result.AddRange(GetDynamicKnownTypesFilesListForNet());
                    if (netClientDllInfo.Exists) result.Add(new FileInfoData(netClientDllInfo));
                    break;
                case InstallType.CliLibrary:
                    result.AddRange(GetResources<CliLibrary>());
                    result.AddRange(GetDynamicKnownTypesFilesListForNet());
                    if (netClientDllInfo.Exists) result.Add(new FileInfoData(netClientDllInfo));
                    break;
                case InstallType.SilverlightLibrary:
                    result.AddRange(GetDynamicKnownTypesFilesListForSL());
                    result.AddRange(GetResources<SilverLightLibrary>());
                    if (slClientDllInfo.Exists) result.Add(new FileInfoData(slClientDllInfo));
                    break;
                case InstallType.WebPageFiles:
                    result.AddRange(GetResources<WebPagesFile>());
                    break;
                case InstallType.AgentLibrary:
                    // Agents also receive every CLI library, which matches the fallback to
                    // CliLibrary in GetDLL.
                    result.AddRange(GetResources<AgentLibrary>().ToArray());
                    result.AddRange(GetResources<CliLibrary>());
                    result.AddRange(GetDynamicKnownTypesFilesListForNet());
                    if (netClientDllInfo.Exists) result.Add(new FileInfoData(netClientDllInfo));
                    break;
                case InstallType.CoreDotNetDll:
                    var refDllFileInfo = new FileInfo(Path.Combine(@".\framework", "TorveNor.Net.dll"));
                    if (!refDllFileInfo.Exists) throw new Exception(String.Format("{0} not found under .\\framework", "TorveNor.Net.dll"));
                    result.Add(new FileInfoData(refDllFileInfo));

                    refDllFileInfo = new FileInfo(Path.Combine(@".\framework", "CoreServicesClients.Net.dll"));
                    if (!refDllFileInfo.Exists) throw new Exception(String.Format("{0} not found under .\\framework", "CoreServicesClients.Net.dll"));
                    result.Add(new FileInfoData(refDllFileInfo));
                    break;
                case InstallType.CoreSilverlightDll:
                    var slDllFileInfo = new FileInfo(Path.Combine(@".\framework", "TorveNor.SL.dll"));
                    if (!slDllFileInfo.Exists) throw new Exception(String.Format("{0} not found under .\\framework", "TorveNor.SL.dll"));
                    result.Add(new FileInfoData(slDllFileInfo));
                    break;
                default:
                    throw new NotSupportedException(string.Format("resource type {0} is not supported", typeOfInstall));
            }

            return result.ToArray();
        }

        /// <summary>
        /// The dll as FileData that was requested
        /// </summary>
        /// <param name="name">the name of the dll</param>
        /// <param name="typeOfInstall">teh type of resource</param>
        public FileData GetDLL(string name, InstallType typeOfInstall)
        {
            // A null name throws; any other string is looked up below, and a name that matches
            // nothing mostly gives null, though the core cases throw.
            if (name == null) throw new ArgumentNullException("name");

            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // Here the client DLL directory is the fixed relative path
            // .\Instances\Control\ServiceClientDlls, resolved against the base directory that was
            // just set.
            string clientLibDir = Path.Combine(@".\Instances\Control", "ServiceClientDlls");
            
            FileInfo netClientDllInfo = new FileInfo(Path.Combine(clientLibDir, "RuntimeCompiledAssemblyServicesClients.Net.dll"));
            FileInfo slClientDllInfo = new FileInfo(Path.Combine(clientLibDir, "RuntimeCompiledAssemblyServicesClients.SL.dll"));

            switch (typeOfInstall)
            {
                case InstallType.Service:
                    log.LogError(null, "Services can only be uploaded");
                    throw new Exception("Services can only be uploaded");
                case InstallType.WebLibrary:
                    // Lookup order is: a dynamic known types file (exact, case-sensitive name
                    // match), then the generated .NET client DLL (case-insensitive), then a
                    // resource record whose file_name equals the name. The first hit is returned.
                    if (Array.Exists(GetDynamicKnownTypesFilesListForNet(), f => f.FileName == name))
                        return GetDynamicKnownTypesFileForNet(name);
                    else if (String.Compare(name, "RuntimeCompiledAssemblyServicesClients.Net.dll", true) == 0)
                        return GetFileData(netClientDllInfo);
                    else
                    {
                        // If several records share the file name, the first one returned by the
                        // ORM is used; none gives null.
                        var resources = (WebLibrary[])orm.Fetch(typeof(WebLibrary), new WhereCondition[] { new FieldWhereCondition("file_name", QueryMatchType.Equals, name) }, false, true);

                        if (resources.Length > 0)
                        {
                            return GetFileData(resources[0].GetFile());
                        }
                        else return null;
                    }
                case InstallType.CliLibrary:
                    if (Array.Exists(GetDynamicKnownTypesFilesListForNet(), f => f.FileName == name))
                        return GetDynamicKnownTypesFileForNet(name);
                    else if (String.Compare(name, "RuntimeCompiledAssemblyServicesClients.Net.dll", true) == 0)
                        return GetFileData(netClientDllInfo);
                    else
                    {
                        var resources = (CliLibrary[])orm.Fetch(typeof(CliLibrary), new WhereCondition[] { new FieldWhereCondition("file_name", QueryMatchType.Equals, name) }, false, true);

                        if (resources.Length > 0)
                        {
                            return GetFileData(resources[0].GetFile());
                        }
                        else return null;
                    }
                case InstallType.SilverlightLibrary:
                    
                    // This name is checked first, case-insensitively, and served from .\framework
                    // even though GetDLLList does not list it for this install type.
                    if (String.Compare(name, "CoreServicesClients.SL.dll", true) == 0)
                    {
                        string sl = Path.Combine(@".\framework", "CoreServicesClients.SL.dll");
                        return GetFileData(new FileInfo(sl));
                    }
                    else
                    {
                        if (Array.Exists(GetDynamicKnownTypesFilesListForSL(), f => f.FileName == name))
                            return GetDynamicKnownTypesFileForSL(name);
                        else if (String.Compare(name, "RuntimeCompiledAssemblyServicesClients.SL.dll", true) == 0)
                            return GetFileData(slClientDllInfo);
                        else
                        {
                            var resources = (SilverLightLibrary[])orm.Fetch(typeof(SilverLightLibrary), new WhereCondition[] { new FieldWhereCondition("file_name", QueryMatchType.Equals, name) }, false, true);
                            if (resources.Length > 0)
                            {
                                return GetFileData(resources[0].GetFile());
                            }
                            else return null;
                        }
                    }
                case InstallType.WebPageFiles:
                    // Web page files come only from registered records, with no dynamic or
                    // generated files.
                    var pages = (WebPagesFile[])orm.Fetch(typeof(WebPagesFile), new WhereCondition[] { new FieldWhereCondition("file_name", QueryMatchType.Equals, name) }, false, true);
                    if (pages.Length > 0)
                    {
                        return GetFileData(pages[0].GetFile());
                    }
                    else return null;
                case InstallType.AgentLibrary:
                    // A name that is not registered as an agent library is resolved again with the
                    // CLI rules, so agents can also fetch dynamic known types, the .NET client DLL
                    // and CLI libraries.
                    var agents = (AgentLibrary[])orm.Fetch(typeof(AgentLibrary), new WhereCondition[] { new FieldWhereCondition("file_name", QueryMatchType.Equals, name) }, false, true);

                    if (agents.Length > 0)
                    {
                        return GetFileData(agents[0].GetFile());
                    }
                    else
                    {
                        return GetDLL(name, InstallType.CliLibrary);
                    }
                case InstallType.CoreDotNetDll:
                    // The match is an ordinal substring test on each full path in .\framework, so
                    // the first file in listing order that contains name is returned; an empty
                    // name matches the first file. If nothing matches, it throws.
                    string[] filesInFrameworkDir = Directory.GetFiles(@".\framework");
                    foreach (string file in filesInFrameworkDir)
                    {
                        if (file.Contains(name))
                        {
                            return GetFileData(new FileInfo(file));
                        }
                    }
                    throw new Exception("Request resource not found.");
                case InstallType.CoreSilverlightDll:
                    // The name is ignored here: the same SL core file is always returned, and
                    // GetFileData throws if it is missing.
                    var dllFileInfo = new FileInfo(Path.Combine(@".\framework", "TorveNor.SL.dll"));
                    return GetFileData(dllFileInfo);
                default:
                    throw new NotSupportedException(string.Format("resource type {0} is not supported", typeOfInstall));
            }
        }

        /// <summary>
        /// Returns the proxy information like baseurl and binding
        /// </summary>
        /// <param name="portalUrl">the portalurl</param>
        /// <param name="bindingType">the type of binding</param>
        public ProxyInfo GetProxyInfo(string portalUrl, BindingType bindingType)
        {
            ProxyInfo result = new ProxyInfo();
            // First throws when no defined endpoint has this type, and the base URL always comes
            // from the defined endpoints, whereas GetBindingDefinition may use the initialization
            // endpoint and return null.
            EndPointDefinition epDefintion =
                Settings.InstanceSettings.DefinedEndPoints.First(e => e.Type == bindingType);
            // An empty service name asks the endpoint for its base address, with no service path.
            result.BaseUrl = epDefintion.GetUrl(String.Empty);
            result.BindingDefintion = GetBindingDefinition(bindingType);
            return result;
        }

        /// <summary>
        /// The body is empty, so a call only reaches the service and does nothing more.
        /// </summary>
        public void Warmup()
        {
            
        }

        public override void Delete(AbstractUserContext userContext, string id)
        {
            base.Delete(userContext, id);
        }

        /// <summary>
        /// Service Host does not allow Create operations from the Studio
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="userContext"></param>
        /// <returns></returns>
        public override BaseActionType[] GetCreateMethods(Folder folder, AbstractUserContext userContext)
        {
            // An empty array means no create actions are offered for this entity type.
            return new BaseActionType[]{};
        }

        #region Helpers
        /// <summary>
        /// One static logger under the "Server" name, shared by instance methods and static
        /// helpers.
        /// </summary>
        static Log log = new Log("Server");

        /// <summary>
        /// Returns the bytes of the the file
        /// </summary>
        /// <param name="fileInfo">the fileinfo to use</param>
        private static FileData GetFileData(FileInfo fileInfo)
        {
            if (fileInfo == null) throw new ArgumentNullException("fileInfo");
            // A missing file is logged with its full path, but the thrown exception carries only a
            // generic message, so the path does not reach the caller.
            if (!fileInfo.Exists)
            {
                if (log.IsErrorEnabled) log.LogError(null, "file " + fileInfo.FullName + " does not exist");
                throw new Exception("file does not exist");
            }
            return FileData.ReadFileData(fileInfo.FullName);
        }

        /// <summary>
        /// Returns all the file info for resources based on a resource type
        /// </summary>
        /// <typeparam name="T">the type of resource</typeparam>
        private static FileInfoData[] GetResources<T>() where T : AbstractServiceResource
        {
            List<FileInfoData> temp = new List<FileInfoData>();
            // A new typed ORM is created per call, because the inherited instance ORM cannot be
            // used from this static method.
            ORM<T> orm = new ORM<T>();
            string directoryForResource = GetResourceDirName(typeof(T));

            foreach (T resource in orm.Fetch(false, false))
            {
                string resourceDir;
                // A resource that belongs to a module lives under .\Modules\<ModuleName>\<dir>,
                // otherwise under .\lib\<dir>. For example, a CliLibrary with module "M1" and file
                // "a.dll" gives .\Modules\M1\CLIDlls\a.dll.
                if (resource.ModuleName != null)
                {
                    resourceDir = Path.Combine(@".\Modules", resource.ModuleName);
                    resourceDir = Path.Combine(resourceDir, directoryForResource);
                }
                else
                {
                    resourceDir = Path.Combine(@".\lib\", directoryForResource);
                }
                string path = Path.Combine(resourceDir, resource.FileName);
                var resourceFileInfo = new FileInfo(path);
                // Records whose file is missing on disk are logged as warnings and skipped, so the
                // result can be shorter than the number of records.
                if (resourceFileInfo.Exists)
                    temp.Add(new FileInfoData(resourceFileInfo));
                else
                {
                    log.LogWarn(null, String.Format("{0} resource does not exists at '{1}'", typeof(T).Name, path));
                }
            }

            return temp.ToArray();
        }

        /// <summary>
        /// Returns the directory name that a resource should be placed in
        /// </summary>
        /// <param name="resourceType">the type of resource to retrieve the directory for</param>
        private static string GetResourceDirName(Type resourceType)
        {
            if (resourceType == null) throw new ArgumentNullException("resourceType");
            // Types are compared for exact equality, so a subclass of a listed resource type
            // passes this check but then throws NotSupportedException below.
            if (!typeof(AbstractServiceResource).IsAssignableFrom(resourceType)) throw new ArgumentException(String.Format("type '{0}' is not a resource type", resourceType), "resourceType");

            if (resourceType == typeof(WebLibrary))
                return "WebHostFiles";
            if (resourceType == typeof(WebPagesFile))
                return "WebPages";
            if (resourceType == typeof(CliLibrary))
                return "CLIDlls";
            if (resourceType == typeof(SilverLightLibrary))
                return "SilverlightDlls";
            if (resourceType == typeof(AgentLibrary))
                return "AgentDlls";

            throw new NotSupportedException(String.Format("resource type is not supported '{0}' or is not a resource type", resourceType));
        }

        /// <summary>
        /// Installs a resource
        /// </summary>
        /// <param name="typeOfResource">the type of resource to install</param>
        /// <param name="directory">the directory to install the resource in</param>
        /// <param name="installThis">the dll to install</param>
        /// <param name="entityFolderID">the folder the entity should be in</param>
        private static void InstallResource(Type typeOfResource, string directory, FileData installThis, string entityFolderID)
        {
            if (typeOfResource == null) throw new ArgumentNullException("typeOfResource");
            if (!typeof(AbstractServiceResource).IsAssignableFrom(typeOfResource)) throw new ArgumentException("type passed in is not a resource type", "typeOfResource");

            if (log.IsDebugEnabled) log.LogDebug(null, "installing {0}", typeOfResource);
            // The target directory is created if needed; a failure there is logged and rethrown
            // with the original as inner exception.
            if (!Directory.Exists(directory))
            {
                if (log.IsDebugEnabled) log.LogDebug(null, "{0} directory does'not exists. Creating...", typeOfResource);
                try
                {
                    Directory.CreateDirectory(directory);
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled) log.LogError(null, ex, "error creating " + typeOfResource + "directory");
                    throw new Exception("error creating " + typeOfResource + " directory", ex);
                }
            }
            try
            {
                if (log.IsDebugEnabled) log.LogDebug(null, "deploying {0}", typeOfResource);
                // The file is deployed before the record is stored. A failure in either step is
                // logged and rethrown as a general exception.
                AssemblyDeployer.DeployAssembly(installThis.Contents, directory, installThis.FileName);
                if (log.IsDebugEnabled) log.LogDebug(null, "registering {0}", typeOfResource);
                DynamicORM newOrm = new DynamicORM();
                // Activator.CreateInstance needs a public parameterless constructor on the
                // resource type; without one it throws, and the catch below reports that.
                AbstractServiceResource entity = (AbstractServiceResource)Activator.CreateInstance(typeOfResource);
                // Entity name and file name are both set to the uploaded file name;
                // UninstallResource and GetResources later use FileName to find the file on disk.
                entity.EntityName = entity.FileName = installThis.FileName;
                entity.EntityFolderID = entityFolderID;
                newOrm.Store(entity);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.LogError(null, ex, "Error installing " + typeOfResource.ToString());
                throw new Exception("Error installing " + typeOfResource.ToString());
            }
        }

        /// <summary>
        /// Uninstalls a resource
        /// </summary>
        /// <param name="typeOfResource">the type of resource to install</param>
        /// <param name="directory">the directory to install the resource in</param>
        /// <param name="id">the id of the resource to remove</param>
        private static void UninstallResource(Type typeOfResource, string directory, string id)
        {
            if (typeOfResource == null) throw new ArgumentNullException("typeOfResource");
            if (!typeof(AbstractServiceResource).IsAssignableFrom(typeOfResource)) throw new ArgumentException("type passed in is not a resource type", "typeOfResource");

            if (log.IsDebugEnabled) log.LogDebug(null, "uninstalling {0} {1}", typeOfResource, id);
            DynamicORM newOrm = new DynamicORM();
            // An unknown id throws before anything is fetched or deleted.
            if (!newOrm.Exists(typeOfResource, id, false, true))
            {
                if (log.IsErrorEnabled) log.LogError(null, typeOfResource.ToString() + " with id " + id + " does not exist");
                throw new Exception(typeOfResource.ToString() + " with id " + id + " does not exist");
            }
            if (log.IsDebugEnabled) log.LogDebug(null, "fetching {0} {1}", typeOfResource, id);
            AbstractServiceResource resource = (AbstractServiceResource)newOrm.Fetch(typeOfResource, id, false, true);
            
            // A missing directory throws without touching the file or the record.
            if (Directory.Exists(directory))
            {
                var file = Path.Combine(directory, resource.FileName);
                try
                {
                    if (log.IsDebugEnabled) log.LogDebug(null, "deleting library " + file);
                    // The file is deleted before the ORM record, so if deletion fails the record
                    // stays. File.Delete does not throw when the file is already absent, so a
                    // missing file still lets the record be removed.
                    File.Delete(file);
                    if (log.IsDebugEnabled) log.LogDebug(null, "library was successfully deleted" + file);
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled) log.LogError(null, ex, string.Format("error deleting library {0}", file));
                    throw new Exception(string.Format("error deleting library {0}", file), ex);
                }
                if (log.IsDebugEnabled) log.LogDebug(null, "removing {0} {1} from ORM", typeOfResource, id);

                try
                {
                    newOrm.Delete(typeOfResource, id);
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled) log.LogError(null, ex, string.Format("error removing {0} '{1}' from ORM", typeOfResource, id));
                    throw new Exception(string.Format("error removing {0} '{1}' from ORM", typeOfResource, id), ex);
                }
            }
            else
            {
                if (log.IsErrorEnabled) log.LogError(null, typeOfResource.ToString() + " directory does not exist");
                throw new Exception(typeOfResource.ToString() + " directory does not exist");
            }
        }

        public InstalledService[] GetAllServices()
        {
            List<InstalledService> installedServices = new List<InstalledService>();
            // All registrations are read under a system user context, regardless of who calls.
            ServiceRegistration[] all = base.GetAll(new SystemUserContext());
            foreach (ServiceRegistration reg in all)
            {
                // Any contract other than the three management contracts is always listed. Those
                // three are listed only when ServiceLoader reports them as hosted; for example, an
                // unhosted IServiceFetcher registration is left out.
                if ((reg.ServiceInterfaceName != typeof(IServiceFetcher).FullName
                    && reg.ServiceInterfaceName != typeof(IServiceInstaller).FullName
                    && reg.ServiceInterfaceName != typeof(IServiceHostManager).FullName)
                    // if it is one of our services, but it isn't loaded into an AppDomain
                    // we don't want to display to the user, as they can't do anything to it
                    || ServiceLoader.Instance.IsHosted(reg.ServiceInterfaceName))
                {
                    installedServices.Add(new InstalledService()
                    {
                        ContractName = reg.ServiceInterfaceName,
                        InstanceTypeName = reg.ServiceImplementationName
                    });
                }
            }

            return installedServices.ToArray();
        }

        public FileData GetDynamicKnownTypesFileForNet(string fileName)
        {
            // Files are looked up under <InstanceBaseDirectory>\Control\DynamicKnownTypes.Net. A
            // name that resolves outside that directory, an empty name and a missing file all
            // raise FileNotFoundException.
            string instanceDir = Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control");
            string filePath = GetPathInDirectory(Path.Combine(instanceDir, "DynamicKnownTypes.Net"), fileName);
            if (filePath == null || !File.Exists(filePath)) throw new FileNotFoundException(String.Format("dynamic known types file '{0}' was not found", fileName), fileName);
            // The returned FileData carries the requested name, not the resolved path.
            return new FileData(fileName, File.ReadAllBytes(filePath));
        }

        public FileData GetDynamicKnownTypesFileForSL(string fileName)
        {
            // Same as the .NET variant, but rooted at the DynamicKnownTypes.SL directory.
            string instanceDir = Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control");
            string filePath = GetPathInDirectory(Path.Combine(instanceDir, "DynamicKnownTypes.SL"), fileName);
            if (filePath == null || !File.Exists(filePath)) throw new FileNotFoundException(String.Format("dynamic known types file '{0}' was not found", fileName), fileName);
            return new FileData(fileName, File.ReadAllBytes(filePath));
        }

        /// <summary>
        /// Returns the full path of a file inside the given directory, or null if the name points outside of it
        /// </summary>
        /// <param name="directory">the directory the file must be in</param>
        /// <param name="fileName">the name of the file</param>
        private static string GetPathInDirectory(string directory, string fileName)
        {
            if (String.IsNullOrEmpty(fileName)) return null;
            // The base is normalized to end in exactly one separator, so the prefix test cannot
            // accept a sibling such as DynamicKnownTypes.NetX.
            string baseDir = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." segments: "..\x.dll" resolves to the Control directory
            // itself and fails the prefix test. A rooted fileName replaces the base in
            // Path.Combine and is rejected the same way unless it lies inside.
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            // The prefix comparison ignores case, matching how Windows paths compare.
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) return null;
            return fullPath;
        }

        public FileInfoData[] GetDynamicKnownTypesFilesListForNet()
        {
            string instanceDir = Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control");
            string fullPath = Path.Combine(instanceDir, "DynamicKnownTypes.Net");
            // This runs before listing, because Directory.GetFiles throws
            // DirectoryNotFoundException on a missing directory.
            FileUtilities.CheckExistsAndCreateDir(fullPath);
            var files = new List<FileInfoData>();
            // Only files directly in this directory are listed, not subdirectories, and their
            // names are what GetDLL matches against exactly.
            foreach (string file in Directory.GetFiles(fullPath))
            {
                files.Add(new FileInfoData(file));
            }
            return files.ToArray();
        }

        public FileInfoData[] GetDynamicKnownTypesFilesListForSL()
        {
            string instanceDir = Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control");
            string fullPath = Path.Combine(instanceDir, "DynamicKnownTypes.SL");
            // The Silverlight list is built the same way from the DynamicKnownTypes.SL directory,
            // which GetDLL searches for SilverlightLibrary requests.
            FileUtilities.CheckExistsAndCreateDir(fullPath);
            var files = new List<FileInfoData>();
            foreach (string file in Directory.GetFiles(fullPath))
            {
                files.Add(new FileInfoData(file));
            }
            return files.ToArray();
        } 
        #endregion Helpers
    }
}
