/*
 * Rich text input component that holds its formatted content in XmlText, a default font picked
 * from the EditorFonts list, and a flag for sending plain text to rules. XmlText and DefaultFont
 * raise a change notice on every assignment, and SendPlainTextToRules goes through ChangeProperty.
 * Read and Save extend the base persistence with that flag under the key "sendPlain".
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    public class SilverRichTextBox : DataContentBase<object, string>, ISilverFormRuleDataProducerEx
	{
	    /// <summary>
	    /// Returns null whatever outcome paths are passed, so this component hands no data to
	    /// rules.
	    /// </summary>
	    public Dictionary<string, Dictionary<string, object>> ProduceDataForRules(string[] outcomePaths)
	    {
            return null;
	    }

	    /// <summary>
	    /// Defaults to true, and Read keeps this default when a stored configuration has no
	    /// "sendPlain" entry.
	    /// </summary>
	    private bool sendPlainTextToRules = true;

        private string xmlText;
        [PropertyClassification( 1, "RichText", new[] { "Data" })]
		[TorveNor.Design.Properties.Attributes.RichTextInputEditor(true)]
		[PropertyHiddenByValue( "StaticInput", true )]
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

	    [PropertyClassification(2, "Send Plain Text to Rules", new String[] { "Data" })]
	    [WritableValue]
	    public bool SendPlainTextToRules
	    {
	        get { return sendPlainTextToRules; }
	        set { ChangeProperty(ref sendPlainTextToRules, value, "SendPlainTextToRules"); }
	    }

		[PropertyHidden]
		public override string DefaultValue {get;set;}
		#region

        [PropertyClassification(2, "Default Font", new string[] { "Data" })]
        [SelectStringEditor(nameof(EditorFonts))]
		[WritableValue]
		public string DefaultFont 
		{
			get { return defaultFont; }
			set
			{
				this.defaultFont = value;
				this.OnPropertyChanged( "DefaultFont" );
			}
		}
		string defaultFont;
		
		[PropertyHidden]
		public string[] EditorFonts { get; set; }

	    public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
	    {
	        base.Read(stream);

	        // Checked first so configurations saved without the flag still load.
	        if (stream.ContainsValue("sendPlain"))
                sendPlainTextToRules = stream.GetValue<bool>("sendPlain");
	    }

	    public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
	    {
	        base.Save(stream);
	        // Written after the base data under the same key that Read looks for.
	        stream.Add("sendPlain", sendPlainTextToRules);
	    }

	    #endregion
    }
}
