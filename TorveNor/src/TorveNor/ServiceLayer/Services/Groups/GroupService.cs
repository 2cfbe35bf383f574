using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Groups
{
    /// <summary>The groups (named by the server's initialization; no operation of it is called in the tree).</summary>
    [AutoRegisterService("GroupService", typeof(IGroupService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class GroupService : IGroupService
    {
    }
}
