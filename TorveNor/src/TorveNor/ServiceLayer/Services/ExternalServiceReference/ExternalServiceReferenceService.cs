/*
 * Downloads a WSDL document over HTTP and lists the endpoints (ports) its services declare, so an
 * outside service can be imported. The caller's binding definition can supply credentials for the
 * download. The parsed XML is walked from service to port in the WSDL namespace, and each port
 * becomes an ImportedEndpointDefinition holding its name, its binding and its address.
 */
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml.Linq;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ExternalServiceReference
{
    /// <summary>Reads outside services' WSDL documents.</summary>
    [AutoRegisterService("ExternalServiceReferenceService", typeof(IExternalServiceReferenceService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ExternalServiceReferenceService : IExternalServiceReferenceService
    {
        /// <summary>
        /// The WSDL 1.1 element namespace; service and port elements are matched only under it, so
        /// a document in any other namespace yields no endpoints.
        /// </summary>
        private static readonly XNamespace Wsdl = "http://schemas.xmlsoap.org/wsdl/";

        /// <summary>The ports of the WSDL's services (of the named one only, when a name is given), read with the binding's account if it has one.</summary>
        [RegisterUser]
        public ImportedEndpointDefinition[] GetAllEndpointsForWsdlUrl(AbstractUserContext userContext, string wsdlUrl, BasicHttpServiceBindingDefinition binding, string serviceName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            using (WebClient client = new WebClient())
            {
                // Credentials are set only when a user name is given, and the password is passed
                // as it is.
                if (binding != null && !string.IsNullOrEmpty(binding.UserName))
                    client.Credentials = new NetworkCredential(binding.UserName, binding.Password);
                // The whole document is read as a string and then parsed, and any download or XML
                // error propagates as an exception. Only direct children of the root are searched
                // for services.
                XDocument wsdl = XDocument.Parse(client.DownloadString(wsdlUrl));
                // A null serviceName keeps every service. BindingName is the binding attribute as
                // written, prefix included. Address is the location attribute of the first child
                // of the port that has one, in any namespace, and null when none does.
                return wsdl.Root.Elements(Wsdl + "service")
                    .Where(s => serviceName == null || (string)s.Attribute("name") == serviceName)
                    .SelectMany(s => s.Elements(Wsdl + "port"))
                    .Select(p => new ImportedEndpointDefinition {
                        Name = (string)p.Attribute("name"),
                        BindingName = (string)p.Attribute("binding"),
                        Address = p.Elements().Select(a => (string)a.Attribute("location")).FirstOrDefault(l => l != null) })
                    .ToArray();
            }
        }
    }
}
