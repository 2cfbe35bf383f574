using System;
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    /// <summary>
    /// Design-time model of the progress bar; it only consumes a double and produces nothing.
    /// </summary>
    public sealed class SilverProgress : ContentBase<object>, ISilverFormDataConsumer
    {
        private double minimum = 0;

        [WritableValue]
        [PropertyClassification(1, "Min", new[] { "Progress Data" })]
        public double Min
        {
            get { return this.minimum; }
            set { this.ChangeProperty(ref this.minimum, value, "Min"); }
        }

        /// <summary>
        /// Default range is 0 to 99; no rule keeps Min below Max.
        /// </summary>
        private double maximum = 99;
        [PropertyClassification(2, "Max", new[] { "Progress Data" })]
        [WritableValue()]
        public double Max
        {
            get { return this.maximum; }
            set { this.ChangeProperty(ref this.maximum, value, "Max"); }
        }

        private string dataName;
        [EmptyStringRule]
        [PropertyClassification(1, "Data Name", new[] { "Progress Data" })]
        [WritableValue()]
        public string DataName
        {
            get { return this.dataName; }
            set { this.ChangeProperty(ref this.dataName, value, "DataName"); }
        }

        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        /// <summary>
        /// Returns null rather than an empty array when no name is set, unlike SilverNumberBox;
        /// callers must handle null.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.DataName))
                    return new []{ new DataDescription((DecisionsNativeType)typeof(double), this.dataName, false, false, true) };
                return null;
            }
        }
    }
}
