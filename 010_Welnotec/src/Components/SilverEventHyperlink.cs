/*
 * Hyperlink component with a single caption, initially "Raise Event"; writes pass the field by
 * reference to ChangeProperty with the name "Text".
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
	[WritableAttribute]
	public class SilverEventHyperlink : ContentBase<object>
	{
		private string text = "Raise Event";

		[WritableValue]
		[EmptyStringRule(TorveNor.BreakLevel.Medium)]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.ChangeProperty(ref this.text, value, "Text");
			}
		}
	}
}
