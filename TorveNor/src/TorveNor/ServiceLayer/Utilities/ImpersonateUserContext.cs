using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// A logged-in user (RealUserContext) acting as another account, named by Identifier.
    /// </summary>
    [Serializable]
    public class ImpersonateUserContext : AbstractUserContext
    {
        public UserIdentifierType Type { get; set; }

        public string Identifier { get; set; }

        public AbstractUserContext RealUserContext { get; set; }

        public override string UserName => Identifier;
    }
}
