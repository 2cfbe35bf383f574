/*
 * Keeps the design-time settings of a masked string input: the expected TextType, a CustomRegex
 * pattern, a StaticInput flag and a maximum length. The entered text lives in the base's
 * DefaultValue and is reached through Text, which accepts a value only while StaticInput is set.
 * DefaultValue normalises null to an empty string. Each setter stores its field and then calls
 * OnPropertyChanged with the property name.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
    public class SilverMaskedTextBox : DataContentBase<object, string>
    {

        public const int Minimum_Length = 0;
        public const int Maximum_Length = 65535;
        private bool staticinput;
        private TextType textType;
        private string customRegex;
        private int maximumNumber;

        [WritableValue]
        [PropertyClassification(4, "Value Type", new string[] { "Data" })]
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
        [WritableValue]
        [PropertyHiddenByValue("TextType", TextType.Custom, false)]
        [PropertyClassification(5, "Custom Mask", new string[] { "Data" })]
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


        [WritableValue]
        [PropertyClassification(6, "Static Input", new string[] { "Data" })]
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
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(7, "Text", new string[] { "Data" })]
        public string Text
        {
            // This null check is backed by the DefaultValue setter, which already stores null as
            // an empty string.
            get { return this.DefaultValue ?? string.Empty; }
            set
            {

                // Order matters here: with StaticInput false, any assigned text is discarded and
                // DefaultValue is emptied, so StaticInput must be set first. For example, with
                // StaticInput true, Text = "A1" stores "A1"; with StaticInput false, the same call
                // stores "".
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


        [WritableValue]
        [PropertyHidden()]
        public override string DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                // Null is never stored; it becomes string.Empty.
                base.DefaultValue = value ?? string.Empty;
            }
        }
        [WritableValue]
        [PropertyClassification(7, "Maximum Length", new string[] { "Data" })]
        public int MaximumNumber
        {
            // An unset maximum of 0 reads back as Maximum_Length, 65535. For example, setting 200
            // reads 200, while setting 0 reads 65535.
            get { if (this.maximumNumber == 0) return SilverMaskedTextBox.Maximum_Length; else return this.maximumNumber; }
            set
            {
                this.maximumNumber = value;
                this.OnPropertyChanged("MaximumNumber");
            }
        }
    }
}
