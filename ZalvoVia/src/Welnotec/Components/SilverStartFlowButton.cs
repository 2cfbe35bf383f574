/*
 * Declares a start-flow button on top of BaseStartFlowButton whose caption and font can be set in
 * the designer. The caption has no field of its own but is read and written through ComponentName,
 * and every font assignment raises a TextFont change notification.
 */
using System;
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;


namespace Welnotec.Components
{
    public class SilverStartFlowButton : BaseStartFlowButton<object>
    {
        private LabelAttributes buttonFontAttributes;
        [WritableValue]
        [EmptyStringRule(TorveNor.BreakLevel.Warning)]
        [PropertyClassification(0, "Text", "Common")]
        public string Text
        {
            // Text and ComponentName are one value, so renaming the component changes the caption
            // and the reverse.
            get { return ComponentName; }
            set { ComponentName = value; }
        }

        [PropertyClassification(2, "Button Font Attributes", "Common")]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get { return buttonFontAttributes; }
            set
            {
                // Null is replaced by a new LabelAttributes, so after any assignment the getter
                // never returns null.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }
}
