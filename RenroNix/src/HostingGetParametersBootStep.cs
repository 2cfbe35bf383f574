/*
 * Runs only when the settings name the server type Hosted; other server types return at once. It
 * fetches this machine's instance id and posts it in a SOAP request to the hosting configuration
 * service under the configured base URL. It then reads DatabaseConnectString and VirtualDirectory
 * from the reply. These two values replace the connection string and portal base URL in the
 * settings, which are then saved and reloaded. Every failure along the way throws, and the
 * settings are changed only after both values were found.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{
	/// <summary>
	/// if this is a managed instance, resolve the database connection and other values
	/// from the hosting management service before proceeding.
	/// </summary>
	public class HostingGetParametersBootStep : IBootInitializable
	{
		public void Initialize()
		{
			if (Settings.GetSettings().GetServerType() == ServerType.Hosted)
			{
				LogConstants.BOOT_INIT.Warn("Managed Instance Starting, confirming configuration data from management server.");
				LogConstants.BOOT_INIT.Warn("Getting data from Control at: {0}", Settings.GetSettings().HostingConfigurationServerBaseURL);
				string hostingUrl = Settings.GetSettings().HostingConfigurationServerBaseURL;
				// Checked before any network call, so a missing setting fails at once with its own
				// message.
				if (string.IsNullOrEmpty(hostingUrl)) {
					throw new Exception("This instance type is set to managed hosted but there is no HostingConfigurationServerBaseURL in Settings.xml");
				}
				string instanceId = GetAWSInstanceIdFromWindowsHost();
				LogConstants.BOOT_INIT.Warn("Getting configuration data for " + instanceId);
				
				// The base URL gets exactly one trailing slash before the service path is
				// appended.
				if (!hostingUrl.EndsWith("/"))
					hostingUrl += "/";

				string url = hostingUrl + "API/HostingConfigurationService";
				LogConstants.BOOT_INIT.Warn("Getting config from " + url);
				// Blocks until the whole reply is read. An HTTP error status raises a WebException
				// from the response call.
				var result = CallWebService(url, instanceId);
				LogConstants.BOOT_INIT.Warn("Result received from hosting management server.");
				if (string.IsNullOrEmpty(result))
				{
					throw new Exception("Cannot get startup data from Hosting Configuration Manager Server. Please check management server logs.");
				}
				// This marker line means the reply is the HTML login page rather than the SOAP
				// body. Without this check, LoadXml would fail with a less telling error.
				if (result.Contains("<!-- HTTP_MONITOR_CHECK_LINE - please, don't change and never remove this line -->"))
				{
					throw new Exception("Cannot get startup data from Hosting Configuration Manager Server. Got LOGIN Page - problem with permissions or configuration.");
				}
				XmlDocument resultXml = new XmlDocument();
				// With no resolver, external DTDs and entities in the reply are not fetched while
				// it loads.
				resultXml.XmlResolver = null;
				resultXml.LoadXml(result);
				// Both values must be present. The first one missing throws before any setting
				// changes.
				string connString = GetXmlResultValue(resultXml, "DatabaseConnectString");
				string virtualDir = GetXmlResultValue(resultXml, "VirtualDirectory");
				LogConstants.BOOT_INIT.Warn("Using connection from hosting management server.");
				Settings.GetSettings().DatabaseConnectionString = connString;
				Settings.GetSettings().PortalBaseUrl = virtualDir;
				// Saved first so the values persist, then reloaded from what was saved.
				Settings.SaveSettings();
				Settings.ReloadSettings();
				LogConstants.BOOT_INIT.Warn("Instance configured successfully from hosting management portal.");
			}
		}

		/// <summary>
		/// Downloads the instance id as plain text from a fixed local metadata endpoint. If that
		/// endpoint can't be reached, the call throws and the step ends.
		/// </summary>
		private string GetAWSInstanceIdFromWindowsHost()
		{
            string instanceId = null;
            LogConstants.BOOT_INIT.Debug("Looking up instance id using windows amazon http method.");
            using (WebClient wc = new WebClient())
            {
                instanceId = wc.DownloadString("http://169.254.169.254/latest/meta-data/instance-id");
                LogConstants.BOOT_INIT.Debug("Instance Id {0} found and being used.", instanceId);
            }
            return instanceId;
        }

		private string GetXmlResultValue(XmlDocument resultXml, string elementName)
		{
			// local-name() matches the element whatever its namespace, at any depth. The first
			// match in document order wins, and its text, nested text included, is returned.
			var connNode = resultXml.DocumentElement.SelectSingleNode("//*[local-name()='" + elementName + "']");
			if (connNode == null)
			{
				throw new Exception(elementName + " could not be found in result from hosting manager. Please check logs.");
			}
			return connNode.InnerText;
		}

		/// <summary>
		/// Begin, a wait on the handle and End together make this call synchronous. The request
		/// body is written in full before the response is asked for.
		/// </summary>
		public static string CallWebService(string urlToService, string hostName )
        {
			var soapEnvelopeXml = CreateSoapEnvelope(hostName);
			// The SOAPAction header names the operation that the envelope's body calls.
			var webRequest = CreateWebRequest(urlToService, "http://tempuri.org/IHostingConfigurationService/GetRuntimeParameters");
			InsertSoapEnvelopeIntoWebRequest(soapEnvelopeXml, webRequest);

			// begin async call to web request.
			IAsyncResult asyncResult = webRequest.BeginGetResponse(null, null);

			// suspend this thread until call is complete.
			asyncResult.AsyncWaitHandle.WaitOne();

			// get the response from the completed web request.
			string soapResult;
			using (WebResponse webResponse = webRequest.EndGetResponse(asyncResult))
			{
				using (StreamReader rd = new StreamReader(webResponse.GetResponseStream()))
				{
					soapResult = rd.ReadToEnd();
				}
				return soapResult;
			}
		}

		private static HttpWebRequest CreateWebRequest(string url, string action)
		{
			var webRequest = (HttpWebRequest)WebRequest.Create(url);
			webRequest.Headers.Add("SOAPAction", action);
			webRequest.ContentType = "text/xml;charset=\"utf-8\"";
			webRequest.Accept = "text/xml";
			webRequest.Method = "POST";
			return webRequest;
		}

		private static XmlDocument CreateSoapEnvelope(string hostName)
		{
			XmlDocument soapEnvelop = new XmlDocument();
			// The id becomes the text of the instanceOrHostName element, and user is sent as
			// xsi:nil.
			soapEnvelop.LoadXml(@"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetRuntimeParameters xmlns=""http://tempuri.org/""><user xsi:nil=""true"" /><instanceOrHostName>" + hostName + @"</instanceOrHostName></GetRuntimeParameters></soap:Body></soap:Envelope>");
			return soapEnvelop;
		}

		private static void InsertSoapEnvelopeIntoWebRequest(XmlDocument soapEnvelopeXml, HttpWebRequest webRequest)
		{
			// The request stream must be written and closed before BeginGetResponse, which sends
			// the request.
			using (Stream stream = webRequest.GetRequestStream())
			{
				soapEnvelopeXml.Save(stream);
			}
		}

		/// <summary>
		/// Together with Environments and Phase, this places the step: Application and Service
		/// hosts, Backend phase, ordinal 10.
		/// </summary>
		public int Ordinal
		{
			get
			{
				return 10;
			}
		}

		public InitializableHost[] Environments
		{
			get
			{
				return new InitializableHost[]{
					InitializableHost.Application,
					InitializableHost.Service,
				};
			}
		}

		public InitializablePhase Phase
		{
			get
			{
				return InitializablePhase.Backend;
			}
		}

		public string Name
		{
			get { return "Hosting Control Configuration Setup"; }
		}
	}
}
