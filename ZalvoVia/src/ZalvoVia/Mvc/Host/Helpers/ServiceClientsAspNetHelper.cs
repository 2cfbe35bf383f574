/*
 * Sets up the process-wide ServiceClientFactory for single-machine use inside an ASP.NET request
 * and builds the local ServiceFetcher URL that it is given. The instance name comes from the
 * request query string first, then from the signed-in principal, and last from the server
 * configuration default. Ports and the virtual directory are read from server configuration once
 * and kept in static fields, and Reset does not clear them. Setup must assign InstanceName before
 * it builds the URL, because the URL embeds that name.
 */
using System;
using System.Web;
using TorveNor;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using ZalvoVia.Security.ServerConfiguration;
using ZalvoVia.Security;
using ZalvoVia.Security.Security;

namespace ZalvoVia.Mvc.Host.Helpers
{
	public static class ServiceClientsAspNetHelper
	{
		private static Log log = new Log(typeof(ServiceClientsAspNetHelper));

		private static int? httpPort;
		private static int? httpsPort;

		private static string virtualDirectory;

		public static void Setup()
		{
			Setup(GetCurrentInstanceName());
		}

		public static string GetCurrentInstanceName()
		{
			// Lookup order: a non-empty InstanceName query value wins. An empty one, such as
			// ?InstanceName=, falls through to the principal's identity and then to the configured
			// default.
			if (HttpContext.Current != null)
			{
				string instanceName = HttpContext.Current.Request.QueryString["InstanceName"];
				if (!string.IsNullOrEmpty(instanceName)) return instanceName;
			}
			if (HttpContext.Current != null && HttpContext.Current.User != null && (HttpContext.Current.User as DecisionsPrincipal) != null)
			{
				return ((DecisionsIdentity)(HttpContext.Current.User as DecisionsPrincipal).Identity).InstanceName;
			}
			return ServerConfigurationClient.GetServerConfiguration().DefaultInstanceName;
		}

		public static void Setup(string instanceName)
		{
			// When there is no current request, this returns without touching the factory, even if
			// a name was passed.
			if (HttpContext.Current == null) return;		
			if (string.IsNullOrEmpty(instanceName)) instanceName = ServerConfigurationClient.GetServerConfiguration().DefaultInstanceName;

			ServiceClientFactory.Mode = FactoryMode.SingleMachine;
			// Mode and InstanceName are written on every call. The factory itself is set up only
			// while it reports that it is not yet initialized.
			ServiceClientFactory.InstanceName = instanceName;
			if (!ServiceClientFactory.Initialized)
			{
				string serviceFetcherUrl;
				BindingType bindingType;
				string host = "localhost";
				string scheme = "http";
				if (scheme == "http")
				{
					// Uses the configured HTTP port and throws if the configuration gives none.
					serviceFetcherUrl = GetHttpFetcherURL(host);
					bindingType = BindingType.NetHTTP;
				}
				else if (scheme == "https")
				{
					serviceFetcherUrl = GetHttpsFetcherURL(host);
					bindingType = BindingType.NetNamedPipe;
				}
				else throw new NotSupportedException("not supported scheme " + scheme);

				ServiceClientFactory.Setup(serviceFetcherUrl, bindingType);

				// This runs only after Setup has received the URL and binding, and the instance it
				// returns is not kept.
				ServiceClientFactory.GetInstance();
			}
		}

		public static int HttpPort
		{                   
			get
			{
                if (!httpPort.HasValue)
                {
					httpPort = ServerConfigurationClient.GetServerConfiguration().HttpEndpointPort;
                }
				// The port is cached after the first successful read, so later configuration
				// changes are not seen by this class.
				if (!httpPort.HasValue) throw new Exception("There is no SHM Http Port specified in configuration.");
				return httpPort.Value;
			}
		}

		public static int HttpsPort
		{
			get
			{   
                if (!httpsPort.HasValue)
                {
					httpsPort = ServerConfigurationClient.GetServerConfiguration().HttpsEndpointPort;
                }
				if (!httpsPort.HasValue) throw new Exception("There is no SHM Https Port specified in configuration.");
				return httpsPort.Value;
			}
		}

		public static string VirtualDirectory
		{
			get
			{
				// A null result is not cached and is read again on the next access, but an empty
				// string is cached.
				if (virtualDirectory == null)
				{
					virtualDirectory = ServerConfigurationClient.GetServerConfiguration().VirtualDirectory;
				}
				return virtualDirectory;
			}
		}

		public static string GetHttpFetcherURL(string host)
		{
			string virtDir = VirtualDirectory;
			if (!String.IsNullOrEmpty(virtDir)) virtDir = "/" + virtDir;
			return String.Format("http://{0}:{1}{3}/{2}/API/ServiceFetcher", host, HttpPort, ServiceClientFactory.InstanceName, virtDir);
		}

		public static string GetHttpsFetcherURL(string host)
		{
			string virtDir = VirtualDirectory;
			if (!String.IsNullOrEmpty(virtDir)) virtDir = "/" + virtDir;
			return String.Format("https://{0}:{1}{3}/{2}/API/ServiceFetcher", host, HttpsPort, ServiceClientFactory.InstanceName, virtDir);
		}		

		// This function solely exists to allow ServiceClientFactory.GetInstance to override the instance when called repreatedly.
		internal static void Reset()
		{
			ServiceClientFactory.Reset();
			ServiceClientFactory.Mode = FactoryMode.SingleMachine;
			// The cached ports and virtual directory are left as they are.
			ServiceClientFactory.InstanceName = null;
		}
	}
}
