/*
 * WCF contract with one operation, SendSupportData, which takes and returns nothing.
 */
using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.Portal
{
    [ServiceContract]
    public interface ISupportService
    {
        [OperationContract] void SendSupportData();
    }
}
