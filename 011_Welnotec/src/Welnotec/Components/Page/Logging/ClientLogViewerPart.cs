using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.UIGeneration.Services;

namespace Welnotec.Components.Page.Logging
{
    /// <summary>
    /// Adds no members; the base part supplies everything.
    /// </summary>
    public class ClientLogViewerPart : SilverPart
    {
    }
}
