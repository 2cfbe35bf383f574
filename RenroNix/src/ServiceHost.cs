using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.PeerCache;
using RenroNix.Instances;
using Timer = System.Timers.Timer;
using ZenreLia.Utilities;
using System.ServiceModel.Configuration;
using Microsoft.Win32;
using TorveNor.Utilities;
using TorveNor.Data.ORMapper.DatabaseDrivers;

namespace RenroNix
{
    /// <summary>
    /// Service host manager for the application server.
    /// </summary>
    public class ServiceHost : ServiceBase
    {
        private static Log log = new Log("Server");

        private IContainer components = null;

        /// <summary>
        /// Constructor of the Service Host Manager
        /// </summary>
        public ServiceHost()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        } // constructor

        /// All processing that needs to happen to start our service 
        protected override void OnStart(string[] args)
        {
            if (args != null && args.Length >= 2) {
                if (log.IsDebugEnabled) log.LogDebug(null, "command line '{0}'", string.Join(" ", args));
                if (args[0].ToLower() == "/delay") {
                    int delay = 0;
                    try {
                        delay = Int32.Parse(args[1]);
                    }  catch {
                        throw new Exception("error parsing delay from command line");
                    }
                    Thread.Sleep(delay);
                }
            }
            
            Log.LogFileMaxSize = Settings.GetSettings().LogFileMaxSize;
            DatabaseDriversInfo.LogSqlStatementsTakingMoreThanSeconds = Settings.GetSettings().LogSqlStatementsTakingMoreThanSeconds;

            //Set the current directory.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);


#if !MONO
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyHandling.AssembyResolve;
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.LogError(this, e, "Error initializing assembly resolver");
                throw new Exception("Error initializing assembly resolver", e);
            }

#endif
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            
            if (Settings.GetSettings().WaitForDebugger)
            {
                Debugger.Launch();
            }


            if (!Directory.Exists(Settings.GetSettings().InstanceBaseDirectory))
            {
                Directory.CreateDirectory(Settings.GetSettings().InstanceBaseDirectory);
            }

            string instanceID = "Decisions.HOSTINSTANCE";
            string instanceDirectory = Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Host");
            string connectionString = Settings.GetSettings().GetDatabaseConnectionString();
           
            TorveNor.ServiceLayer.Utilities.InstanceType type = InstanceType.HostInstance; // host manager
            EndPointDefinition[] endPointDefinitions = new EndPointDefinition[0]; // no endpoints
           
            string virtualDirectory = Settings.GetSettings().VirtualDirectoryName;
            
            Settings.InstanceSettings = 
                new
                    InstanceParameters
                    (
                        instanceID,
                        instanceDirectory,
                        connectionString,
                        type,
                        null,
                        endPointDefinitions,
                        virtualDirectory,
						SocketsService.Instance.ServerPort ?? -1
                    );

            if (Settings.GetSettings().UseTimeZoneTranslation)
            {
                if (!TimeZoneInfo.Utc.HasSameRules(TimeZoneInfo.Local))
                {
                    throw new Exception("In order to use timezone transation, your server must be running in UTC time.");
                }
            }

            if (Settings.GetSettings().AsyncBootup) 
            {
                log.LogDebug(null, "Starting bootstrapping in asynchronously.");
                var startThread = new Thread(StartHostInstanceThread);
                startThread.Start();
            }
            else 
            {
                log.LogDebug(null, "Starting bootstrapping.");
                StartHostInstanceThread();
            } //if-else

        } // OnStart(args)

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log l = new Log("Server");
            if (e != null && e.ExceptionObject != null)
            {
                if (e.ExceptionObject is Exception)
                    l.LogError(null, e.ExceptionObject as Exception, "Unhandled Error");
                else
                    l.LogError(null, "Unhandled Error. Details: " + e.ExceptionObject.ToString());
            }
            else
            {
                l.LogError(null, "Unhandled Error. No error details where passed in.");
            }
        } // CurrentDomainOnUnhandledException

        // If we are being shutdown nicely, stop my process
        protected override void OnStop()
        {
            WatcherConnection.Close();

            SocketsService.Instance.Stop();

            try
            {
                WCFServiceManager.GetInstance().UnRegisterAll(false, true);
                InstancesManager.Instance.StopAll();
            }
            catch (Exception e)
            {
                log.LogError(this, e, "exception trying to stop services");
            }


            try
            {
                HostInstanceCommunicationServiceHost.Close();
                PeerCacheServiceHost.Close();
            }
            catch(Exception e)
            {
                log.LogError(this, e,"Error stoping InstanceManagerServiceHost");
            } //try-catch

        } // OnStop()


        /// <summary>
        /// Main function to StartHostInstance.
        /// </summary>
        private void StartHostInstanceThread()
        {
            RenroNix.Instances.HostInstanceCommunicationServiceHost.Open();

            RenroNix.Instances.Implementations.HostInstance h = new RenroNix.Instances.Implementations.HostInstance();           

            try
            {
                h.Start();
            }
            catch (Exception e)
            {
                log.LogError(null, e, "error bootstrapping");

                DirectoryInfo d = new DirectoryInfo(Settings.GetSettings().InstanceBaseDirectory);
                if (d != null)
                {
                    string logsPath = Path.Combine(d.Parent.FullName, "Logs");
                    if (!Directory.Exists(logsPath))
                    {
                        Directory.CreateDirectory(logsPath);
                    }
                    string fn = Path.Combine(logsPath, "ErrorLogsForInstaller.log");
                    if (File.Exists(fn)) File.Delete(fn);
                    TextWriter tw = File.CreateText(fn);
                    tw.Write(e);
                    tw.Close();
                }
                throw new Exception("error bootstrapping", e);
            } //try-catch

            
            while (Instances.Implementations.HostInstance.IsRestartingControlInstance)
            {
                Thread.Sleep(TimeSpan.FromSeconds(3));
            }

        } // StartHostInstanceThread()

        private void CheckMongoStatus()
        {
            ServiceController[] services = ServiceController.GetServices();
            ServiceController mongo = services.FirstOrDefault(sc => sc.ServiceName == "MongoDB");
            if (mongo != null && mongo.Status == ServiceControllerStatus.Stopped)
            {
                //Remove a non-empty lock file left behind so the service can start.
                try
                {
                    string mongodLockPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        @"..\MongoDataStore\mongod.lock");
                    if (File.Exists(mongodLockPath) && new FileInfo(mongodLockPath).Length != 0)
                    {
                        File.Delete(mongodLockPath);
                    }
                    mongo.Start();
                    mongo.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
                }
                catch (Exception e)
                {
                    log.LogError(this, e, "Error starting MongoDB Service");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "ServiceHostManager";
        }
    } // class
} // namespace
