/*
 * Declares an empty SilverPart subclass whose parameterless constructor does nothing.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.Logging
{
    public class LogViewerPart : SilverPart
    {
        public LogViewerPart()
        {

        }
    }
}
