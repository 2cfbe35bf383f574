using System;
using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Who a piece of server work runs as.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SessionUserContext)), KnownType(typeof(PasswordCredentialsUserContext)), KnownType(typeof(GuestUserContext)),
     KnownType(typeof(SecuredUserContext)), KnownType(typeof(ImpersonateUserContext)), KnownType(typeof(LocalMachineUserContext)), KnownType(typeof(SystemUserContext))]
    public abstract class AbstractUserContext
    {
        public abstract string UserName { get; }

        /// <summary>How the portal shows things to this user (the ContextDisplayType cookie).</summary>
        public TorveNor.ServiceLayer.Services.Folder.DisplayType DisplayType { get; set; }

        /// <summary>The portal session's id under which client events are searched.</summary>
        public string ClientEventSessionId { get; set; }

        /// <summary>The account this context works as, read through the ORM.</summary>
        public TorveNor.ServiceLayer.Services.Accounts.Account GetAccount()
        {
            return TorveNor.ServiceLayer.Services.Accounts.AccountService.Instance.GetCurrentAccount(this);
        }
    }
}
