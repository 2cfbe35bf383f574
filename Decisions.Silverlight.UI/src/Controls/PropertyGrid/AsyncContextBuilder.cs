/*
 * Runs the subclass's CreateContext on a background thread when there is no parent context or the
 * parent is asynchronous, and inline otherwise. The bool tells the subclass which path was taken.
 * The subclass must call OnContextCreated itself to publish its result.
 */
using Decisions.Silverlight.UI.Core;
using TorveNor.Design.Properties;
using TorveNor.SL;
using System;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public abstract class AsyncContextBuilder : ContextBuilder
    {
        IContextProvider parentContext;
        protected IContextProvider ParentContext
        {
            get { return parentContext; } 
            private set { parentContext = value; }
        }

        public AsyncContextBuilder(IContextProvider parentContext)
        {
            this.ParentContext = parentContext;
        }
        
        protected abstract void CreateContext(bool inBackground);

        public sealed override void CreateContext()
        {
            if (this.ParentContext == null || this.ParentContext.IsAsync)
                SilverDispatcher.StartThread(() =>
                {
                    try
                    {
                        this.CreateContext(true);
                    }
                    catch (Exception e)
                    {
                        // On the background path, a failure is shown and then reported as a null
                        // context, so ContextCreated still fires. Inline failures instead
                        // propagate to the caller.
                        SilverErrorPopup.ShowExeption("Error creating context provider.", e);
                        OnContextCreated(null);
                    }
                });
            else
                this.CreateContext(false);
        }
    }
}
