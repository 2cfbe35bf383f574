/*
 * In disaster recovery mode, probes the database connection built from the instance connect string
 * at boot. If that connection opens, it logs a fatal message. It then switches to recovery mode
 * whatever the outcome of the probe. Outside disaster recovery mode it does nothing. Its ordinal,
 * 199, is the lowest among these boot initializers.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Data.ORMapper.DatabaseDrivers;
using TorveNor.ServiceLayer;
using System;


namespace RenroNix.BootInitializers
{
    public class CheckDisasterRecoveryMode : IBootInitializable, IInializableOrder
    {
        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.TownHouse,
                    InitializableHost.InstanceService,
                    InitializableHost.WebApplication,
                };
            }
        }


        public string Name
        {
            get { return "Check Disaster Recovery Mode"; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.Boot; }
        }

        public void Initialize()
        {
            if (ConnectionStringHolder.IsDisasterRecoveryMode())
            {
                string driverName;
                string connectionString;
                System.Data.IDbConnection cn = null;
                // The driver is picked from the configured database type. ParseConnectionString
                // then splits the instance connect string into a driver name and the connection
                // string that is actually handed to CreateConnection.
                var info = DatabaseDriversInfo.GetDriver(Settings.GetSettings().DataBaseType, Settings.InstanceSettings.DatabaseConnectString, null);
                info.ParseConnectionString(Settings.InstanceSettings.DatabaseConnectString, out driverName, out connectionString);
                cn = info.CreateConnection(connectionString);
                try
                {
                    // Opening and closing at once is only a reachability test. Success means this
                    // connection is available, so a fatal entry is logged, yet boot still goes on
                    // in recovery mode.
                    cn.Open();
                    cn.Close();
                    Log log = new Log("CheckDisasterRecoveryMode");
                    log.Fatal("Platform will be run on secondary database connection but the primary connection is available.  Please work to manually restore connectivity to the primary database as soon as possible.");
                }
                catch (Exception)
                {
                    // connection could not be opened so we will keep the status
                }
                finally
                {
                    // Sits in finally, so recovery mode is switched on whether the probe succeeded
                    // or threw.
                    ConnectionStringHolder.SwitchToRecoveryMode();                  
                }
            }
        }

        public int Ordinal
        {
            get { return 199; }
        }
    }
}
