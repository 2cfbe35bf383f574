/*
 * Principal that wraps a DecisionsIdentity. IsInRole returns false for every role, so role checks
 * made through IPrincipal never pass.
 */
using System.Security.Principal;

namespace ZalvoVia.Security.Security
{
    /// <summary>The request's principal, holding its DecisionsIdentity.</summary>
    public class DecisionsPrincipal : IPrincipal
    {
        public DecisionsPrincipal(DecisionsIdentity identity)
        {
            Identity = identity;
        }

        public IIdentity Identity { get; private set; }

        public bool IsInRole(string role) { return false; }
    }
}
