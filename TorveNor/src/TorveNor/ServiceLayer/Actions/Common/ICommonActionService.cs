using System.ServiceModel;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The common actions' contract (its operations come with the actions' area, branch action).</summary>
    [ServiceContract]
    public interface ICommonActionService
    {
    }
}
