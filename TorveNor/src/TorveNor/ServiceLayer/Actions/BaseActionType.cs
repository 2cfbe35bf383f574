using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action the portal runs on an entity; its header is what lists show of it.</summary>
    [DataContract]
    public class BaseActionType : ActionHeader
    {
    }
}
