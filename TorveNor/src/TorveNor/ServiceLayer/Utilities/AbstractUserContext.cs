using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Who a service call is made for.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SessionUserContext))]
    public abstract class AbstractUserContext
    {
    }
}
