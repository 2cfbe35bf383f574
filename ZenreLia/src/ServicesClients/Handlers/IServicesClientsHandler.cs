using System.IO;
using ZenreLia.ServicesClients.Generators;

namespace ZenreLia.ServicesClients.Handlers
{
    /// <summary>One target of the services clients (.NET, Silverlight): where its code and assembly go, how it is generated and what follows.</summary>
    public interface IServicesClientsHandler
    {
        DirectoryInfo CodeDirectory { get; }

        string OutputAssemblyPath { get; }

        AbstractServiceClientGenerator CreateGenerator();

        /// <summary>Full names of the types the target's client libraries already define.</summary>
        string[] GetKnownTypes();

        void PostProcess();
    }
}
