/*
 * Holds the settings of a numeric spinner whose value is a double: range, step, decimal places and
 * whether the number can be typed. The starting value has no field of its own. InitialValue reads
 * and writes the base's DefaultValue, and the DefaultValue override only passes through to the
 * base while carrying PropertyHidden. StaticInput is reduced to a hidden auto-property.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
    public sealed class SilverNumberSpinner : DataContentBase<object, double>
    {
        private double increment = 1;
        private int minimum;
        private int maximum;
        private int decimalPlaces;
        /// <summary>
        /// This field is left unset, so the spinner starts not editable.
        /// </summary>
        private bool isEditable;

        [PropertyHidden]
        public override bool StaticInput { get; set; }
       

        [WritableValue]
        [PropertyClassification(5, "Minimum", new string[] { "Data" })]
        public int Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                // Minimum, Maximum and InitialValue each call OnPropertyChanged for all three
                // names. None of these setters checks that Minimum is at most Maximum or that the
                // initial value lies between them.
                this.minimum = value;
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("InitialValue");
            }
        }
        [WritableValue]
        [PropertyClassification(6, "Maximum", new string[] { "Data" })]
        public int Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
                this.OnPropertyChanged("InitialValue");
            }
        }

        /// <summary>
        /// This property has no WritableValue attribute; its value is kept through DefaultValue,
        /// which has one.
        /// </summary>
        [PropertyClassification(7, "Initial Value", new string[] { "Data" })]
        public double InitialValue
        {
            get
            {
                return this.DefaultValue;
            }
            set
            {
                // Going through the DefaultValue property means any override of it also applies to
                // InitialValue.
                this.DefaultValue = value;
                this.OnPropertyChanged("InitialValue");
                this.OnPropertyChanged("Maximum");
                this.OnPropertyChanged("Minimum");
            }
        }
        [PropertyHidden]
        [WritableValue()]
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
        /// The setter stores any value as given; the NumberAboveRule attribute is the only
        /// constraint expressed on it.
        /// </summary>
        [PropertyClassification(8, "Increment", new string[] { "Data" })]
        [NumberAboveRule(0)]
        [WritableValue]
        public double Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                this.increment = value;
                this.OnPropertyChanged("Increment");
            }
        }
        [PropertyClassification(9, "Decimal Places", new string[] { "Data" })]
        [WritableValue]
        public int DecimalPlaces
        {
            get
            {
                return this.decimalPlaces;
            }
            set
            {
                this.decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
            }
        }
        [PropertyClassification(10, "IsEditable", new string[] { "Data" })]
        [WritableValue]
        public bool IsEditable
        {
            get
            {
                return this.isEditable;
            }
            set
            {
                this.isEditable = value;
                this.OnPropertyChanged("IsEditable");
            }
        }
    }
}
