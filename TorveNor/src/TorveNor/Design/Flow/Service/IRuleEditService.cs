using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service
{
    [ServiceContract]
    public interface IRuleEditService
    {
        [OperationContract] string OpenRuleForEditing(AbstractUserContext userContext, string ruleId);
        [OperationContract] string GetEditContextForRule(AbstractUserContext userContext, string ruleSessionId);
    }
}
