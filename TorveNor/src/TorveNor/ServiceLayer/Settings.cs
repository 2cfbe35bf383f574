using System;
using System.IO;
using System.Xml.Serialization;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The server's settings, read from Settings.xml beside the program (every address 127.0.0.1).
    /// Only the members the server configuration service, its client and the client generation read.
    /// </summary>
    public class Settings
    {
        private static Settings settings;
        private static readonly object settingsLock = new object();

        public static string SettingsFilePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml");

        public static Settings GetSettings()
        {
            lock (settingsLock)
            {
                if (settings == null)
                {
                    if (File.Exists(SettingsFilePath))
                    {
                        using (Stream stream = File.OpenRead(SettingsFilePath))
                            settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                        settings.LoadedFromFile = true;
                    }
                    else
                        settings = new Settings();
                }
                return settings;
            }
        }

        [XmlIgnore] public bool LoadedFromFile { get; private set; }

        public string ServerName { get; set; } = "localhost";
        public ServerType ServerType { get; set; } = ServerType.Single;
        public string DefaultInstanceName { get; set; } = "Control";
        public string VirtualDirectoryName { get; set; } = "decisions";
        public int? HttpEndpointPort { get; set; } = 8080;
        public int? HttpsEndpointPort { get; set; }
        public string ServerConfigurationAddress { get; set; } = "127.0.0.1";
        public int ServerConfigurationPort { get; set; } = 8734;
        public bool UseClientFastCall { get; set; }
        public bool UseGPUAcceleration { get; set; }
        public bool ShowUnhandledExceptionDialog { get; set; }
        public bool AutoSignIn { get; set; }
        public double ClientStorageQuota { get; set; } = 10;
        public string DefaultAccountEmailAddress { get; set; } = "admin@localhost";
        public bool GenerateServiceClientsAssemblyDebugInfo { get; set; }
        public string DatabaseConnectString { get; set; } = "Host=127.0.0.1;Port=5432;Database=decisions;Username=decisions;Password=decisions";

        public int GetHttpEndPointPort() { return HttpEndpointPort ?? -1; }
        public int GetHttpsEndPointPort() { return HttpsEndpointPort ?? -1; }
        public string GetDatabaseConnectionString() { return DatabaseConnectString; }
    }
}
