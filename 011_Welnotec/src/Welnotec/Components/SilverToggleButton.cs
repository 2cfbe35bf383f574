using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    /// <summary>
    /// Decisions Toggle Button for Silverlight
    /// </summary>
	public class SilverToggleButton : DataContentBase<object, bool>
	{
        /// <summary>
        /// The labels default to "True" and "False" until changed.
        /// </summary>
        private string trueText = "True";
        /// <summary>
        /// Get/Set the text for when the button is clicked
        /// </summary>
        [PropertyClassification(5, "True Text", new[] { "Data" })]
		[WritableValue]
		public string TrueText 
		{
			get { return this.trueText; }
			set
			{
				this.trueText = value;
				this.OnPropertyChanged( "TrueText" );
			}
		}

        private string falseText = "False";
        [PropertyClassification(6, "False Text", new[] { "Data" })]
		[WritableValue]
		public string FalseText 
		{
			get { return this.falseText; }
			set
			{
				this.falseText = value;
				this.OnPropertyChanged( "FalseText" );
			}
		}
		
        private bool staticInput;
        /// <summary>
        /// Hidden and held locally; the base StaticInput is never set from here.
        /// </summary>
        [PropertyHidden]
		public override bool StaticInput 
		{
			get { return staticInput; }
			set { staticInput = value; }
		}

        /// <summary>
        /// Get/Set the value of whether or not the button is clicked
        /// </summary>
        [PropertyClassification(7, "Is Checked", new[] { "Data" })]
		[WritableValue]
		public override bool DefaultValue 
		{
			// Shown as "Is Checked", so the stored default is the button's initial state. A change
			// is raised after the base value is set.
			get { return base.DefaultValue; }
			set
			{
				base.DefaultValue = value;
				this.OnPropertyChanged( "DefaultValue" );
			}
		}
	}
}
