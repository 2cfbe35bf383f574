/*
 * Declares a view-flow button part that adds nothing to SilverPart; its only member is a
 * parameterless constructor calling the base one.
 */
using System.Windows;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Designers.Common
{
    public class ViewFlowButtonPart : SilverPart
    {
        public ViewFlowButtonPart()
            : base()
        {
        }
    }
}
