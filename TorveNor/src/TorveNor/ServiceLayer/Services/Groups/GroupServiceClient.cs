/*
 * Client proxy for IGroupService: each method wraps the matching contract call in a lambda and
 * hands it to the base ServiceClient's Call, returning what Call returns. Arguments are captured
 * by the lambda as passed; nothing is checked on this side.
 */
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Groups
{
    public class GroupServiceClient : ServiceClient<IGroupService>
    {
        public Group GetByGroupName(AbstractUserContext userContext, string groupName) { return Call(s => s.GetByGroupName(userContext, groupName)); }
        public GroupSearchReturn SearchGroups(AbstractUserContext userContext, string criteria, int maxResults) { return Call(s => s.SearchGroups(userContext, criteria, maxResults)); }
        public Group GetByID(AbstractUserContext userContext, string groupId) { return Call(s => s.GetByID(userContext, groupId)); }
    }
}
