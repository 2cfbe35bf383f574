using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action the server offers on an entity or folder.</summary>
    [DataContract]
    public class BaseActionType
    {
    }
}
