/*
 * A form component that declares nothing of its own and takes all its behavior from
 * SilverFormComponentBase.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using Welnotec.Common;

namespace Welnotec.Components.Page.ImageFolder
{
    public sealed class ImageFolderViewer : SilverFormComponentBase
    {
    }
}
