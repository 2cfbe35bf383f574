using System;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Runs the enclosed work as the given user context and restores the thread's previous one on dispose.
    /// </summary>
    public class DisposableUserContext : IDisposable
    {
        private readonly AbstractUserContext previous;

        public DisposableUserContext(AbstractUserContext userContext)
        {
            previous = UserContextHolder.Set(userContext);
        }

        public void Dispose()
        {
            UserContextHolder.Set(previous);
        }
    }
}
