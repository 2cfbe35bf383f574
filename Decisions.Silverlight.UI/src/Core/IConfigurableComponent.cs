using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Core;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Core
{
    /// <summary>
    /// Interface for an element that needs to be configured by the Portal App.
    /// </summary>
    public interface IConfigurableComponent
    {
        /// <summary>
        /// Receives the context and a keyed data dictionary used to set up the component.
        /// </summary>
        void Configure(ISilverContext context, Dictionary<string, object> data);

    }
}
