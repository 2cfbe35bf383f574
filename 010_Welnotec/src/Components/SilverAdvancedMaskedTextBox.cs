/*
 * Holds the design-time settings of a masked text input whose value is a string: the kind of text
 * expected, a custom pattern, whether the text is fixed, and a maximum length. Text is a view over
 * DefaultValue that keeps what is assigned only while StaticInput is true. The DefaultValue
 * override turns null into an empty string, so Text never returns null. Each setter stores its
 * value and then calls OnPropertyChanged with the property's name.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
    public class SilverAdvancedMaskedTextBox : DataContentBase<object, string>
    {

        public const int Minimum_Length = 0;
        public const int Maximum_Length = 65535;
        private bool staticinput;
        private TextType textType;
        private string customRegex;
        private int maximumNumber;

        [PropertyClassification(4, "Value Type", new string[] { "Data" })]
        [WritableValue]
        public TextType TextType
        {
            get
            {
                return this.textType;
            }
            set
            {
                this.textType = value;
                this.OnPropertyChanged("TextType");
            }
        }
        [PropertyHiddenByValue("TextType", TextType.Custom, false)]
        [PropertyClassification(5, "Custom Mask", new string[] { "Data" })]
        [WritableValue]
        public string CustomRegex
        {
            get
            {
                return this.customRegex;
            }
            set
            {
                this.customRegex = value;
                this.OnPropertyChanged("CustomRegex");
            }
        }


        [PropertyClassification(6, "Static Input", new string[] { "Data" })]
        [WritableValue]
        public override bool StaticInput
        {
            get
            {
                return this.staticinput;
            }
            set
            {

                this.staticinput = value;
                this.OnPropertyChanged("StaticInput");

            }
        }
        [PropertyClassification(7, "Text", new string[] { "Data" })]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue]
        public string Text
        {
            get { return this.DefaultValue ?? string.Empty; }
            set
            {

                // With StaticInput off, the incoming value is dropped and DefaultValue is cleared,
                // so StaticInput must be set before Text or the text is lost. For example,
                // StaticInput false and Text = "abc" leaves Text as "".
                if (!this.StaticInput)
                {
                    this.DefaultValue = string.Empty;
                }
                else
                {
                    this.DefaultValue = value;
                }
                this.OnPropertyChanged("Text");
            }
        }


        [PropertyHidden()]
        [WritableValue]
        public override string DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                // Null is stored as an empty string, so the null check in the Text getter is a
                // second guard.
                base.DefaultValue = value ?? string.Empty;
            }
        }
        [WritableValue]
        [PropertyClassification(8, "Maximum Length", new string[] { "Data" })]
        public int MaximumNumber
        {
            // A stored 0, which is the field's default, reads back as Maximum_Length, 65535. Any
            // other value, negatives included, is returned as stored.
            get { if (this.maximumNumber == 0) return SilverAdvancedMaskedTextBox.Maximum_Length; else return this.maximumNumber; }
            set
            {
                this.maximumNumber = value;
                this.OnPropertyChanged("MaximumNumber");
            }
        }
    }
}
