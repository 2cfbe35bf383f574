/*
 * A sealed form component that adds nothing to SilverFormComponentBase beyond an empty
 * constructor.
 */
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components.Page.ImageFolder
{
    public sealed class ImageFolderViewer : SilverFormComponentBase
    {
        public ImageFolderViewer()
        {
        }
    }
}
