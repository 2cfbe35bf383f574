/*
 * Defines a designer-configured numeric spinner whose value is a double held in ValueObject.
 * Minimum, Maximum and InitialValue raise change notices for one another. InitialValue is only a
 * visible alias of DefaultValue, which carries the stored setting. GetValue and SetValue convert
 * between ValueObject and the typed value, and SetValue also sets ConsumeDataReturnValue.
 */
using System;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    public sealed class SilverNumberSpinner : DataContentBase<object, double>
    {
        int minimum;
        int maximum;
        int decimalPlaces;
        /// <summary>
        /// isEditable defaults to false; increment defaults to 1.
        /// </summary>
        bool isEditable;
        double increment = 1;
        bool staticInput;

        /// <summary>
        /// Hidden from the designer; the override only stores and returns the flag.
        /// </summary>
        [PropertyHidden]
        public override bool StaticInput
        {
            get { return this.staticInput; }
            set { this.staticInput = value; }
        }

        [PropertyClassification(5, "Minimum", new[] { "Spinner Data" })]
        [WritableValue]
        public int Minimum
        {
            get { return this.minimum; }
            set
            {
                this.minimum = value;
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("InitialValue");
            }
        }

        [PropertyClassification(6, "Maximum", new[] { "Spinner Data" })]
        [WritableValue]
        public int Maximum
        {
            get { return this.maximum; }
            set
            {
                this.maximum = value;
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("InitialValue");
            }
        }
        /// <summary>
        /// Has no WritableValue of its own: it reads and writes DefaultValue, which is hidden but
        /// writable, so the value is stored under DefaultValue while the designer shows
        /// InitialValue.
        /// </summary>
        [PropertyClassification(7, "Initial Value", new[] { "Spinner Data" })]
        public double InitialValue
        {
            get { return this.DefaultValue; }
            set
            {
                this.DefaultValue = value;
                this.OnPropertyChanged("InitialValue");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
            }
        }

        [PropertyHidden]
        [WritableValue]
        public override double DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }

            set
            {
                base.DefaultValue = value;
            }
        }

        /// <summary>
        /// The NumberAboveRule attribute requires a step above 0.
        /// </summary>
        [PropertyClassification(8, "Increment", new[] { "Spinner Data" })]
        [WritableValue]
        [NumberAboveRule(0)]
        public double Increment
        {
            get { return this.increment; }
            set
            {
                this.increment = value;
                this.OnPropertyChanged("Increment");
            }
        }
        /// <summary>
        /// Kept as a setting only; neither GetValue nor SetValue rounds to it.
        /// </summary>
        [PropertyClassification(9, "Decimal Places", new[] { "Spinner Data" })]
        [WritableValue]
        public int DecimalPlaces
        {
            get { return this.decimalPlaces; }
            set
            {
                this.decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
            }
        }
        [PropertyClassification(10, "IsEditable", new[] { "Spinner Data" })]
        [WritableValue]
        public bool IsEditable
        {
            get { return this.isEditable; }
            set
            {
                this.isEditable = value;
                this.OnPropertyChanged("IsEditable");
            }
        }

        private LabelAttributes labelAttributes;
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new[] { "Common" })]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        /// <summary>
        /// Parses the string form of ValueObject with the current culture, matching the
        /// current-culture text a double's ToString produces. A null ValueObject throws
        /// NullReferenceException, and non-numeric text throws FormatException.
        /// </summary>
        protected override double GetValue()
        {
            return double.Parse(this.ValueObject.ToString());
        }

        /// <summary>
        /// Writes the value both to ValueObject, which GetValue reads back, and to
        /// ConsumeDataReturnValue.
        /// </summary>
        protected override void SetValue(double value)
        {
            this.ValueObject = value;
            ConsumeDataReturnValue = value;
        }
    }
}
