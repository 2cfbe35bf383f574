using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The actions offered everywhere in the portal, kept through the ORM (table global_action).</summary>
    [AutoRegisterService("CommonActionService", typeof(ICommonActionService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CommonActionService : ICommonActionService
    {
        public static readonly CommonActionService Instance = new CommonActionService();

        /// <summary>The global actions of the given kinds (EntityActionType.All: every kind).</summary>
        [RegisterUser]
        public ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes)
        {
            AccountService.Instance.CheckUserContext(userContext);
            bool all = actionTypes == null || actionTypes.Contains(EntityActionType.All);
            return new ORM<GlobalAction>().Fetch(false, true).Where(a => all || actionTypes.Contains(a.ActionType)).OrderBy(a => a.Category).ThenBy(a => a.Name)
                .Select(a => new ActionHeader() { ActionUniqueName = a.ActionUniqueName, Name = a.Name, Category = a.Category }).ToArray();
        }
    }
}
