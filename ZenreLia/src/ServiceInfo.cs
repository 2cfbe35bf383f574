/*
 * Carries a service's name, implementation and interface type names, URL and HTTP endpoint
 * definition, and builds a WCF contract description for it on demand. The properties are plain
 * get/set pairs over fields, filled either one by one or through the five-argument constructor.
 * GetContractDescription finds the interface type by full name, exports it to WSDL, imports that
 * WSDL back and caches the first contract it gets.
 */
using System;
using System.ServiceModel.Description;
using System.Collections.ObjectModel;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using System.ServiceModel;

namespace ZenreLia
{
	/// <summary>
	/// A basic data transfer object describing a service
	/// </summary>
	[Serializable]
	public class ServiceInfo
	{
		private string? _serviceName = null;
		public string? ServiceName {
			get { return _serviceName; }
			set { _serviceName = value; }
		}

		private string? _serviceImplementationName = null;
		public string? ServiceImplementationName {
			get { return _serviceImplementationName; }
			set { _serviceImplementationName = value; }
		}

		private string? _serviceInterfaceName = null;
		public string? ServiceInterfaceName {
			get { return _serviceInterfaceName; }
			set { _serviceInterfaceName = value; }
		}

		private string? _serviceUrl = null;
		public string? ServiceUrl {
			get { return _serviceUrl; }
			set { _serviceUrl = value; }
		}

		private BasicHTTPEndPointDefinition? _bindingDefinition = null;
		public BasicHTTPEndPointDefinition? BindingDefinition {
			get { return _bindingDefinition; }
			set { _bindingDefinition = value; }
		}

		/// <summary>
		/// Cache for GetContractDescription; it is set only when a build succeeds, so a failed
		/// build is tried again on the next call.
		/// </summary>
		private ContractDescription? _contract = null;

		/// <summary>
		/// Returns a contract rebuilt from the WSDL metadata exported for the interface type, not
		/// the description reflected from the type directly.
		/// </summary>
		public ContractDescription GetContractDescription()
		{
            if (_contract == null)
            {
                Type serviceInterfaceType = TypeUtilities.FindTypeByFullName(ServiceInterfaceName);

                // If the name matches no type, the method stops here and nothing is cached.
                if (serviceInterfaceType == null)
                    throw new Exception("service interface type " + ServiceInterfaceName + " was not found");

                MetadataSet? metadataSet = null;
                try
                {
                    ContractDescription contractDescription = System.ServiceModel.Description.ContractDescription.GetContract(serviceInterfaceType);
                    System.ServiceModel.Description.WsdlExporter wsdlExporter = new System.ServiceModel.Description.WsdlExporter();
                    wsdlExporter.ExportContract(contractDescription);
                    // Every document produced by the export is handed as one set to the importer
                    // below.
                    metadataSet = wsdlExporter.GetGeneratedMetadata();
                }
                catch (Exception ex)
                {
                    throw new Exception("error generating wsdl from contract type " + ServiceInterfaceName, ex);
                }

                try
                {
                    System.ServiceModel.Description.WsdlImporter wsdlImporter = new System.ServiceModel.Description.WsdlImporter(metadataSet);
                    Collection<ContractDescription> contractInfo = wsdlImporter.ImportAllContracts();
                    // The exception thrown here is caught by the catch below and wrapped again, so
                    // callers see it as the inner exception.
                    if (contractInfo.Count == 0)
                    {
                        throw new Exception("no contract was imported from wsdl");
                    }
                    // Only the first imported contract is kept; any others in the metadata are
                    // ignored.
                    _contract = contractInfo[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("error generating contract wsdl. Contract : " + ServiceInterfaceName, ex);
                }
            }

			return _contract;
		}
		public ServiceInfo()
		{
		}

		/// <summary>
		/// The binding comes before the URL in the argument list; each argument is stored as given,
		/// without checks.
		/// </summary>
		public ServiceInfo(string serviceName, string serviceImplementationName, string serviceInterfaceName, BasicHTTPEndPointDefinition bindingDefinition, string serviceUrl)
		{
			_serviceName = serviceName;
			_serviceInterfaceName = serviceInterfaceName;
			_serviceImplementationName = serviceImplementationName;
			_bindingDefinition = bindingDefinition;
			_serviceUrl = serviceUrl;
		}
	}


}
