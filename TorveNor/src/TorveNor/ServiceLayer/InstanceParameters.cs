using System;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// What an instance is started with; passed by value into the instance's AppDomain.
    /// </summary>
    [Serializable]
    public class InstanceParameters
    {
        public InstanceParameters(string appDomainName, string baseDirectory, string databaseConnectString, InstanceType typeOfInstance,
            string logToDirectory, EndPointDefinition[] definedEndPoints, string virtualDirectory, int socketPort)
        {
            AppDomainName = appDomainName;
            BaseDirectory = baseDirectory;
            DatabaseConnectString = databaseConnectString;
            TypeOfInstance = typeOfInstance;
            LogToDirectory = logToDirectory;
            DefinedEndPoints = definedEndPoints;
            VirtualDirectory = virtualDirectory;
            SocketPort = socketPort;
            Status = InstanceStatus.NotStarted;
        }

        public string AppDomainName { get; private set; }
        /// <summary>An instance is known by the name of its AppDomain.</summary>
        public string InstanceId => AppDomainName;
        public string BaseDirectory { get; private set; }
        public string DatabaseConnectString { get; private set; }
        public InstanceType TypeOfInstance { get; private set; }
        public string LogToDirectory { get; private set; }
        public EndPointDefinition[] DefinedEndPoints { get; set; }
        public string VirtualDirectory { get; private set; }
        public int SocketPort { get; private set; }
        public InstanceStatus Status { get; set; }
        public string ServiceDlls => System.IO.Path.Combine(BaseDirectory, "ServiceDlls");
        public string ServiceClientDlls => System.IO.Path.Combine(BaseDirectory, "ServiceClientDlls");
        /// <summary>The known-types files generated for .NET clients (deployed into the web host).</summary>
        public string DynamicKnownTypesForDotNet => System.IO.Path.Combine(BaseDirectory, "DynamicKnownTypes.Net");
        /// <summary>The code buckets' sources, written there to be compiled.</summary>
        public string CodeBucketsDirectory => System.IO.Path.Combine(BaseDirectory, "CodeBuckets");
        /// <summary>The code buckets' assembly (GeneratedCodeBuckets.dll), its staged ".next" and its backups.</summary>
        public string CodeBucketsAssembliesDirectory => System.IO.Path.Combine(BaseDirectory, "CodeBucketsAssemblies");
        /// <summary>The server's SQL installation scripts, copied here and run into the instance's database.</summary>
        public string SqlScriptsLocation => System.IO.Path.Combine(BaseDirectory, "SQL");
        /// <summary>The install scripts (&lt;order&gt;.cli) the CLI host runs at the instance's start.</summary>
        public string InstallScriptsLocation => System.IO.Path.Combine(BaseDirectory, "InstallScripts");
    }
}
