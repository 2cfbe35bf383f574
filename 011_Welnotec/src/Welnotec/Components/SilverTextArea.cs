/*
 * Multi-line text component whose Text property is a view over the inherited DefaultValue, and
 * DefaultValue itself is hidden from the property grid.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    public class SilverTextArea : DataContentBase<object, string>
	{
		[PropertyClassification( 5, "Text", new[] { "Data" })]
		[LongTextPropertyEditor(70)]
		[PropertyHiddenByValue( "StaticInput", true )]
		public string Text 
		{
			// Null and empty both read as an empty string. The setter writes straight to
			// DefaultValue and raises no notice of its own.
			get { return !string.IsNullOrEmpty(this.DefaultValue) ? this.DefaultValue : string.Empty; }
			set
			{
				this.DefaultValue = value;
			}
        }

        [PropertyHidden]
		[WritableValue]
		public override string DefaultValue 
		{
			get { return base.DefaultValue; }
			set { base.DefaultValue = value; }
		}

        [PropertyClassification( 0, "Static Input", new[] { "Data" })]
		[WritableValue]
		public override bool StaticInput 
		{
			get { return base.StaticInput; }
			set 
			{
				base.StaticInput = value;

				if (!value)
				{
					// Reset the Default Value in the input textbox
					this.DefaultValue = null;
				}
			}
		}
	}
}
