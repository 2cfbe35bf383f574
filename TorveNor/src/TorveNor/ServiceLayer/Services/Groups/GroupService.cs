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
        public static readonly GroupService Instance = new GroupService();

        public Group GetByGroupName(AbstractUserContext userContext, string groupName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<Group>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_name", QueryMatchType.Equals, groupName) }, false, true).FirstOrDefault();
        }
    }
}
