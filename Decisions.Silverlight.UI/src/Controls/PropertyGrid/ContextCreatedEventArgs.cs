/*
 * Event data holding one context provider, fixed in the constructor and read-only afterwards.
 */
using System;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>The context a ContextEditor has just loaded.</summary>
    public class ContextCreatedEventArgs : EventArgs
    {
        public ContextCreatedEventArgs(IContextProvider context)
        {
            Context = context;
        }

        public IContextProvider Context { get; private set; }
    }
}
