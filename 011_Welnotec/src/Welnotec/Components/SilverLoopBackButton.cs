/*
 * Defines a loop-back base class whose single outcome is the fixed path "Loop Back to Form", and a
 * button built on it. The button's Text is another name for ComponentName, so renaming either
 * changes both. Assigning null to the font attributes replaces them with a new LabelAttributes.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Utilities.validation.Rules;
using System.ServiceModel;
using System;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components
{
    public abstract class BaseLoopBackButton<T> : ContentBase<T>, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormOutcomePathProvider
    {
        /// <summary>
        /// Public constant, so other code can match the outcome name without repeating the string.
        /// </summary>
        public const string LOOP_BACK_PATH = "Loop Back to Form";

        public string[] PossibleOutcomeNames
        {
            // Each read creates a new one-item array; derived buttons cannot change this list
            // because the property is not virtual.
            get { return new String[] { LOOP_BACK_PATH }; }
        }
    }

    public sealed class SilverLoopBackButton : BaseLoopBackButton<object>
    {
        LabelAttributes buttonFontAttributes;

        [EmptyStringRule(BreakLevel.Minor)]
        [PropertyClassification(1, "Text", new String[] { "Data" })]
        [WritableValue]
        public string Text
        {
            get
            {
                // Reads and writes ComponentName directly, so the button label and the component
                // name are always the same string.
                return this.ComponentName;
            }
            set
            {
                this.ComponentName = value;
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", new String[] { "Common" })]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // A null assignment becomes a new LabelAttributes; the field is still null until a
                // setter call first happens.
                if (value == null) buttonFontAttributes = new LabelAttributes();
                else buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }
}
