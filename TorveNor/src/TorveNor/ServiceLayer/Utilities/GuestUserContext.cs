using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// The guest account of the portal.
    /// </summary>
    [Serializable]
    public class GuestUserContext : AbstractUserContext
    {
        public const string GUEST_ACCOUNT_ID = "GUEST ACCOUNT";

        public override string UserName => GUEST_ACCOUNT_ID;
    }
}
