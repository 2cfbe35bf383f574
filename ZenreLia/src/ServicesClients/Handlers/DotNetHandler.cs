/*
 * Provides the .NET pieces of the services clients: where code and output go, which generator to
 * use, and which types already exist. Both the generator's references and the known types come
 * from the TorveNor core assembly, so its types are referenced rather than copied. PostProcess
 * runs after compilation and only copies the result.
 */
using System;
using System.IO;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.AssemblyParser;
using ZenreLia.ServicesClients.Generators;

namespace ZenreLia.ServicesClients.Handlers
{
    /// <summary>
    /// The .NET services clients: ServicesClients.Net.dll in the settings' ServiceClientDLLLocation,
    /// compiled against the core (the .NET frontend framework), then copied to the web portal's
    /// libraries when the settings name them.
    /// </summary>
    public class DotNetHandler : IServicesClientsHandler
    {
        private static readonly Log log = new Log(typeof(DotNetHandler));
        /// <summary>
        /// The location of the assembly holding Log, which is the TorveNor core.
        /// </summary>
        private static readonly string FrontendFrameworkDll = typeof(Log).Assembly.Location;

        private static string ClientsDirectory
        {
            // Relative to the application base directory; the settings are read on every access.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.GetSettings().ServiceClientDLLLocation); }
        }

        public DirectoryInfo CodeDirectory
        {
            get { return new DirectoryInfo(Path.Combine(ClientsDirectory, "Code", "Net")); }
        }

        public string OutputAssemblyPath
        {
            get { return Path.Combine(ClientsDirectory, "ServicesClients.Net.dll"); }
        }

        public AbstractServiceClientGenerator CreateGenerator()
        {
            // No extra known types here; callers get them separately from GetKnownTypes.
            return new DotNetServiceClientGenerator(CodeDirectory.FullName, new string[0], new string[] { FrontendFrameworkDll });
        }

        public string[] GetKnownTypes()
        {
            // The type names defined in the core assembly, used to keep DataContractGenerator from
            // writing copies of them.
            return AssemblyTypesParser.ParseDotNetAssemblies(new string[] { FrontendFrameworkDll });
        }

        public void PostProcess()
        {
            string webLibs = Settings.GetSettings().WebLibsLocation;
            if (string.IsNullOrEmpty(webLibs))
            {
                log.LogDebug("no WebLibsLocation in the settings: the .NET services clients stay at {0}", OutputAssemblyPath);
                return;
            }
            // Creates the folder if needed, and the copy overwrites an existing DLL.
            Directory.CreateDirectory(webLibs);
            File.Copy(OutputAssemblyPath, Path.Combine(webLibs, Path.GetFileName(OutputAssemblyPath)), true);
        }

        public override string ToString()
        {
            return "DotNetHandler";
        }
    }
}
