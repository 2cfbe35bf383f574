/*
 * Contract a client calls to find where the server's services listen and to fetch binding settings
 * for a binding kind. It also downloads the library files and known-types files that the server
 * serves.
 */
using System.ServiceModel;
using TorveNor.Data.DataTypes;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>
    /// Tells a client where the server's services listen and how to bind to them, and hands out the libraries it serves.
    /// </summary>
    [ServiceContract]
    public interface IServiceFetcher
    {
        [OperationContract]
        BindingDefinition GetBindingDefinition(BindingType bindingType);
        [OperationContract]
        string GetServiceUrl(string ServiceContractName, string host, BindingType bindingType);
        [OperationContract]
        string GetServiceMetadataUrl(string ServiceContractName);
        /// <summary>
        /// Library listing and library fetch are both scoped by InstallType.
        /// </summary>
        [OperationContract]
        FileInfoData[] GetDLLList(InstallType typeOfInstall);
        [OperationContract]
        FileData GetDLL(string name, InstallType typeOfInstall);
        [OperationContract]
        ProxyInfo GetProxyInfo(string portalUrl, BindingType bindingType);
        /// <summary>
        /// The known-types files come in two parallel sets, Net and SL, each with a list call and a
        /// fetch-by-file-name call.
        /// </summary>
        [OperationContract]
        FileData GetDynamicKnownTypesFileForNet(string fileName);
        [OperationContract]
        FileData GetDynamicKnownTypesFileForSL(string fileName);
        [OperationContract]
        FileInfoData[] GetDynamicKnownTypesFilesListForNet();
        [OperationContract]
        FileInfoData[] GetDynamicKnownTypesFilesListForSL();
    }
}
