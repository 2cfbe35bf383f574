/*
 * Provides the Silverlight pieces of the services clients, following the same steps as
 * DotNetHandler but with a framework DLL under the base directory and the configured Silverlight
 * SDK. Both GetKnownTypes and PostProcess check for files first, so a machine without the SDK or
 * framework DLL logs warnings instead of failing.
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
    /// The Silverlight services clients: ServicesClients.SL.dll, compiled against the Silverlight SDK
    /// (settings' SilverlightSdkLocation) and framework\TorveNor.SL.dll, then copied to SLLibsLocation.
    /// Where the SDK is missing the code is still written but not compiled, and the log says so.
    /// </summary>
    public class SilverLightHandler : IServicesClientsHandler
    {
        private static readonly Log log = new Log(typeof(SilverLightHandler));
        /// <summary>
        /// A fixed path under the application base directory, unlike the .NET handler, which uses a
        /// loaded assembly.
        /// </summary>
        private static readonly string FrontendFrameworkDll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "framework", "TorveNor.SL.dll");

        private static string ClientsDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.GetSettings().ServiceClientDLLLocation); }
        }

        public DirectoryInfo CodeDirectory
        {
            get { return new DirectoryInfo(Path.Combine(ClientsDirectory, "Code", "SL")); }
        }

        public string OutputAssemblyPath
        {
            get { return Path.Combine(ClientsDirectory, "ServicesClients.SL.dll"); }
        }

        public AbstractServiceClientGenerator CreateGenerator()
        {
            // The SDK location from the settings goes to the generator, which compiles against it.
            return new SilverLightServiceClientGenerator(CodeDirectory.FullName, new string[0], new string[] { FrontendFrameworkDll }, Settings.GetSettings().SilverlightSdkLocation);
        }

        public string[] GetKnownTypes()
        {
            // Without the DLL, every data type is treated as unknown and written as a client copy.
            if (!File.Exists(FrontendFrameworkDll))
            {
                log.LogWarn("{0} is not on this machine: the Silverlight clients code takes no known types from it", FrontendFrameworkDll);
                return new string[0];
            }
            // Parsing needs the SDK location as well as the DLL.
            return AssemblyTypesParser.ParseSLAssemblies(new string[] { FrontendFrameworkDll }, Settings.GetSettings().SilverlightSdkLocation);
        }

        public void PostProcess()
        {
            // Compilation may leave no DLL (for example, when the SDK is missing), so its presence
            // is checked before copying.
            if (!File.Exists(OutputAssemblyPath))
            {
                log.LogWarn("no Silverlight services clients were built ({0} not written): nothing to copy to the Silverlight libraries", OutputAssemblyPath);
                return;
            }
            string slLibs = Settings.GetSettings().SLLibsLocation;
            Directory.CreateDirectory(slLibs);
            File.Copy(OutputAssemblyPath, Path.Combine(slLibs, Path.GetFileName(OutputAssemblyPath)), true);
        }

        public override string ToString()
        {
            return "SilverLightHandler";
        }
    }
}
