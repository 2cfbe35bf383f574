/*
 * A SilverPart subclass that declares no members, so everything it stores and does comes from the
 * SilverPart base class.
 */
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using System.Windows;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Attributes.UserRoles;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page
{
    public class ContactInfoSilverPart : Decisions.Silverlight.UI.Controls.SilverPart
    {        
    }
}
