using System.Threading;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Holds the user context the running thread works as.
    /// </summary>
    public static class UserContextHolder
    {
        private static readonly ThreadLocal<AbstractUserContext> current = new ThreadLocal<AbstractUserContext>();

        /// <summary>Registers the context on this thread; disposing the result restores the previous one.</summary>
        public static DisposableUserContext Register(AbstractUserContext userContext)
        {
            return new DisposableUserContext(userContext);
        }

        internal static AbstractUserContext Set(AbstractUserContext userContext)
        {
            AbstractUserContext previous = current.Value;
            current.Value = userContext;
            return previous;
        }

        public static AbstractUserContext GetCurrent()
        {
            return current.Value;
        }

        public static void UnRegister()
        {
            current.Value = null;
        }

        /// <summary>Unregisters the context when it is the current one.</summary>
        public static void UnRegister(AbstractUserContext userContext)
        {
            if (current.Value == userContext) current.Value = null;
        }
    }
}
