/*
 * Client proxy that asks the remote support service to pack its logs; it returns nothing.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Portal
{
    public class SupportServiceClient : ServiceClient<ISupportService>
    {
        public void SendSupportData() { Call(s => s.SendSupportData()); }
    }
}
