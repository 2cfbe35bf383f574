/*
 * A SilverPart subclass with an empty body; its settings, storage and behaviour are all those of
 * the base SilverPart.
 */
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Drawing;
using System.Web;

namespace Welnotec.Components.Page.DesignerFolder
{
    public class DesignerFolderViewer : Decisions.Silverlight.UI.Controls.SilverPart
    {
    }
}
