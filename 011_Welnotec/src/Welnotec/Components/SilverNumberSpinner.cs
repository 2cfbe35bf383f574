using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using System;
using TorveNor.Utilities.Data;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    /// <summary>
    /// Design-time model of the number spinner; the numeric value lives in the base DefaultValue,
    /// and there is no live value at design time.
    /// </summary>
    public sealed class SilverNumberSpinner : DataContentBase<object, double>
    {
        private int minimum;
        private int maximum;
        private int decimalPlaces;
        private bool isEditable;
        private LabelAttributes labelAttributes;
        private bool dt;

        /// <summary>
        /// The designer model never holds a live value, so reading one is rejected.
        /// </summary>
        protected override double GetValue()
        {
            throw new NotSupportedException();
        }

        protected override void SetValue(double value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Hidden from the property grid but still overridden, so the flag is stored in this
        /// class's own field instead of the base.
        /// </summary>
        [PropertyHidden]
        public override bool StaticInput
        {
            get => dt;
            set => dt = value;
        }

        [PropertyClassification(5, "Minimum", new[] { "Spinner Data" })]
        [WritableValue]
        public int Minimum
        {
            get
            {
                return this.minimum;
            }
            // Minimum, Maximum and InitialValue are raised together because each limits or is
            // limited by the others, so editors showing them must refresh as a group.
            set
            {
                this.minimum = value;
                base.OnPropertyChanged("Minimum");
                base.OnPropertyChanged("Maximum");
                base.OnPropertyChanged("InitialValue");
            }
        }

        [PropertyClassification(6, "Maximum", new[] { "Spinner Data" })]
        [WritableValue]
        public int Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
                base.OnPropertyChanged("Maximum");
                base.OnPropertyChanged("Minimum");
                base.OnPropertyChanged("InitialValue");
            }
        }

        /// <summary>
        /// Exposes the base DefaultValue under a designer-facing name; the grid shows this property
        /// while DefaultValue stays hidden.
        /// </summary>
        [PropertyClassification(7, "Initial Value", new[] { "Spinner Data" })]
        public double InitialValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                base.DefaultValue = value;
                base.OnPropertyChanged("InitialValue");
                base.OnPropertyChanged("Maximum");
                base.OnPropertyChanged("Minimum");
            }
        }

        /// <summary>
        /// Kept writable so the stored default still persists, but hidden so the designer edits it
        /// only through InitialValue.
        /// </summary>
        [WritableValue]
        [PropertyHidden]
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
        /// Starts at 1 so a new spinner steps by whole units; the rule rejects zero and negatives,
        /// which would give no step or a backward one.
        /// </summary>
        private double increment = 1;
        [NumberAboveRule(0)]
        [PropertyClassification(8, "Increment", new[] { "Spinner Data" })]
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
                base.OnPropertyChanged("Increment");
            }
        }

        /// <summary>
        /// No range is enforced here, so a negative or very large value reaches whatever formats
        /// the number unchecked.
        /// </summary>
        [WritableValue]
        [PropertyClassification(9, "Decimal Places", new[] { "Spinner Data" })]
        public int DecimalPlaces
        {
            get
            {
                return this.decimalPlaces;
            }
            set
            {
                this.decimalPlaces = value;
                base.OnPropertyChanged("DecimalPlaces");
            }
        }

        [WritableValue]
        [PropertyClassification(10, "IsEditable", new[] { "Spinner Data" })]
        public bool IsEditable
        {
            get
            {
                return this.isEditable;
            }
            set
            {
                this.isEditable = value;
                base.OnPropertyChanged("IsEditable");
            }
        }

        [PropertyClassification(2, "Label attributes", new[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return this.labelAttributes;
            }
            set
            {
                this.labelAttributes = value;
                base.OnPropertyChanged("LabelAttributes");
            }
        }

    }
}
