/*
 * Defines an abstract generic base for previous-step buttons and a sealed form button built on it
 * that adds editable text and font settings. Text has no field of its own; it reads and writes the
 * component name. TextFont replaces null with a new LabelAttributes, so any assignment leaves it
 * non-null.
 */
using System;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Welnotec.Editors;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    /// <summary>
    /// A base component for buttons that go back to the previous step of the form
    /// </summary>
    public abstract class BasePreviousButton<T> : ContentBase<T>
    {
        /// <summary>
        /// Protected, so only derived button types can construct it; it adds nothing beyond the
        /// base constructor.
        /// </summary>
        protected BasePreviousButton() : base()
        {

        }
    }

    /// <summary>
    /// A previous button for a silverlight form
    /// </summary>
    [Writable]
    public sealed class SilverPreviousButton : BasePreviousButton<object>
    {
        /// <summary>
        /// Null until TextFont is first assigned, since there is no initializer.
        /// </summary>
        LabelAttributes buttonFontAttributes;

        /// <summary>
        /// The text of the button
        /// </summary>
        [EmptyStringRule(BreakLevel.Warning)]
        [WritableValue]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                // Text is an alias for ComponentName, so changing either one changes the other.
                // The empty-string rule flags a blank value at warning level.
                return this.ComponentName;
            }
            set
            {
                this.ComponentName = value;
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // Null input is replaced by a default LabelAttributes, so after any assignment the
                // getter returns a non-null value.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;
                this.OnPropertyChanged("TextFont");
            }
        }
    }
}
