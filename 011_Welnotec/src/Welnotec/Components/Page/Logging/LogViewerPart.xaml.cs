/*
 * A SilverPart subclass that adds only an empty constructor.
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
