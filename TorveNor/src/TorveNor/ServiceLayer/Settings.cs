using System;
using System.IO;
using System.Xml.Serialization;
using TorveNor.Data.ORMapper.DatabaseDrivers;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The server's settings, read from <see cref="FileName"/> beside the server's assemblies, and the
    /// parameters of the instance running in this AppDomain.
    /// </summary>
    [XmlRoot("Settings")]
    public class Settings
    {
        public const string FileName = "Settings.xml";
        private static readonly object loadLock = new object();
        private static Settings settings;

        /// <summary>The parameters of the instance this AppDomain runs.</summary>
        public static InstanceParameters InstanceSettings { get; set; }

        public static Settings GetSettings()
        {
            lock (loadLock)
            {
                if (settings == null)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
                    using (FileStream stream = File.OpenRead(path))
                        settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                }
                return settings;
            }
        }

        /// <summary>Writes the settings back to their file.</summary>
        public static void SaveSettings()
        {
            lock (loadLock)
            {
                using (FileStream stream = File.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)))
                    new XmlSerializer(typeof(Settings)).Serialize(stream, GetSettings());
            }
        }

        /// <summary>Drops the settings read, so the next <see cref="GetSettings"/> reads the file again.</summary>
        public static void ReloadSettings()
        {
            lock (loadLock) settings = null;
        }

        public string InstanceBaseDirectory { get; set; } = "Instances";
        public string DatabaseConnectionString { get; set; }
        public string VirtualDirectoryName { get; set; }
        /// <summary>The web portal's address (scheme, host, port).</summary>
        public string PortalBaseUrl { get; set; }
        public ServerType ServerType { get; set; } = ServerType.ServiceHost;
        public ServerType GetServerType() { return ServerType; }
        /// <summary>The hosting management server a Hosted server asks for its database and address.</summary>
        public string HostingConfigurationServerBaseURL { get; set; }
        public EndPointDefinition[] ControlInstanceEndpoints { get; set; } = new EndPointDefinition[0];
        public bool AsyncBootup { get; set; }
        public bool WaitForDebugger { get; set; }
        public bool UseTimeZoneTranslation { get; set; }
        public bool SplitInstancesToProcesses { get; set; }
        public long LogFileMaxSize { get; set; } = 10 * 1024 * 1024;
        public int LogMaxBackups { get; set; } = 5;
        public int LogSqlStatementsTakingMoreThanSeconds { get; set; }
        /// <summary>Loopback port the SHM watcher connects to.</summary>
        public int WatcherSocketPort { get; set; }
        /// <summary>Loopback port of the host instance's communication service.</summary>
        public int HostInstanceCommunicationPort { get; set; }
        /// <summary>Loopback port of the control instance's communication service.</summary>
        public int ControlInstanceCommunicationPort { get; set; }
        /// <summary>Loopback port of the socket manager service.</summary>
        public int SocketManagerPort { get; set; }
        /// <summary>Loopback port of the host instance's activation service; each other instance type takes the next ports, in InstanceType order.</summary>
        public int ActivationServicePort { get; set; }
        public PushModeStatus PushMode { get; set; }
        public string SocketsAddress { get; set; }

        /// <summary>The administrator account a new installation is created with.</summary>
        public const string DEFAULT_ACCOUNT_EMAIL = "admin@localhost";
        public string DefaultInstanceName { get; set; } = "Control";
        public int? HttpEndpointPort { get; set; } = 8080;
        public int? HttpsEndpointPort { get; set; }
        /// <summary>Loopback address and port of the server configuration service (ZenreLia), read by the web portal.</summary>
        public string ServerConfigurationAddress { get; set; } = "127.0.0.1";
        public int ServerConfigurationPort { get; set; } = 8734;
        public bool UseClientFastCall { get; set; }
        public bool UseGPUAcceleration { get; set; }
        public bool ShowUnhandledExceptionDialog { get; set; }
        public bool AutoSignIn { get; set; }
        public double ClientStorageQuota { get; set; } = 10;
        public string DefaultAccountEmailAddress { get; set; } = DEFAULT_ACCOUNT_EMAIL;
        /// <summary>The infrastructure administrator's e-mail, which the control instance gives the instances.</summary>
        public string InfrastructureAdminEmail { get; set; }
        public bool GenerateServiceClientsAssemblyDebugInfo { get; set; }
        /// <summary>Where the generated services clients and their code are written.</summary>
        public string ServiceClientDLLLocation { get; set; } = "ServiceClientDlls";
        /// <summary>The web portal's libraries, which receive the .NET services clients.</summary>
        public string WebLibsLocation { get; set; }
        /// <summary>The Silverlight libraries served to the browser client, which receive the Silverlight services clients.</summary>
        public string SLLibsLocation { get; set; } = "SLLibs";
        /// <summary>The Silverlight SDK's reference assemblies the Silverlight services clients compile against (none on this machine).</summary>
        public string SilverlightSdkLocation { get; set; }
        /// <summary>The web portal's folder, from the server's folder; its ThemeData/ receives the generated theme stylesheets.</summary>
        public string WebHostLocation { get; set; }
        /// <summary>The passphrase of the installation's default encryption key (EncryptionHelper).</summary>
        public string EncryptionKey { get; set; }

        public int GetHttpEndPointPort() { return HttpEndpointPort ?? -1; }
        public int GetHttpsEndPointPort() { return HttpsEndpointPort ?? -1; }
        /// <summary>The database product; its driver speaks to it (PostgreSQL here).</summary>
        public DatabaseType DataBaseType { get; set; } = DatabaseType.PostgreSQL;
        /// <summary>Used when the primary database server cannot be reached at start.</summary>
        public string SecondaryDatabaseConnectionString { get; set; }
        /// <summary>This server's name in the database (its row of the "server" table).</summary>
        public string ServerName { get; set; }
        public int ServerHeartBeatIntervalInSeconds { get; set; } = 30;
        /// <summary>The server's SQL scripts, run into each instance's database at start.</summary>
        public string SqlInstallationScripts { get; set; } = "SQL";
        /// <summary>How long the CLI host may run an install script.</summary>
        public int InstallScriptsMaxTimeOutInMinutes { get; set; } = 10;
        /// <summary>The folders of the installed libraries and of the files waiting to be installed.</summary>
        public string ServiceDLLLocation { get; set; } = "ServiceDlls";
        public string WinLibsLocation { get; set; } = "WinLibs";
        public string WebPagesLocation { get; set; } = "WebPages";
        public string CliLibsLocation { get; set; } = "CliLibs";
        public string InstallServiceDLLLocation { get; set; } = @"Install\ServiceDlls";
        public string InstallWindowsDLLLocation { get; set; } = @"Install\WinLibs";
        public string InstallWebPagesLocation { get; set; } = @"Install\WebPages";
        public string InstallSilverLightLibsLocation { get; set; } = @"Install\SLLibs";
        public string InstallWebHostFileLocation { get; set; } = @"Install\WebHost";
        public string InstallCliDLLLocation { get; set; } = @"Install\CliLibs";

        public string GetDatabaseConnectionString()
        {
            return DatabaseConnectionString;
        }

        /// <summary>The only endpoint services are hosted on while initialization is on (WCFServiceManager.IsInitilizationOn).</summary>
        public EndPointDefinition InitializationEndPoint { get; set; }

        /// <summary>Where DLLs replaced in the web host's Bin are moved.</summary>
        public string MovedDLLLocation { get; set; } = "MovedDlls";

        /// <summary>The password of the account the instances' Windows services run as (split-process mode).</summary>
        public string ServiceAccountPassword { get; set; }

        public string GetServiceAccountPassword()
        {
            return ServiceAccountPassword;
        }

        public string GetSecondaryDatabaseConnectionString()
        {
            return SecondaryDatabaseConnectionString;
        }

        public string GetHostInstanceCommunicationUrl()
        {
            return string.Format("net.tcp://127.0.0.1:{0}/decisions/HostInstanceCommunicationService", HostInstanceCommunicationPort);
        }

        public string GetServerConfigurationUrl()
        {
            return string.Format("net.tcp://{0}:{1}/decisions/ServiceConfiguration", ServerConfigurationAddress, ServerConfigurationPort);
        }

        public string GetActivationServiceUrl(InstanceParameters instance)
        {
            return string.Format("net.tcp://127.0.0.1:{0}/decisions/{1}/activationservice", ActivationServicePort + (int)instance.TypeOfInstance, instance.AppDomainName);
        }

        public string GetControlInstanceCommunicationUrl()
        {
            return string.Format("net.tcp://127.0.0.1:{0}/decisions/ControlInstanceCommunicationService", ControlInstanceCommunicationPort);
        }
    }
}
