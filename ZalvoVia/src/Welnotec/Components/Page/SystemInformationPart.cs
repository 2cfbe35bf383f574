/*
 * Declares a page part that adds nothing to SilverPart: its only member is a parameterless
 * constructor that calls the base one, so all its behavior comes from SilverPart.
 */
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;

namespace Welnotec.Components.Page
{
    public class SystemInformationPart : SilverPart
    {
        public SystemInformationPart()
            : base()
        {
        }
    }
}
