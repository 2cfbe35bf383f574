/*
 * Registers an editor for a remote context and reports the result. CreateContext resolves a
 * context id, either fixed or read from a callback at that moment. It calls RegisterEditor on
 * ContextProviderServiceClient, then raises OnContextCreated with a RemoteContextProvider for the
 * returned editing id, passing persistent through. The work always runs off the UI thread. When a
 * RemoteContextPool exists, the work is queued there and the background thread blocks until the
 * pool reports it done.
 */
using System;
using System.Threading;
using Decisions.Silverlight.UI.LocalServices;
using TorveNor.Design.Properties;
using TorveNor.SL;

namespace Decisions.Silverlight.UI.Core
{
    /// <summary>
    /// A remote context builder that can be used for both persistent and temporary builders
    /// </summary>
    public sealed class RemoteContextBuilder : ContextBuilder
    {
        private string contextId;
        /// <summary>
        /// The callback is called on each CreateContext, so the context id can change between
        /// calls.
        /// </summary>
        private Func<string> contextProvider;
        private bool persistent = false;
        /// <summary>
        /// Starts empty; OnContextCreated is raised only after the service has returned a non-blank
        /// id.
        /// </summary>
        private string editingContextId = string.Empty;

        public RemoteContextBuilder(string contextId, bool persistent = false)
        {
            this.persistent = persistent;
            this.contextId = contextId;
            this.contextProvider = null;
        }

        public RemoteContextBuilder(Func<string> contextProvider, bool persistent = false)
        {
            this.persistent = persistent;
            this.contextId = null;
            this.contextProvider = contextProvider;
        }

        public override void CreateContext()
        {
            // On the UI thread this returns at once, and OnContextCreated is raised later from a
            // background thread.
            if (SilverDispatcher.IsOnUIThread)
            {
                SilverDispatcher.StartThread(CreateContextInBackground);
            }
            else
                CreateContextInBackground();
        }

        private void CreateContextInBackground()
        {
            //hack to prevent deadlock

            var pool = LocalServicesHelper.RemoteContextPool;
            if (pool != null)
            {
                // The completion callback signals this event, and WaitOne blocks until it does, so
                // the check below sees the id set by CreateContextInternal.
                AutoResetEvent are = new AutoResetEvent(false);

                pool.RunAsync(CreateContextInternal, (w) =>
                {
                    are.Set();
                });
                are.WaitOne();
            }
            else
                CreateContextInternal();

            if (!string.IsNullOrWhiteSpace(editingContextId))
                OnContextCreated(new RemoteContextProvider(editingContextId, persistent));
        }

        private void CreateContextInternal()
        {
            // The callback's result overwrites contextId before it is sent to the service.
            if (contextProvider != null)
                contextId = contextProvider();

            ContextProviderServiceClient client = new ContextProviderServiceClient();
            // The returned id is kept in the field that CreateContextInBackground checks
            // afterwards.
            editingContextId = client.RegisterEditor(
                TorveNor.SL.SilverServices.Context,
                contextId);
        }
    }
}
