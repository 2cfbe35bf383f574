using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service
{
    public class RuleEditServiceClient : ServiceClient<IRuleEditService>
    {
        public string OpenRuleForEditing(AbstractUserContext userContext, string ruleId) { return Call(s => s.OpenRuleForEditing(userContext, ruleId)); }
        public string GetEditContextForRule(AbstractUserContext userContext, string ruleSessionId) { return Call(s => s.GetEditContextForRule(userContext, ruleSessionId)); }
    }
}
