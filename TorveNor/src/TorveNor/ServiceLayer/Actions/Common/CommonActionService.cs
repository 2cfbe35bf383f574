using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The common actions (its operations come with the actions' area, branch action); named here by the server's initialization.</summary>
    [AutoRegisterService("CommonActionService", typeof(ICommonActionService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CommonActionService : ICommonActionService
    {
        public static readonly CommonActionService Instance = new CommonActionService();
    }
}
