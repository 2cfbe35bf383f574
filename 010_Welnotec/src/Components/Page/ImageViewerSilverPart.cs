/*
 * A SilverPart subclass that declares only an empty constructor, so all its behavior is inherited.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    public class ImageViewerSilverPart : SilverPart
    {
        public ImageViewerSilverPart()
        {
        }
    }
}
