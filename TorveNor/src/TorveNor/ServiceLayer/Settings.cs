using System;
using System.IO;
using System.Xml.Serialization;
using TorveNor.Data.ORMapper.DatabaseDrivers;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The server's settings, read from Settings.xml beside the program (defaults where the file or
    /// a key is missing). Only the database keys are written here so far.
    /// </summary>
    public class Settings
    {
        private static Settings current;

        public static InstanceParameters InstanceSettings { get; set; }

        public static string SettingsFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.xml");

        public static Settings GetSettings()
        {
            if (current == null)
            {
                if (File.Exists(SettingsFilePath))
                    using (Stream stream = File.OpenRead(SettingsFilePath))
                        current = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
                else
                    current = new Settings();
            }
            return current;
        }

        public DatabaseType DataBaseType { get; set; } = DatabaseType.PostgreSQL;

        /// <summary>The local cluster that scripts/start-db.sh starts.</summary>
        public string DatabaseConnectString { get; set; } = "Server=127.0.0.1;Port=5432;Database=torvenor;User Id=torvenor;Password=torvenor";

        /// <summary>Used when the primary database server cannot be reached at start.</summary>
        public string SecondaryDatabaseConnectString { get; set; }

        public int LogSqlStatementsTakingMoreThanSeconds { get; set; } = 10;

        public string GetDatabaseConnectionString()
        {
            return DatabaseConnectString;
        }

        public string GetSecondaryDatabaseConnectionString()
        {
            return SecondaryDatabaseConnectString;
        }
    }
}
