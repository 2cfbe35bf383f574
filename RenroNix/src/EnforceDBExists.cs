/*
 * Boot step that makes sure the instance database exists before services start. It splits the
 * configured connection string into a database name and a server connection string, opens a
 * connection with the latter, and runs the driver's check script. If the check does not report the
 * database, it runs the driver's create script. If the first connection cannot be opened, it
 * rebuilds the instance settings around the secondary database connection string and retries once.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using System;
using System.Data;

namespace RenroNix
{   
    public class EnforceDBExists : IBootInitializable, IInializableOrder
    {
        private TorveNor.Log log = new TorveNor.Log("BootInitialization");
        #region IInitializable Members

        public void Initialize()
        {
            string dbName;
            string connString;
            // Yields the database name and a separate connection string that the connection below
            // is opened with.
            DynamicORM.DatabaseDriver.ParseConnectionString(Settings.InstanceSettings.DatabaseConnectString, out dbName, out connString);
            log.LogDebug(null, "db name : " + dbName);
            log.LogDebug(null, "server connection string parsed");
            IDbConnection conn = DynamicORM.DatabaseDriver.CreateConnection(connString);
            try
            {
                conn.Open();
            }
            catch (Exception e)
            {
                // Only the message is logged; the fallback to the secondary database follows.
                log.LogDebug(this, e.Message);

                string appDomain = Settings.InstanceSettings.AppDomainName;
                string dir = Settings.InstanceSettings.BaseDirectory;
                string dbUrl = Settings.GetSettings().GetSecondaryDatabaseConnectionString();
                TorveNor.ServiceLayer.Utilities.InstanceType instanceType = TorveNor.ServiceLayer.Settings.InstanceSettings.TypeOfInstance;
                string logdir = TorveNor.ServiceLayer.Settings.InstanceSettings.LogToDirectory;
                TorveNor.ServiceLayer.Services.ServiceManagement.EndPointDefinition[] endPoints = TorveNor.ServiceLayer.Settings.InstanceSettings.DefinedEndPoints;
                string virtualDir = TorveNor.ServiceLayer.Settings.GetSettings().VirtualDirectoryName;
                // All other instance values are carried over from the current settings; only the
                // database value comes from GetSecondaryDatabaseConnectionString, and a missing
                // socket port becomes -1.
                InstanceParameters ip = new InstanceParameters(appDomain, dir, dbUrl, instanceType, logdir, endPoints, virtualDir, SocketsService.Instance.ServerPort ?? -1);
                log.LogWarn(null, "Replace Instance Settings with Backup Database");
                // Replacing the instance settings makes the rest of the process use the secondary
                // database as well, not only this step.
                TorveNor.ServiceLayer.Settings.InstanceSettings = ip;
                DynamicORM.DatabaseDriver.ParseConnectionString(TorveNor.ServiceLayer.Settings.InstanceSettings.DatabaseConnectString, out dbName, out connString);
                log.LogDebug(null, "db name : " + dbName);
                log.LogDebug(null, "server connection string parsed");
                conn = DynamicORM.DatabaseDriver.CreateConnection(connString);
                // A second failure is not caught and ends the step with that exception.
                conn.Open();
            }
            bool foundDb = false;
            // Check if exists
            string check = DynamicORM.DatabaseDriver.ScriptStorage.GetCheckDataBaseScript(dbName);
            try
            {
                // An empty check script leaves foundDb false, so the create script is attempted.
                if (String.IsNullOrEmpty(check) == false)
                {
                    IDbCommand getDb = conn.CreateCommand();
                    getDb.CommandType = CommandType.Text;
                    getDb.CommandText = check;
                    // A count above zero means the database exists; any exception during the check
                    // is swallowed and also leads to the create attempt.
                    int exists = (int)getDb.ExecuteScalar();
                    if (exists > 0)
                    {
                        foundDb = true;
                    }
                }
            }
            catch (Exception)
            {

            }
            if (foundDb == false)
            {
                string sql = DynamicORM.DatabaseDriver.ScriptStorage.GetCreateDataBaseScript(dbName);               
                try
                {
                    
                    // An empty create script means nothing is run and no error is raised.
                    if (String.IsNullOrEmpty(sql) == false)
                    {
                        IDbCommand createDb = conn.CreateCommand();
                        createDb.CommandType = CommandType.Text;
                        createDb.CommandText = sql;
                        log.LogDebug(null, "enforcing database '" + dbName + "' existance");
                        createDb.ExecuteNonQuery();
                    }
                }
                catch(Exception e)
                {
                    if (log.IsErrorEnabled) log.LogError(null, e, "error enforcing database  '" + dbName + "' existance");
                    // The failure is wrapped with the database name and rethrown after the finally
                    // block closes the connection.
                    throw new Exception("error enforcing database  '" + dbName + "' existance", e);
                }
                finally
                {
                    // The connection is closed only on this branch, after the create attempt.
                    if (conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            conn.Close();
                        }
                        catch (Exception e)
                        {
                            if (log.IsErrorEnabled) log.LogError(null, e, "error closing connection");
                        }
                    }
                }
            }
        }

        #endregion

        #region IInializableOrder Members


        public int Ordinal
        {
            get { return 200; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Enforce Database Exists"; }
        }

        #endregion
    }
}
