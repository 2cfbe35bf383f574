using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// A user by account id (or email address) and password; the account service checks them.
    /// </summary>
    [Serializable]
    public class PasswordCredentialsUserContext : AbstractUserContext
    {
        public string UserID { get; set; }

        public string Password { get; set; }

        public override string UserName => UserID;
    }
}
