/*
 * Wraps the open-URL button so that its Text property reads and writes the component name
 * directly, and its TextFont property swaps a null assignment for a fresh LabelAttributes before
 * raising a TextFont change notification. Both properties hide base members of the same name with
 * new.
 */
using System;
using Decisions.Silverlight.UI.Utilities;
using Welnotec.Components.OpenURLComponents;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components.OpenURLComponents
{
    public class SilverButtonOpenURL : BaseOpenURL<Object>{

        [PropertyClassificationAttribute(1, "Text", "Common")]
        [WritableValue]
        [EmptyStringRule(BreakLevel.Fatal)]
        public new String Text {
            // The text has no field of its own, so renaming the component changes the button text
            // and editing the text renames the component.
            get { return ComponentName; }
            set { ComponentName = value; }
        }

        LabelAttributes buttonFontAttributes;

        [PropertyClassificationAttribute(2, "Button Font Attributes", "Common")]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public new LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set {
                // A null assignment becomes default attributes, so after any set the getter
                // returns a non-null value.
                if(value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }   
}
