/*
 * Declares a tag browser page part with no members beyond a parameterless constructor that defers
 * to SilverPart, so everything it does comes from that base class.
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

namespace Welnotec.Components.Page.Tagging
{
    public class TagBrowser : SilverPart
    {
        public TagBrowser()
            : base()
        {
        }
    }
}
