/*
 * Display component for rich text that either holds fixed text set at design time or, with Static
 * Input off, declares one string input and copies the matching form value into XmlText. InputData
 * announces that input and ConsumeData reads it back by data name.
 */
using System.Collections.Generic;
using System.Web;
using Decisions.Silverlight.UI.Core.Customizations;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public class SilverRichTextDisplay : ContentBase<object>, ISilverFormDataConsumer
	{
	    private string dataName;

        [PropertyClassification( 2, "Input Data Name", new[] { "Data" })]
		[PropertyHiddenByValue( "StaticInput", true, true )]
		[WritableValue]
		public string DataName 
		{
			// Null is turned into an empty string on both read and write, so lookups never use a
			// null key.
			get { return dataName ?? string.Empty; }
			set
			{
				dataName = value ?? string.Empty;
				OnPropertyChanged("DataName");
			}
		}

		public void ConsumeData(IDictionary<string, object> data)
		{
			// A missing key or a null value leaves XmlText unchanged, and a value that is not a
			// string makes the cast throw.
			if (data.ContainsKey(this.DataName))
			{
				var xml = data[this.DataName];
				if (xml != null)
				{
					this.XmlText = (string) xml;
				}
			}
		}

		public DataDescription[] InputData
		{
			get
			{
				// With static input no inputs are declared, and the result is null rather than an
				// empty array.
				return !this.StaticInput 
							? new DataDescription[] { new DataDescription((DecisionsType)(DecisionsNativeType)typeof(string), this.dataName, false, false, true) } 
							: null;
			}
		}

        bool staticInput;

	    [PropertyClassification( 1, "Static Input", new[] { "Data" })]
		[WritableValue]
		public virtual bool StaticInput
		{
			get { return staticInput; }
			set
			{
				staticInput = value;
                // Turning static input off discards the design-time text so that only consumed
                // data is shown.
                if(!this.staticInput)
                    XmlText = null;
				this.OnPropertyChanged( "StaticInput" );
			}
		}
        
        private string xmlText;
		[PropertyClassification( 2, "Rich Text", new[] { "Data" })]
		[PropertyHiddenByValue( "StaticInput", true )]
		[TorveNor.Design.Properties.Attributes.RichTextInputEditor(true)]
		[WritableValue]
		public string XmlText 
		{
			get { return this.xmlText; }
			set
			{
				this.xmlText = value;
				this.OnPropertyChanged( "XmlText" );
			}
		}
    }
}
