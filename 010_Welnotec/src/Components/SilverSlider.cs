/*
 * Describes a slider element whose value is kept in the base DefaultValue, with Min and Max
 * settings that start at 0 and 99. Each of the three setters re-announces the other two, so
 * anything bound to any of them refreshes together.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.IntegrationSystem.HostedWebservice;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Actions;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;
using Welnotec.Components.Enums;
using Welnotec.Components.Methods;

namespace Welnotec.Components
{
    public sealed class SilverSlider : DataContentBase<object, double>
    {
        private double min = 0;
        private double max = 99;

        /// <summary>
        /// Overridden as a plain auto-property and marked hidden, so this element keeps its own
        /// StaticInput storage.
        /// </summary>
        [PropertyHidden]
        public override bool StaticInput { get; set; }

        [WritableValue]
        [PropertyClassification(5, "Min", new string[] { "Data" })]
        public double Min
        {
            get { return this.min; }
            // No comparison with Max or DefaultValue is made here. Setting Min to 150 while Max is
            // 99 stores both values as given.
            set
            {
                this.min = value;
                this.OnPropertyChanged("Min");
                this.OnPropertyChanged("Max");
                this.OnPropertyChanged("DefaultValue");
            }
        }

        [WritableValue]
        [PropertyClassification(6, "Max", new string[] { "Data" })]
        public double Max
        {
            get { return this.max; }
            set
            {
                this.max = value;
                this.OnPropertyChanged("Max");
                this.OnPropertyChanged("Min");
                this.OnPropertyChanged("DefaultValue");
            }
        }

        [WritableValue]
        [PropertyClassification(7, "Value", new string[] { "Data" })]
        public override double DefaultValue
        {
            get
            {
                return base.DefaultValue;
            }
            set
            {
                // The value goes to the base storage unchecked against Min and Max. A value of 120
                // with Max 99 is kept as 120.
                base.DefaultValue = value;
                this.OnPropertyChanged("DefaultValue");
                this.OnPropertyChanged("Min");
                this.OnPropertyChanged("Max");
            }
        }
    }
}
