using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// A user by a secured key (an account's authentication id).
    /// </summary>
    [Serializable]
    public class SecuredUserContext : AbstractUserContext
    {
        public string SecuredKey { get; set; }

        public override string UserName => SecuredKey;
    }
}
