using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// A user known to the server by the session it logged in to.
    /// </summary>
    [DataContract]
    public class SessionUserContext : AbstractUserContext
    {
        [DataMember]
        public string SessionValue { get; set; }
    }
}
