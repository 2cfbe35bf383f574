/*
 * WCF contract for reading groups by name, by id, or by a capped name search; GroupService
 * implements it and GroupServiceClient calls it.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Groups
{
    /// <summary>The groups' contract: the operation the portal calls (ActionController's group pickers).</summary>
    [ServiceContract]
    public interface IGroupService
    {
        /// <summary>
        /// SessionUserContext is declared known here so a session context can be sent in the
        /// AbstractUserContext parameter.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(SessionUserContext))]
        Group GetByGroupName(AbstractUserContext userContext, string groupName);
        [OperationContract] Group GetByID(AbstractUserContext userContext, string groupId);
        [OperationContract] GroupSearchReturn SearchGroups(AbstractUserContext userContext, string criteria, int maxResults);
    }
}
