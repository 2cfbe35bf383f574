using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Who a piece of server work runs as.
    /// </summary>
    [Serializable]
    public abstract class AbstractUserContext
    {
        public abstract string UserName { get; }

        /// <summary>The client's session with the event service (set by the Silverlight client).</summary>
        public string ClientEventSessionId { get; set; }
    }
}
