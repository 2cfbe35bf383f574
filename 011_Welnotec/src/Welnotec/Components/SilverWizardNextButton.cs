/*
 * Wizard button with a "Next" caption, a done caption, font attributes and one outcome path. The
 * done caption and the outcome name both read and write the inherited ComponentName, so they are
 * always the same string. That name is offered to the form through ISilverFormOutcomePathProvider.
 */
using System;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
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
	[WritableAttribute]
	public sealed class SilverWizardNextButton : ContentBase<object>, ISilverFormOutcomePathProvider
	{
		private string nextCaption = "Next";
		[PropertyClassification( 1, "Text", new[] { "Data" })]
		[EmptyStringRule(BreakLevel.Warning)]
		[WritableValue]
		public string NextCaption
		{
			// Defaults to "Next". Unlike TextFont, this setter raises no change notice.
			get { return nextCaption; }
			set { nextCaption = value; }
		}
        [WritableValue]
		[EmptyStringRule(BreakLevel.Warning)]
		[PropertyClassification( 1, "Done Text", new[] { "Data" })]
		public string DoneText 
		{
			get { return ComponentName; }
			set { ComponentName = value; }
		}

        LabelAttributes buttonFontAttributes;
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification( 2, "Button Font Attributes", new[] { "Common" })]
        public LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set
            {
                // A null assignment is replaced with a new LabelAttributes, so the font is
                // non-null after any set.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                this.OnPropertyChanged("TextFont");
            }
        }

	    [OutcomePathNameValidation]
        [WritableValue]
        [PropertyClassification(1, "Outcome Name", new[] {"Data"})]
        public string OutcomePathName
	    {
	        get { return ComponentName; }
	        set { ComponentName = value; }
	    }

	    public string[] PossibleOutcomeNames
        {
	        get
	        {
	            // A null or empty name yields an empty array, and a name such as "Finish" yields a
	            // one-element array holding it.
	            if (String.IsNullOrEmpty(OutcomePathName)) return new string[0];
	            return new[] {OutcomePathName};
	        }
        }
    }
}
