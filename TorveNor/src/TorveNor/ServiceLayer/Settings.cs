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

        public string InstanceBaseDirectory { get; set; } = "Instances";
        public string DatabaseConnectionString { get; set; }
        public string VirtualDirectoryName { get; set; }
        public ServerType ServerType { get; set; } = ServerType.ServiceHost;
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
        public PushModeStatus PushMode { get; set; }
        public string SocketsAddress { get; set; }

        /// <summary>The database product; its driver speaks to it (PostgreSQL here).</summary>
        public DatabaseType DataBaseType { get; set; } = DatabaseType.PostgreSQL;
        /// <summary>Used when the primary database server cannot be reached at start.</summary>
        public string SecondaryDatabaseConnectionString { get; set; }
        /// <summary>This server's name in the database (its row of the "server" table).</summary>
        public string ServerName { get; set; }
        public int ServerHeartBeatIntervalInSeconds { get; set; } = 30;
        /// <summary>The server's SQL scripts, run into each instance's database at start.</summary>
        public string SqlInstallationScripts { get; set; } = "SQL";

        public string GetDatabaseConnectionString()
        {
            return DatabaseConnectionString;
        }

        public string GetSecondaryDatabaseConnectionString()
        {
            return SecondaryDatabaseConnectionString;
        }

        public string GetHostInstanceCommunicationUrl()
        {
            return string.Format("net.tcp://127.0.0.1:{0}/decisions/HostInstanceCommunicationService", HostInstanceCommunicationPort);
        }

        public string GetControlInstanceCommunicationUrl()
        {
            return string.Format("net.tcp://127.0.0.1:{0}/decisions/ControlInstanceCommunicationService", ControlInstanceCommunicationPort);
        }
    }
}
