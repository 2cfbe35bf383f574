/*
 * Keeps one lazily created ServiceHostManager and publishes it under three contracts:
 * IServiceHostManager, IServiceFetcher and IServiceInstaller. Each Register method first puts the
 * shared instance in ServicesHolder. It then hosts what the holder returns through
 * WCFServiceManager on every endpoint in the instance settings, and wraps hosting failures.
 */
using System;
using System.ServiceProcess;
using System.ServiceModel;
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using TorveNor;
using ZenreLia.Utilities;
using IServicesInstaller = TorveNor.ServiceLayer.Services.ServiceManagement.IServiceInstaller;
using TorveNor.ServiceLayer.Services.ServiceManagement;

namespace RenroNix
{
    internal static class SHMServices
    {
        private static Log _log = new Log("Server");
		/// <summary>
		/// Created on the first GetSHMInstance call and reused after that. It is not the object
		/// that InitializationHelper.TurnOn creates.
		/// </summary>
		private static IServiceHostManager instance=null;

		public static void RegisterHostManagerService()
		{
			// The holder registration sits outside the try, so only hosting failures get the
			// wrapped message.
			ServicesHolder.RegisterService(typeof(IServiceHostManager), GetSHMInstance());
			_log.LogDebug( null, "Starting ServiceHostManager");
			try
			{
				// The object hosted is the one ServicesHolder returns for the contract, not the
				// local field.
				WCFServiceManager.GetInstance().RegisterService("ServiceHostManager", ServicesHolder.GetService<IServiceHostManager>(), typeof(IServiceHostManager), TorveNor.ServiceLayer.Settings.InstanceSettings.DefinedEndPoints, true);
			}
			catch (Exception ex)
			{
				_log.LogError(null, ex, "error hosting ServiceHostManager service");
				throw new Exception("error hosting ServiceHostManager service", ex);
			}
		}

		public static void RegisterServiceFetcherService()
		{
			ServicesHolder.RegisterService(typeof(IServiceFetcher), GetSHMInstance());
			_log.LogDebug( null, "Starting ServiceFetcher");
			try
			{
				WCFServiceManager.GetInstance().RegisterService("ServiceFetcher", ServicesHolder.GetService<IServiceFetcher>(), typeof(IServiceFetcher), TorveNor.ServiceLayer.Settings.InstanceSettings.DefinedEndPoints, true);
			}
			catch (Exception ex)
			{
				_log.LogError(null, ex, "error hosting ServiceFetcher service");
				throw new Exception("error hosting ServiceFetcher service", ex);
			}
		}

		public static void RegisterServiceInstallerService()
		{
			ServicesHolder.RegisterService(typeof(IServicesInstaller), GetSHMInstance());
			_log.LogDebug( null, "Starting ServiceInstaller");
			try
			{
				WCFServiceManager.GetInstance().RegisterService("ServiceInstaller", ServicesHolder.GetService<IServicesInstaller>(), typeof(IServicesInstaller), TorveNor.ServiceLayer.Settings.InstanceSettings.DefinedEndPoints, true);
			}
			catch (Exception ex)
			{
				_log.LogError(null, ex, "error hosting ServiceInstaller service");
				throw new Exception("error hosting ServiceInstaller service", ex);
			}
		}

		public static IServiceHostManager GetSHMInstance()
		{
			if(instance==null)
				instance = new ServiceHostManager();
			return instance;
		}
    }
}
