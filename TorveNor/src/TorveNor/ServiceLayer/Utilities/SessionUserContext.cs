using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// A user known to the server by the session it logged in to.
    /// </summary>
    [Serializable]
    public class SessionUserContext : AbstractUserContext
    {
        private string userName;

        public string SessionValue { get; set; }

        /// <summary>
        /// The account of the session, as the server gave it; null for a context made from a session id alone.
        /// </summary>
        public override string UserName => userName;
    }
}
