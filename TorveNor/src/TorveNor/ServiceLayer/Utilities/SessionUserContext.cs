using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// A logged-in user, by the session the account service gave out at login.
    /// </summary>
    [Serializable]
    public class SessionUserContext : AbstractUserContext
    {
        public string SessionValue { get; set; }

        public override string UserName => SessionValue;
    }
}
