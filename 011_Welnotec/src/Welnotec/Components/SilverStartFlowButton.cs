/*
 * Button that starts a flow, shows its ComponentName as its Text, and carries font attributes
 * edited by a separate editor type.
 */
using System;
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
    public class SilverStartFlowButton : BaseStartFlowButton<object>
    {
        [PropertyClassification(0, "Text", new[] { "Common" })]
        [WritableValue]
        [EmptyStringRule(default(BreakLevel))]
        public string Text
        {
            // The caption is stored as the component name, so renaming the component changes the
            // caption and the reverse. The empty-string rule applies to a blank caption.
            get { return this.ComponentName; }
            set { this.ComponentName = value; }
        }

        LabelAttributes buttonFontAttributes;
        [WritableValue]
        [PropertyClassification(2, "Button Font Attributes", new[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set
            {
                // A null assignment is replaced with a new LabelAttributes, so the font is never
                // null after any set. Before the first set the field is still null.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                this.OnPropertyChanged("TextFont");
            }
        }
	}
}
