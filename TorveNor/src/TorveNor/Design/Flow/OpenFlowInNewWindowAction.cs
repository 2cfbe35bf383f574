using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions;

namespace TorveNor.Design.Flow
{
    /// <summary>The action that starts a flow in a window of its own.</summary>
    [DataContract]
    public class OpenFlowInNewWindowAction : BaseActionType
    {
    }
}
