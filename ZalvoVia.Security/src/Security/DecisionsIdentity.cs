using System.Security.Principal;
using TorveNor.ServiceLayer.Utilities;

namespace ZalvoVia.Security.Security
{
    /// <summary>
    /// The portal user of a request: the instance logged into, the name, and the server-side user
    /// context the portal calls services with.
    /// </summary>
    public class DecisionsIdentity : IIdentity
    {
        public DecisionsIdentity(string instanceName, string name, AbstractUserContext userContext, bool lockSession)
        {
            InstanceName = instanceName;
            Name = name;
            UserContext = userContext;
            LockSession = lockSession;
        }

        public string InstanceName { get; private set; }
        public string Name { get; private set; }
        public AbstractUserContext UserContext { get; private set; }
        public bool LockSession { get; private set; }

        public string AuthenticationType { get { return "Decisions"; } }
        public bool IsAuthenticated { get { return UserContext != null; } }
    }
}
