using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// The context of work the server does on its own behalf.
    /// </summary>
    [Serializable]
    public class SystemUserContext : AbstractUserContext
    {
        public const string SYSTEM_USER_NAME = "SYSTEM ACCOUNT";

        public override string UserName => SYSTEM_USER_NAME;
    }
}
