using System;
using TorveNor.ServiceLayer;

namespace TorveNor.Data.ORMapper
{
    /// <summary>
    /// The connection string the ORM uses: the instance's, or the settings' secondary one once the
    /// instance is switched to disaster-recovery mode.
    /// </summary>
    public static class ConnectionStringHolder
    {
        private static bool recoveryMode;

        public static string ConnectionString
        {
            get
            {
                if (recoveryMode) return Settings.GetSettings().GetSecondaryDatabaseConnectionString();
                return Settings.InstanceSettings?.DatabaseConnectString ?? Settings.GetSettings().GetDatabaseConnectionString();
            }
        }

        /// <summary>
        /// True once switched, or when the instance already runs on the secondary connection string.
        /// </summary>
        public static bool IsDisasterRecoveryMode()
        {
            string secondary = Settings.GetSettings().GetSecondaryDatabaseConnectionString();
            return recoveryMode || (!String.IsNullOrEmpty(secondary) && secondary == Settings.InstanceSettings?.DatabaseConnectString);
        }

        public static void SwitchToRecoveryMode()
        {
            recoveryMode = true;
        }
    }
}
