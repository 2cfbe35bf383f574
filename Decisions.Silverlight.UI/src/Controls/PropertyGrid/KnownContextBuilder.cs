/*
 * Wraps a context that already exists: CreateContext raises ContextCreated at once, on the
 * caller's thread, with the context given to the constructor.
 */
using Decisions.Silverlight.UI.Core;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public sealed class KnownContextBuilder : ContextBuilder
    {
        IContextProvider context;

        public KnownContextBuilder(IContextProvider context)
        {
            this.context = context;
        }

        public override void CreateContext()
        {
            this.OnContextCreated(this.context);
        }
    }    
}
