using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    /// <summary>
    /// Class to implement a Timeline Slider Component
    /// </summary>
    public sealed class SilverSlider : DataContentBase<object, double>
    {

       
        /// <summary>
        /// Backing field for the hidden StaticInput override; it raises no change notification.
        /// </summary>
        private bool staticInput;
        /// <summary>
        /// Gets or sets Whether or Not the Static Input value is the radio button or the Text Box.
        /// </summary>
        [PropertyHidden]
        public override bool StaticInput
        {
            get
            {
                return staticInput;
            }
            set
            {
                staticInput = value;
            }
        }

        private double min = 0;
        /// <summary>
        /// Gets or sets min slider value
        /// </summary>
        [WritableValue]
        [PropertyClassification(5, "Min", new string[] { "Slider Data" })]
        public double Min
        {
            get
            {
                return min;
            }
            set
            {
                // Min, Max and DefaultValue all raise notifications for each other so the designer
                // refreshes the linked range fields together; no ordering between them is enforced
                // here.
                min = value;
                this.OnPropertyChanged("Min");
                this.OnPropertyChanged("Max");
                this.OnPropertyChanged("DefaultValue");
            }
        }

        /// <summary>
        /// Default range is 0 to 99.
        /// </summary>
        private double max = 99;
        /// <summary>
        /// Gets or sets max slider value
        /// </summary>
        [WritableValue]
        [PropertyClassification(6, "Max", new string[] { "Slider Data" })]
        public double Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
                this.OnPropertyChanged("Max");
                this.OnPropertyChanged("Min");
                this.OnPropertyChanged("DefaultValue");
            }
        }

        /// <summary>
        /// Gets or sets default slider value
        /// </summary>
        [WritableValue]
        [PropertyClassification(7, "Value", new string[] { "Slider Data" })]
        public override double DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                base.DefaultValue = value;
                this.OnPropertyChanged("DefaultValue");
                this.OnPropertyChanged("Min");
                this.OnPropertyChanged("Max");
            }
        }


        /// <summary>
        /// Used internally.
        /// </summary>
        /// <returns>Returns the Value.</returns>
        protected override double GetValue()
        {
            return Convert.ToDouble(this.ValueObject);
        }

        /// <summary>
        /// Used internally.
        /// </summary>
        /// <param name="value">The value to set.</param>
        protected override void SetValue(double value)
        {
            // Setting writes both ValueObject and the returned output value.
            this.ValueObject = value;
            this.ConsumeDataReturnValue = value;
        }
    }
}
