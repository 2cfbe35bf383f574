/*
 * On construction, calls GetServiceUsedDataTypes on a new ServiceInformationServiceClient with the
 * current user context and the given type name, and stores the result in UsedDataTypes.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceInformation;
using ZalvoVia.Security;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models{
    public class DisplayServiceDataTypePropertiesModel{
        public ServiceUsedDataType[] UsedDataTypes { get; set; }
        public DisplayServiceDataTypePropertiesModel(string typeName){
            ServiceInformationServiceClient test = new ServiceInformationServiceClient();
            
            UsedDataTypes = test.GetServiceUsedDataTypes(ContextHolder.GetCurrentUserContext(), typeName);
        }
    }
}
