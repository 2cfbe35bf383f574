/*
 * Describes a generated service for display: its name, service information, endpoints and
 * parameter text. It is built either from a bare service name or from a DescribeRuleORFlowModel.
 * LoadServiceInformation fetches the service information once for the current user context and,
 * for WCF display, fills Endpoints. GetRelevantMethodsForElement reads that fetched information,
 * so LoadServiceInformation must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ExternalServiceReference;
using TorveNor.ServiceLayer.Services.ServiceInformation;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Utilities;

namespace ZalvoVia.Mvc.Host.Models
{
    public class DescribeServiceModel
    {
        private string serviceName;
        /// <summary>
        /// Set to true only at the end of LoadServiceInformation, so a call that throws before then
        /// will fetch again next time.
        /// </summary>
        private bool isSeriveInfoFetched = false;

        public String Name { get; set; }
        public string ElementName { get; set; } // Element name if provided
        public string MainMethodName { get; set; } // Name of the method we call
        public string WsdlUrl {
            get
            {
                // Returns null until service information has been loaded, or when none was found.
                return Info?.WsdlUrl;
            }
        }
        public ServiceInformation Info { get; set; }
        public string[] Endpoints { get; set; }
        public DisplayType DisplayType { get; set; }
        public string DefaultEndPoint
        {
            get
            {
                // Returns the first endpoint, or an empty string when Endpoints is null or empty,
                // as it is for any display type other than WCF.
                return (Endpoints != null && Endpoints.Any() ) ? Endpoints.FirstOrDefault() : string.Empty;
            }
        }
        public string Parameters { get; set; }
        public Dictionary<string, string> ParametersAndTypes { get; set; }
        public string ParametersDescription { get; set; }

        public DescribeServiceModel(String serviceName)
        {
            this.serviceName = serviceName;
        }

        public DescribeServiceModel(DescribeRuleORFlowModel describeRuleOrFlowModel)
            : this(describeRuleOrFlowModel.GeneratedServiceName)
        {
            DisplayType = describeRuleOrFlowModel.DisplayType;
            ElementName = describeRuleOrFlowModel.ElementName;
            MainMethodName = describeRuleOrFlowModel.GeneratedServiceMethodName;
            ParametersDescription = describeRuleOrFlowModel.ParameterDisplay;
            ParametersAndTypes = describeRuleOrFlowModel.ParametersAndTypes;
            if(ParametersAndTypes != null && ParametersAndTypes.Count > 0)
            {
                // For keys a and b this gives ", a, b", with a leading comma. With no keys,
                // Parameters stays null.
                Parameters = ", " + String.Join(", ", ParametersAndTypes.Keys);
            }
        }

        public void LoadServiceInformation()
        {
            if (isSeriveInfoFetched) return;
            Info = ServiceHolder.ServiceInformationService.GetServiceInformation(ContextHolder.GetCurrentUserContext(), serviceName);
            if (Info != null)
                Name = Info.Name;
            // Only WCF display fills Endpoints. For other display types it stays null.
            if (DisplayType == DisplayType.WCF)
                SetEndpoints();
            isSeriveInfoFetched = true;
        }

        private void SetEndpoints()
        {
            var endpoints = new string[] { };

            if(Info != null) //There may not be service information for older services
            {
                var service = ServiceHolder.ExternalServiceReferenceService;
                var importedEndpoints = service.GetAllEndpointsForWsdlUrl(ContextHolder.GetCurrentUserContext(), Info.WsdlUrl, null, null);
                // When the WSDL URL has no imported endpoints, Endpoints ends up as an empty
                // array.
                if (!ArrayUtilities.IsEmpty(importedEndpoints))
                    endpoints = importedEndpoints.Select(ed => ed.Name).ToArray();
            }
            else
                endpoints = new String[] { string.Format("BasicHttpBinding_I{0}", serviceName) };
            Endpoints = endpoints;
        }

        /// <summary>
        /// Keeps methods whose name contains ElementName with its spaces removed, other than
        /// MainMethodName, plus any method whose name contains UserContext. For example, with
        /// ElementName "Get Order" and MainMethodName "GetOrder", GetOrderLines and SetUserContext
        /// are kept but GetOrder is not. Info and ElementName must be non-null.
        /// </summary>
        public ServiceMethodInformation[] GetRelevantMethodsForElement()
        {
            var relevantServices = new List<ServiceMethodInformation>();
            foreach (var method in Info.MethodsInformation)
            {
                var elementName = ElementName.Replace(" ", "");
                if((!string.IsNullOrEmpty(method.Name) &&
                    method.Name.Contains(elementName) &&
                    method.Name != MainMethodName) ||
                    method.Name.Contains("UserContext"))
                {
                    relevantServices.Add(method);
                }
            }
            return relevantServices.ToArray();
        }
    }
}
