/*
 * Holds the designer-side settings of a masked text input: value type, custom mask, static input
 * flag, text and maximum length. Text lives in DefaultValue and is kept only while StaticInput is
 * true, so StaticInput must be set before Text. The typed GetValue/SetValue pair throws.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System;
using Decisions.Silverlight.UI.Utilities;
using Decisions.Silverlight.UI.Forms.Editors;
using Decisions.Silverlight.UI.Forms.FormsSkin;

namespace Welnotec.Components
{
    public class SilverMaskedTextBox : DataContentBase<Object, string>
    {
        public const int Minimum_Length = 0;
        public const int Maximum_Length = 65535; //2^16-1

        /// <summary>
        /// Always throws NotSupportedException; this component offers no typed value through this
        /// override.
        /// </summary>
        protected override string GetValue()
        {
            throw new NotSupportedException();
        }

        protected override void SetValue(string value)
        {
            // Always throws as well; stored text goes through DefaultValue instead.
            throw new NotSupportedException();
        }

        private bool staticinput;

        private TextType textType;
        [PropertyClassification(4, "Value Type", "Data")]
        [WritableValue]
        public TextType TextType
        {
            get { return textType; }
            set { textType = value; OnPropertyChanged("TextType"); }
        }

        private string customRegex;
        [WritableValue]
        [PropertyClassification(5, "Custom Mask", "Data")]
        [PropertyHiddenByValue("TextType", Welnotec.Components.TextType.Custom, false)]
        public string CustomRegex
        {
            get { return customRegex; }
            set { customRegex = value; OnPropertyChanged("CustomRegex"); }
        }

        [WritableValue]
        [PropertyClassification(6, "Static Input", "Data")]
        public override bool StaticInput
        {
            get { return staticinput; }
            set
            {
                staticinput = value;
                OnPropertyChanged("StaticInput");
            }
        }

        [PropertyClassification(7, "Text", "Data")]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue]
        public string Text
        {
            // Never returns null: a null DefaultValue reads as "".
            get { return DefaultValue ?? string.Empty; }
            set
            {
                // With StaticInput false, any value is replaced by "". For example, Text = "12-34"
                // reads back "", and switching StaticInput on afterwards does not restore it.
                if (!StaticInput)
                {
                    DefaultValue = string.Empty;
                }
                else
                {
                    DefaultValue = value;
                }
                OnPropertyChanged("Text");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public override string DefaultValue
        {
            get { return base.DefaultValue; }
            // Coerces null to "" before storing it in the base.
            set { base.DefaultValue = value ?? string.Empty; }
        }

        private int maximumNumber;
        [WritableValue]
        [PropertyClassification(7, "Maximum Length", "File Data")]
        public int MaximumNumber
        {
            // Zero, the value of a new instance, stands for no limit and reads as 65535; any
            // non-zero value, for example 10, is returned unchanged.
            get { if (maximumNumber == 0) return Maximum_Length; else return maximumNumber; }
            set { maximumNumber = value; OnPropertyChanged("MaximumNumber"); }
        }
    }
}
