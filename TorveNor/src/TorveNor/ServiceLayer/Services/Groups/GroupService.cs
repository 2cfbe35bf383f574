/*
 * Serves group lookups over WCF as one shared instance: by exact name, by id, and a capped name
 * search. Each operation first runs AccountService's CheckUserContext on the caller's context,
 * then queries groups through ORM<Group>.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Groups
{
    /// <summary>The groups of accounts (<see cref="Group"/>), through the ORM.</summary>
    [AutoRegisterService("GroupService", typeof(IGroupService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class GroupService : IGroupService
    {
        /// <summary>
        /// Lets in-process code call the service directly, without a WCF client.
        /// </summary>
        public static readonly GroupService Instance = new GroupService();

        public Group GetByGroupName(AbstractUserContext userContext, string groupName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Matches entity_name exactly; FirstOrDefault gives null when no group has that name
            // and the first fetched one when several do.
            return new ORM<Group>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_name", QueryMatchType.Equals, groupName) }, false, true).FirstOrDefault();
        }

        public Group GetByID(AbstractUserContext userContext, string groupId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<Group>().Fetch(groupId);
        }

        /// <summary>The groups whose name holds the criteria, at most maxResults by name.</summary>
        public GroupSearchReturn SearchGroups(AbstractUserContext userContext, string criteria, int maxResults)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The Contains match runs in the ORM query, but sorting and the maxResults cut happen
            // in memory, so all matches load first. Example: criteria "ev" with maxResults 2 and
            // groups Devs, Reviewers, Devops gives Devops, Devs. Only the name is copied into each
            // GroupIdentifier; a maxResults of zero or less gives an empty array.
            return new GroupSearchReturn { GroupIdentifiers = new ORM<Group>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_name", QueryMatchType.Contains, criteria) }, false, true)
                .OrderBy(g => g.EntityName).Take(maxResults).Select(g => new GroupIdentifier { Name = g.EntityName }).ToArray() };
        }
    }
}
