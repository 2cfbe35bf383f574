/*
 * Finds numbered *.cli install scripts that the ORM store lacks or whose file has changed, and
 * runs them and component assemblies through an external CLI host process. TurnOn sets up the run:
 * it flags initialization on, gets a SYSTEM ACCOUNT session, hosts ServiceFetcher,
 * ServiceInstaller and the admin services on the initialization endpoint, and returns the session
 * id. ExecuteScript, ExecuteScriptFile and RegisterComponentsAssembly pass that session id and a
 * ServiceFetcher URL as command-line arguments to the CLI host. RunCLIHost finds the host through
 * the registry and waits for it to finish. TurnOff closes the hosted services, clears the service
 * holder and logs the session out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Groups;
using TorveNor.ServiceLayer.Services.ImportExport;
using TorveNor.ServiceLayer.Services.Ping;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Services.Session;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using TorveNor.Utilities.CodeGeneration;
using RenroNix.ServicesDomain;
using ZenreLia;
using ZenreLia.Utilities;
using Microsoft.Win32;
using TorveNor.ServiceLayer.Actions.Common;
namespace RenroNix
{
    internal static class InitializationHelper
    {

        #region Class Members

        private static Log log = new Log("Utilities");
		/// <summary>
		/// Services TurnOn hosts, in this order, after ServiceFetcher and ServiceInstaller. Each
		/// type must carry AutoRegisterServiceAttribute, which supplies the hosted name and the
		/// interface, or TurnOn throws.
		/// </summary>
		private static Type[] adminServicesTypes = new Type[]
		{
			typeof(PingService),
			typeof(AccountService),
			typeof(GroupService),
			typeof(FolderService),
			typeof(CommonActionService),
			typeof(ConfigurationStorageService),
			typeof(ImportExportService)
		};
        /// <summary>
        /// Registry key under HKEY_LOCAL_MACHINE and the value name that GetCLIHostAppPath reads to
        /// find the CLI host executable.
        /// </summary>
        private const string CLI_HOST_KEY = @"SOFTWARE\Decisions\CLI Host";
        private const string CLI_HOST_APP_VALUE_KEY = @"DECISIONS_CLI_HOST_APP";

        #endregion

        #region Public Interface

		/// <summary>
		/// Returns the *.cli scripts whose file name is an integer written plainly ("7", not "007")
		/// and that are either unknown to the store or changed on disk. A missing directory gives an
		/// empty array, but a null setting throws.
		/// </summary>
		public static InstallScript[] GetNewScripts()
		{
			String dir;
			Exception ex;
			try
			{
				// Any failure reading the setting is logged and rethrown wrapped, while a
				// directory that does not exist is not treated as an error.
				dir = Settings.InstanceSettings.InstallScriptsLocation;
			}
			catch (Exception _ex)
			{
				ex=_ex;
				log.LogError(null, ex, "error getting InstallScriptLocation from ManagerModuleSettings");
				throw new Exception("error getting InstallScriptLocation from ManagerModuleSettings", ex);
			}
			if (dir == null)
			{
			    log.LogError(null, "ManagerModuleSettings.InstallScriptsLocation is null");
                throw new Exception("ManagerModuleSettings.InstallScriptsLocation is null");
			}

            log.LogDebug(null, "scripts directory = '{0}'", dir);
            if (!Directory.Exists(dir))
			{
			    log.LogDebug(null, "scripts directory '{0}' doesn't exist", dir);
			    return new InstallScript[0];
			}
			List<InstallScript> list=new List<InstallScript>();

			DirectoryInfo dirInfo=new DirectoryInfo(dir);
            log.LogDebug(null, "looking all *.cli files in scripts directory '{0}'", dir);
            FileInfo[] files;
			try
			{
				// GetFiles searches only the top directory, and the scripts keep the order it
				// returns them in, since nothing here sorts them.
				files = dirInfo.GetFiles("*.cli");
			}
			catch (Exception _ex)
			{
			    ex = _ex;
				log.LogError(null, ex, String.Format("error looking for *.cli files at '{0}'", dir));
			    throw new Exception(String.Format("error looking for *.cli files at '{0}'", dir), ex);
			}
			// IsNewScript throws on a store failure, which aborts the whole scan rather than
			// skipping that one file.
			foreach (FileInfo fi in files)
				if (IsNewScript(fi))
					list.Add(new InstallScript(fi));
			return list.ToArray();
		}

        public static String TurnOn()
        {
			// Set before the session and services are set up; TurnOff is what sets it back to
			// false.
			WCFServiceManager.IsInitilizationOn = true;

			log.LogDebug(null, "getting session for SYSTEM account");
            String sessionId;
            try
            {
                // The session is marked so that its times are not translated. Its id is what
                // TurnOn returns and what the script runners pass to the CLI host.
                sessionId = SessionService.GetInstance().GetOrCreateSessionForAccount("SYSTEM ACCOUNT");
                SessionService.GetInstance().MarkSessionAsNoTimeTranslate(sessionId);
            }
			catch (Exception ex)
            {
				log.LogError(null, ex, "error getting session for SYSTEM account");
				throw new Exception("error getting session for SYSTEM account", ex);
			}
			if (sessionId == null)
			{
			    log.LogError(null, "session gotten for SYSTEM account is null");
				throw new Exception("session gotten for SYSTEM account is null");
			}
			try
			{
				// One ServiceHostManager backs both ServiceFetcher and ServiceInstaller. Each
				// contract is registered in ServicesHolder and then hosted on the initialization
				// endpoint only. This is a different object from the one SHMServices keeps.
				IServiceHostManager serviceHostManager = new ServiceHostManager();
				List<ServiceInfo> infoList = new List<ServiceInfo>();

				#region Host ServiceFetcher service
				log.LogDebug(null, "hosting ServiceFetcher service");
				try
				{
					ServicesHolder.RegisterService(typeof(IServiceFetcher), serviceHostManager);
				    Object service = ServicesHolder.GetService<IServiceFetcher>();
                    WCFServiceManager.GetInstance().RegisterService("ServiceFetcher", service, typeof(IServiceFetcher), new EndPointDefinition[] { Settings.GetSettings().InitializationEndPoint }, false);
				}
				catch (Exception ex)
				{
					log.LogError(null, ex, "error hosting ServiceFetcher service");
					throw new Exception("error hosting ServiceFetcher service", ex);
				}
				#endregion
				#region Host ServiceInstaller service
				log.LogDebug(null, "hosting ServiceInstaller service");
				try
				{
					ServicesHolder.RegisterService(typeof(IServiceInstaller), serviceHostManager);
				    Object service = ServicesHolder.GetService<IServiceInstaller>();
                    WCFServiceManager.GetInstance().RegisterService("ServiceInstaller", service, typeof(IServiceInstaller), new EndPointDefinition[] { Settings.GetSettings().InitializationEndPoint }, false);
                    infoList.Add(new ServiceInfo("ServiceInstaller", typeof(ServiceHostManager).FullName, typeof(IServiceInstaller).FullName, null, null));//Don't add the http endpoint here
				}
				catch (Exception ex)
				{
					log.LogError(null, ex, "error hosting ServiceInstaller service");
					throw new Exception("error hosting ServiceInstaller service", ex);
				}
				#endregion

                // For each admin type, the first AutoRegisterServiceAttribute gives the service
                // name and, through GetInterfaceFor, the contract. ServiceLoader then hosts the
                // type by full names on the initialization endpoint. A missing attribute, a
                // missing interface or a load failure stops TurnOn.
                foreach (Type type in adminServicesTypes)
				{
					AutoRegisterServiceAttribute[] aras = (AutoRegisterServiceAttribute[])type.GetCustomAttributes(typeof(AutoRegisterServiceAttribute), false);
					if (aras.Length == 0)
					{
					    log.LogError(null, String.Format("admin service type '{0}' doesn't have AutoRegisterServiceAttribute", type));
						throw new Exception(String.Format("admin service type '{0}' doesn't have AutoRegisterServiceAttribute", type));
					}
					Type t = aras[0].GetInterfaceFor(type);
					if (t == null)
					{
						log.LogError(null, "interface for service type was not found");
						throw new Exception("interface for service type was not found");
					}


					#region host service
					log.LogDebug( null, "hosting service {0}", aras[0].Name);
					try
					{
						ServiceLoader.Instance.Load(aras[0].Name, type.FullName, t.FullName, new EndPointDefinition[] { Settings.GetSettings().InitializationEndPoint }, false);
					}
					catch (Exception ex)
					{
						log.LogError(null, ex, String.Format("error hosting service {0}", aras[0].Name));
						throw new Exception(String.Format("error hosting service {0}", aras[0].Name), ex);
					}
					if (t != typeof (IPingService))
					    infoList.Add(new ServiceInfo(aras[0].Name, type.FullName, t.FullName, null, null));//Don't add the http endpoint here
					#endregion
				}

				// The frontend type mapping exists only for the known-types update. It is removed
				// in finally whether the update succeeds or throws.
				SLFrontendFrameworkTypesMapping.Create();
				try
				{
					ServiceLoader.Instance.UpdateDynamicKnownTypesFiles();
				}
				catch (Exception ex)
				{
					// Unlike the other steps, this failure is not logged here; the outer catch
					// logs it.
					throw new Exception("error updating dynamic known types files", ex);
				}
				finally
				{
					SLFrontendFrameworkTypesMapping.Clean();
				}
			}
			catch (Exception ex)
			{
                // Every exception from the hosting steps or the known-types update lands here.
                // Callers therefore see it wrapped twice, with this message around the step's own
                // message.
                log.LogError(null, ex, "error Turning On Initialization");
				throw new Exception("error Turning On Initialization", ex);
			}
			return sessionId;
		}


        public static void TurnOff(string sessionId)
        {
			// The steps run in this order. If closing the services throws, the holder is not
			// cleared, the session is not logged out and the cache is not invalidated.
			WCFServiceManager.IsInitilizationOn = false;
			
			log.LogDebug(null, "unregistering all services");
			try
			{
			    ServiceLoader.Instance.CloseAllServices();
			}
			catch (Exception ex)
			{
				log.LogError(null, ex, "error closing all services");
				throw new Exception("error closing all services", ex);
			}
            ServicesHolder.Clear();

            log.LogDebug(null, "logging out SYSTEM account session '{0}'", sessionId);
            try
			{
                SessionService.GetInstance().Logout(sessionId);
			}
			catch (Exception ex)
			{
			    log.LogError(null, ex, String.Format("error logging out SYSTEM account session '{0}'", sessionId));
				throw new Exception("error logging out SYSTEM account session", ex);
			}

            log.LogDebug(null, "invalidation BaseActionType known types cache");
            // Reached only after the logout succeeded.
            BaseActionType.InvalidateKnownTypesCacheBAT();
        }


		public static void ExecuteScript(InstallScript script, string sessionId)
		{
			if (script == null)
				throw new ArgumentNullException("script");
            if (sessionId == null)
                throw new ArgumentNullException("sessionId");
			// Unlike GetNewScripts, an exception from reading this setting is not caught here and
			// reaches the caller unwrapped.
			string dir = Settings.InstanceSettings.InstallScriptsLocation;
            if (dir == null)
            {
                log.LogError(null, "ManagerModuleSettings.InstallScriptsLocation is null");
                throw new Exception("ManagerModuleSettings.InstallScriptsLocation is null");
            }

            log.LogDebug(null, "scripts directory = '{0}'", dir);
			// IsNewScript accepts only names written exactly as the number, so the path rebuilt
			// here matches the scanned file.
			string name = script.Order.ToString() + ".cli";
			string path = Path.Combine(dir, name);
			ExecuteScriptFile(path, sessionId);
		}


		public static void ExecuteScriptFile(string path, string sessionId)
		{
			if (path == null)
				throw new ArgumentNullException("path");
            if (sessionId == null)
                throw new ArgumentNullException("sessionId");
			// Only file.Name goes into the arguments, and the working directory is set to the
			// file's folder. The CLI host therefore finds the script relative to that folder.
			FileInfo file=new FileInfo(path);
			if (!File.Exists(path))
			{
				log.LogError(null, String.Format("script file {0} was not found", path));
				throw new Exception(String.Format("script file {0} was not found", path));
			}
            // The URL is looked up for the binding type of the initialization endpoint, which is
            // the endpoint TurnOn hosted ServiceFetcher on.
            string serviceFetcherUri = WCFServiceManager.GetInstance().GetServiceUrl(typeof(IServiceFetcher).FullName, Settings.GetSettings().InitializationEndPoint.Type);
            string arguments = GetInstallScriptArguments(sessionId, file.Name, serviceFetcherUri);
			RunCLIHost(arguments, file.DirectoryName);
		}

        public static void RegisterComponentsAssembly(string path, string sessionId)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            if (sessionId == null)
                throw new ArgumentNullException("sessionId");
            FileInfo file = new FileInfo(path);
            if (!File.Exists(path))
            {
                log.LogError(null, String.Format("silverlight assembly {0} was not found", path));
                throw new Exception(String.Format("silverlight assembly {0} was not found", path));
            }
            // Unlike ExecuteScriptFile, this asks for the NetTCP URL whatever the initialization
            // endpoint type is.
            string serviceFetcherUri = WCFServiceManager.GetInstance().GetServiceUrl(typeof(IServiceFetcher).FullName, BindingType.NetTCP);
            // The full assembly path is passed, and the current application's base directory is
            // passed as -shmdir.
            string arguments = GetRegisterComponentsArguments(sessionId, file.FullName, serviceFetcherUri, AppDomain.CurrentDomain.BaseDirectory);
            RunCLIHost(arguments, file.DirectoryName);
        }

        public static void RunCLIHost(string arguments, string workingDirectory)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            string cliAppPath;
            try
            {
                // GetCLIHostAppPath returns null for a missing key, a missing value or a value it
                // cannot read. Exceptions that reach this catch come from opening the key.
                cliAppPath = GetCLIHostAppPath();
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, "error getting cli host application path");
                throw new Exception("error getting cli host application path", ex);
            }
            if (cliAppPath == null)
            {
                log.LogError(null, "CLI Host App path was not found in registry. Make sure CLI Host is installed.");
                throw new Exception("CLI Host App path was not found in registry. Make sure CLI Host is installed.");
            }
            if (!File.Exists(cliAppPath))
            {
                log.LogError(null, String.Format("CLI Host executable was not found. Path = '{0}'. Make sure CLI Host is installed.", cliAppPath));
                throw new Exception(String.Format("CLI Host executable was not found. Path = '{0}'Make sure CLI Host is installed.", cliAppPath));
            }
            log.LogDebug(null, "CLI Host App path = '{0}'", cliAppPath);

            // UseShellExecute must be false for output redirection. Only standard output is
            // redirected, so standard error is not captured, and no window is shown.
            ProcessStartInfo psi = new ProcessStartInfo(cliAppPath, arguments);
            psi.WorkingDirectory = workingDirectory;
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process process;
            try
            {
                process = Process.Start(psi);
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, "error starting CLI Host process");
                throw new Exception("error starting CLI Host process", ex);
            }

            if (process == null)
            {
                log.LogError(null, "Process.Start returned null");
                throw new Exception("CLI Host process was not started");
            }
            log.LogDebug(null, "maximum scripts execution timeout in minutes = {0}", Settings.GetSettings().InstallScriptsMaxTimeOutInMinutes);

            string output = null;
            System.Text.StringBuilder outputBuilder = new System.Text.StringBuilder();
            try
            {
                // Output is drained asynchronously while waiting, so the child cannot block on a
                // full buffer and the timeout still applies to a hung child.
                process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (e.Data != null)
                        lock (outputBuilder)
                            outputBuilder.AppendLine(e.Data);
                };
                process.BeginOutputReadLine();
            }
            catch (Exception ex)
            {
                // A failure to start reading is only logged. The run goes on, and the output
                // reported later may then be empty.
                log.LogError(null, ex, "error reading 'Standard Output Stream'");
            }

            try
            {
                // The setting is in minutes and WaitForExit takes milliseconds, so 5 minutes gives
                // 5*1000*60 = 300000. A timeout surfaces to the caller as the wrapped "error
                // running cli host" exception.
                if (!process.WaitForExit(Settings.GetSettings().InstallScriptsMaxTimeOutInMinutes*1000*60))
                    throw new Exception("script execution toke longer than maximum timeout");
                // The timed wait can return before the last output lines are handled; this wait
                // does not return until they are.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                log.LogError(null, ex, "error running cli host with arguments " + arguments);
                throw new Exception("error running cli host with arguments " + arguments, ex);
            }
            // Locked because the handler appends lines on another thread.
            lock (outputBuilder)
                output = outputBuilder.ToString();
            // Only the exit code decides success. The collected output goes into the log and the
            // exception text only when the code is not zero.
            if (process.ExitCode != 0)
            {
                log.LogError(null, String.Format("cli host execution ended with errors.\r\n output: \r\n{0}", output ?? ""));
                throw new Exception(String.Format("cli host execution ended with errors. look at logs.\r\noutput: \r\n{0}", output ?? ""));
            }
        }

		private static string GetInstallScriptArguments(string sessionId, string scriptFileName, string serviceFetcherUri)
		{
			if (sessionId == null)
				throw new ArgumentNullException("sessionId");
			if (scriptFileName == null)
				throw new ArgumentNullException("scriptFileName");
			// For 7.cli this gives: executescript -source "7.cli" -sessionid, then the id, then
			// -servicefetcher, then the URL. Only the file name is in quotes.
			return String.Format("executescript -source \"{0}\" -sessionid {1} -servicefetcher {2}", scriptFileName, sessionId, serviceFetcherUri);
		}

        private static string GetRegisterComponentsArguments(string sessionId, string assemblyPath, string serviceFetcherUri, string shmDir)
        {
            if (sessionId == null)
                throw new ArgumentNullException("sessionId");
            if (assemblyPath == null)
                throw new ArgumentNullException("assemblyPath");
            // Only the assembly path and the shmdir value are wrapped in quotes.
            return String.Format("registercomponentsassembly -source \"{0}\" -sessionid {1} -servicefetcher {2} -shmdir \"{3}\"", assemblyPath, sessionId, serviceFetcherUri, shmDir);
        }

        private static string GetCLIHostAppPath()
        {
            // OpenSubKey with just a name opens the key read-only. Exceptions from opening it are
            // not caught in this method.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(CLI_HOST_KEY);
            if (key == null)
                return null;
            try
            {
                // GetValue gives null when the value is missing. A value that is not a string
                // makes the cast throw, which is logged and leads to the null below.
                return (string)key.GetValue(CLI_HOST_APP_VALUE_KEY);
            }
            catch (Exception ex)
            {
                log.LogError(null, ex);
            }
            finally
            {
                try
                {
                    // The key is closed on every path. A failure to close it is only logged, so it
                    // cannot replace the result.
                    key.Close();
                }
                catch (Exception ex)
                {
                    log.LogError(null, ex, String.Format("error closing registry key '{0}'", CLI_HOST_KEY));
                }
            }
            return null;
        }

		/// <summary>
		/// A file counts as new when its name, without extension, is an integer written plainly and
		/// either no stored record exists under that number or the stored timestamp differs from the
		/// file's.
		/// </summary>
		private static bool IsNewScript(FileInfo fileInfo)
		{
			if (fileInfo == null)
				throw new ArgumentNullException("fileInfo");
				
			int order;
			string baseName = Path.GetFileNameWithoutExtension(fileInfo.Name);
			// TryParse plus the round-trip check accepts only plain integers. 7.cli passes, but
			// 007.cli and +7.cli fail because 7.ToString() is "7". -3.cli passes as -3, and
			// 7.old.cli fails because its base name is "7.old".
			if (!Int32.TryParse(baseName, out order) || order.ToString() != baseName)
			{
			    log.LogDebug(null, String.Format("invalid script file name '{0}'", fileInfo.Name));
				return false;
			}
			InstallScript script;
			try
			{
				ORM<InstallScript> orm=new ORM<InstallScript>();
				// The record is looked up by the number as text, the same form the file name was
				// required to have.
				script = orm.Fetch(order.ToString(), false, true);
			}
			catch (Exception ex)
			{
                log.LogError(null, ex, String.Format("error looking for script #{0} in orm", order));
				throw new Exception(String.Format("error looking for script #{0} in orm", order), ex);
			}

			// Allows one second of difference, which is 10,000,000 ticks. A stored time and a file
			// time 0.8 s apart differ by 8,000,000 ticks and count as unchanged, while 1.5 s apart
			// counts as changed.
			return script == null || Math.Abs(script.FileLastModifiedOn.Ticks - fileInfo.LastWriteTime.Ticks) > TimeSpan.FromSeconds(1).Ticks;
		}

		#endregion

	}
}
