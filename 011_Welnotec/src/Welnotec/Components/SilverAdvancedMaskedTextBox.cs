/*
 * Holds the designer-side settings of a masked text input: value type, custom mask, static input
 * flag, text, maximum length and label attributes. Each setter stores the new value and raises a
 * change notification under the property's own name. Text has no field of its own and reads and
 * writes through DefaultValue. Text keeps a value only while StaticInput is true, so StaticInput
 * has to be assigned before Text. The typed GetValue/SetValue pair throws, so no value passes
 * through that path.
 */
using Decisions.Silverlight.UI.Forms.Editors;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System;
using Decisions.Silverlight.UI.Forms.FormsSkin;

namespace Welnotec.Components
{
    public class SilverAdvancedMaskedTextBox : DataContentBase<Object, string>
    {
        public const int Minimum_Length = 0;
        /// <summary>
        /// MaximumNumber returns this when its field is still 0, which is the unset state.
        /// </summary>
        public const int Maximum_Length = 65535; //2^16-1

        /// <summary>
        /// Always throws, so nothing can read a typed value through the base class's GetValue path
        /// on this component.
        /// </summary>
        protected override string GetValue()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws as well, so a typed value cannot be pushed in through SetValue either;
        /// only DefaultValue stores text.
        /// </summary>
        protected override void SetValue(string value)
        {
            throw new NotSupportedException();
        }

        private TextType textType;

        [WritableValue]
        [PropertyClassification(4, "Value Type", "Mask Data")]
        public TextType TextType
        {
            get { return textType; }
            set { textType = value; OnPropertyChanged("TextType"); }
        }

        private string customRegex;
        [PropertyClassification(5, "Custom Mask", "Mask Data")]
        [WritableValue]
        [PropertyHiddenByValue("TextType", Welnotec.Components.TextType.Custom, false)]
        public string CustomRegex
        {
            get { return customRegex; }
            set { customRegex = value; OnPropertyChanged("CustomRegex"); }
        }

        private bool staticinput;

        [PropertyClassification(6, "Static Input", "Data")]
        [WritableValue]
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
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, false)]
        public string Text
        {
            // Reads DefaultValue, so Text and DefaultValue are the same stored string seen through
            // two properties.
            get { return DefaultValue ?? string.Empty; }
            set
            {
                // When StaticInput is false the incoming value is dropped. For example, with
                // StaticInput false, Text = "abc" stores "" and Text then reads "". Setting
                // StaticInput afterwards does not bring the text back.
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
            // Null is turned into "" before it reaches the base, so Text's null check is only a
            // second guard.
            set { base.DefaultValue = value ?? string.Empty; }
        }

        private int maximumNumber;
        [PropertyClassification(8, "Maximum Length", "Data")]
        [WritableValue]
        public int MaximumNumber
        {
            // A field value of 0 reads as 65535, so an unset component reports the largest length.
            // Any other stored value is returned as is; 200 reads as 200, and a negative value is
            // not clamped.
            get { if (maximumNumber == 0) return Maximum_Length; else return maximumNumber; }
            set { maximumNumber = value; OnPropertyChanged("MaximumNumber"); }
        }

        private LabelAttributes labelAttributes;

        [PropertyClassification(2, "Label attributes", "Common")]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value; OnPropertyChanged("LabelAttributes"); }
        }
    }
}
