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
    }
}
