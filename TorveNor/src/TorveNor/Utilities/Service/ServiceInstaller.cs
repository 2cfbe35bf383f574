using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Utilities.Service
{
    /// <summary>
    /// Installs a module's files: each is recorded as a resource of its kind (<see cref="AbstractServiceResource"/>, the
    /// file staying in the module's folder, where <see cref="AbstractServiceResource.GetFile"/> finds it); a services
    /// assembly is loaded and its services registered (<see cref="ServiceRegistration"/>) for the server to host.
    /// </summary>
    public static class ServiceInstaller
    {
        private static readonly Log log = new Log("Utilities");

        private static AbstractServiceResource Find(Type resourceType, string fileName, string moduleName)
        {
            return new DynamicORM().Fetch(resourceType, new WhereCondition[] {
                new FieldWhereCondition("module_name", QueryMatchType.Equals, moduleName),
                new FieldWhereCondition("file_name", QueryMatchType.Equals, fileName) }, false, true).Cast<AbstractServiceResource>().FirstOrDefault();
        }

        /// <summary>True when the file was never installed for the module as that kind, or changed since.</summary>
        public static bool NeedsInstallation(Type resourceType, FileInfo file, string moduleName)
        {
            AbstractServiceResource resource = Find(resourceType, file.Name, moduleName);
            return resource == null || resource.FileSize != file.Length || Math.Abs((resource.FileLastModified - file.LastWriteTime).Ticks) >= TimeSpan.FromSeconds(1).Ticks;
        }

        private static void Install(Type resourceType, FileInfo file, string moduleName)
        {
            log.LogDebug("installing {0} {1} of module {2}", resourceType.Name, file.Name, moduleName);
            AbstractServiceResource resource = Find(resourceType, file.Name, moduleName) ?? (AbstractServiceResource)Activator.CreateInstance(resourceType);
            resource.EntityName = file.Name;
            resource.FileName = file.Name;
            resource.ModuleName = moduleName;
            resource.FileSize = file.Length;
            resource.FileLastModified = file.LastWriteTime;
            new DynamicORM().Store(resource);
        }

        public static void InstallCLIDll(FileInfo file, string moduleName) { Install(typeof(CliLibrary), file, moduleName); }
        public static void InstallWebDll(FileInfo file, string moduleName) { Install(typeof(WebLibrary), file, moduleName); }
        public static void InstallWebPage(FileInfo file, string moduleName) { Install(typeof(WebPagesFile), file, moduleName); }
        public static void InstallSilverlightDll(FileInfo file, string moduleName) { Install(typeof(SilverLightLibrary), file, moduleName); }
        public static void InstallAgentDll(FileInfo file, string moduleName) { Install(typeof(AgentLibrary), file, moduleName); }
        public static void InstallServiceDllResource(FileInfo file, string moduleName) { Install(typeof(ServiceLibrary), file, moduleName); }

        /// <summary>Loads the assembly and registers each of its [AutoRegisterService] services.</summary>
        public static void InstallServiceAssembly(string path, string moduleName)
        {
            Assembly assembly = Assembly.LoadFrom(path);
            ORM<ServiceRegistration> orm = new ORM<ServiceRegistration>();
            foreach (Type type in ServiceTypeUtility.FindAllServiceTypes(assembly))
            {
                AutoRegisterServiceAttribute attribute = (AutoRegisterServiceAttribute)type.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false)[0];
                Type contract = attribute.GetInterfaceFor(type);
                if (contract == null) continue;
                log.LogDebug("registering service {0} of module {1}", attribute.Name, moduleName);
                orm.Store(new ServiceRegistration() { ServiceInterfaceName = contract.FullName, ServiceImplementationName = type.FullName, ServiceName = attribute.Name });
            }
        }

        /// <summary>Loads the assembly into this domain, where the types its services' data may be are found (TypeUtilities.FindAllPublicTypes).</summary>
        public static void RegisterAssemblyKnownTypes(string path)
        {
            log.LogDebug("known types of {0}: {1}", path, Assembly.LoadFrom(path).GetExportedTypes().Length);
        }
    }
}
