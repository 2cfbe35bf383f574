using System;
using System.Threading;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Holds the user context of the running thread; a thread that registered none falls back to the
    /// first context registered in the AppDomain (the server's system context at boot).
    /// </summary>
    public static class UserContextHolder
    {
        private static readonly ThreadLocal<AbstractUserContext> current = new ThreadLocal<AbstractUserContext>();
        private static AbstractUserContext domainContext;

        /// <summary>Registers the context on this thread; disposing the result restores the previous one.</summary>
        public static DisposableUserContext Register(AbstractUserContext userContext)
        {
            return new DisposableUserContext(userContext);
        }

        internal static AbstractUserContext Set(AbstractUserContext userContext)
        {
            AbstractUserContext previous = current.Value;
            current.Value = userContext;
            if (domainContext == null) domainContext = userContext;
            return previous;
        }

        public static AbstractUserContext GetCurrent()
        {
            return current.Value ?? domainContext;
        }

        public static void UnRegister()
        {
            current.Value = null;
        }
    }
}
