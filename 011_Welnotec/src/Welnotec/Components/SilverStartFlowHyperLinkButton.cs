/*
 * Hyperlink-style start-flow button whose only own property, Text, reads and writes the inherited
 * ComponentName under an empty-string rule, so the caption and the component name are one value.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.Internationalization;
using TorveNor.Utilities.Internationalization.Messages;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
	public class SilverStartFlowHyperLinkButton : BaseStartFlowButton<object>
	{
        [WritableValue]
        [PropertyClassification( 1, "Text", new[] { "Common" })]
        [EmptyStringRule(default(BreakLevel))]
        public string Text 
		{
			get { return this.ComponentName; }
			set { this.ComponentName = value;  }
		}
	}
}
