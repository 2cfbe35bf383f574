/*
 * Declares the wizard's previous button as a sealed content component with a designer-editable
 * caption and font. The caption lives in ComponentName, and an empty caption is reported as a
 * fatal validation issue.
 */
using TorveNor.Utilities.validation.Rules;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    [WritableAttribute]
    public sealed class SilverWizardPreviousButton : ContentBase<object>
    {
        private LabelAttributes buttonFontAttributes;

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", "Common")]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // A null font is swapped for a fresh LabelAttributes, so after any assignment
                // TextFont is never null.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;

                OnPropertyChanged("TextFont");
            }
        }

        /// <summary>
        /// Unlike the start-flow buttons, whose empty-caption rule is only a warning, this rule
        /// uses BreakLevel.Fatal.
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        [EmptyStringRule(BreakLevel.Fatal)]

        public string Text
        {
            get
            {
                return ComponentName;
            }
            set
            {
                ComponentName = value;
            }
        }
    }
}
