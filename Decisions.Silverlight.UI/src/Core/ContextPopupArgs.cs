/*
 * An event argument type that carries a ContextBuilder, set in its constructor and read-only
 * afterwards.
 */
using System;

namespace Decisions.Silverlight.UI.Core
{
    public class ContextPopupArgs : EventArgs
    {
        public ContextBuilder ContextBuilder { get; private set; }
        
        public ContextPopupArgs(ContextBuilder builder)
        {
            this.ContextBuilder = builder;
        }
    }
}
