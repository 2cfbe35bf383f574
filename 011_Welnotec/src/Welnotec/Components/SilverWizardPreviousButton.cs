/*
 * Wizard button with a caption stored as the component name and font attributes edited by a
 * separate editor type.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
	[WritableAttribute]
	public sealed class SilverWizardPreviousButton : ContentBase<object>
	{
        LabelAttributes buttonFontAttributes;
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification( 2, "Button Font Attributes", new[] { "Common" })]
        public LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set
            {
                // Null is replaced with a new LabelAttributes, so readers get an object after any
                // assignment. Until then the field is null.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                this.OnPropertyChanged("TextFont");
            }
        }

		[WritableValue]
        [PropertyClassification( 1, "Text", new[] { "Data" })]
		[TorveNor.Utilities.validation.Rules.EmptyStringRule(TorveNor.BreakLevel.Warning)]
		public string Text 
		{
			// Shares ComponentName, so a blank caption also leaves the component unnamed and falls
			// under the warning-level empty-string rule.
			get { return ComponentName; }
			set { ComponentName = value; }
		}
	}
}
