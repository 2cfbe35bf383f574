using TorveNor.Design.Properties;
using System;

namespace Decisions.Silverlight.UI.Core
{
    public abstract class ContextBuilder
    {
        private IContextProvider createdContext;

        public abstract void CreateContext();

        /// <summary>
        /// Triggers when the context is created. Mainly to make everything go nice and async.
        /// </summary>
        public event EventHandler ContextCreated;

        /// <summary>
        /// Stores the result before raising the event, so handlers can read Context; a null context
        /// also raises it.
        /// </summary>
        protected virtual void OnContextCreated(IContextProvider createdContext)
        {
            this.createdContext = createdContext;
            if (this.ContextCreated != null)
                this.ContextCreated(this, EventArgs.Empty);
        }

        public virtual IContextProvider Context { get { return this.createdContext; } }
    }
}
