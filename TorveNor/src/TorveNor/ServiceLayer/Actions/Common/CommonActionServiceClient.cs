using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    public class CommonActionServiceClient : ServiceClient<ICommonActionService>
    {
        public ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes) { return Call(s => s.GetGlobalActionHeaders(userContext, actionTypes)); }
    }
}
