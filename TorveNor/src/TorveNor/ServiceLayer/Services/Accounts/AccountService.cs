using System;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>
    /// The accounts of the instance. Only the members the configuration service calls; accounts and
    /// sessions come through the ORM, which is not yet in this build.
    /// </summary>
    public class AccountService
    {
        public static readonly AccountService Instance = new AccountService();

        /// <summary>True while the settings still name the administrator account a new installation is created with.</summary>
        public bool IsInstanceUsingDefaultSettings()
        {
            return Settings.GetSettings().DefaultAccountEmailAddress == Settings.DEFAULT_ACCOUNT_EMAIL;
        }

        public void CheckUserContext(AbstractUserContext userContext)
        {
            throw new InvalidOperationException("user contexts are checked against accounts read through the ORM, which this build does not have yet");
        }
    }
}
