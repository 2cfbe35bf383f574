/*
 * Declares a hyperlink-style start-flow button whose only added member is a designer-editable Text
 * property.
 */
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{    
    public class SilverStartFlowHyperLinkButton : BaseStartFlowButton<object> {
        [WritableValue]
        [EmptyStringRule(TorveNor.BreakLevel.Warning)]
        [PropertyClassification(1, "Text", "Common")]
        public string Text
        {
            // The caption is stored in ComponentName, so the component name and the displayed text
            // are always the same value.
            get { return ComponentName; }
            set { ComponentName = value; }
        }
    }
}
