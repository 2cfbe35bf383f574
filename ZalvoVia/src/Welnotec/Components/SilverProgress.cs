/*
 * Implements a progress-bar form component that takes a single Double from incoming form data
 * under the configured DataName. Min and Max set the range shown in the designer. InputData
 * advertises the one expected input only when a name is set. ConsumeData stores the received
 * number, or Min if the value is not a Double, in ConsumeDataReturnValue.
 */
using System;
using System.Collections.Generic;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    public sealed class SilverProgress : ContentBase<Object>, ISilverFormDataConsumer
    {

        /// <summary>
        /// With Max below, the default range is 0 to 99.
        /// </summary>
        private Double minimum = 0D;

        [PropertyClassification(1, "Min", "Progress Data")]
        [WritableValue()]
        public Double Min
        {
            get
            {
                return this.minimum;
            }

            set
            {
                // ChangeProperty is given the field by ref and the property name, so notification
                // handling stays in the base class.
                this.ChangeProperty(ref this.minimum, value, "Min");
            }
        }

        private Double maximum = 99D;

        [PropertyClassification(2, "Max", "Progress Data")]
        [WritableValue()]
        public Double Max
        {
            get
            {
                return this.maximum;
            }

            set
            {
                this.ChangeProperty<Double>(ref this.maximum, value, "Max");
            }
        }

        private String dataName;

        [PropertyClassification(1, "Data Name", "Progress Data")]
        [EmptyStringRule]
        [WritableValue()]
        public String DataName
        {
            get
            {
                return this.dataName;
            }

            set
            {
                this.ChangeProperty(ref this.dataName, value, "DataName");
            }
        }

        private Object consumeDataReturnValue;

        public Object ConsumeDataReturnValue
        {
            get
            {
                return this.consumeDataReturnValue;
            }

            set
            {
                this.consumeDataReturnValue = value;
            }
        }

        // IDataConsumer

        public void ConsumeData(IDictionary<String, Object> data)
        {
            // Without a name there is nothing to look up, and ConsumeDataReturnValue keeps its
            // previous value.
            if (String.IsNullOrWhiteSpace(this.DataName)) return;
            // A missing key also leaves the previous return value in place rather than resetting
            // it.
            if (!data.ContainsKey(this.DataName)) return;
            Object inputData = data[this.DataName];
            // Only a boxed Double is accepted; a boxed Int32 of 5, for example, is not Double, so
            // the result falls back to Min (0 by default).
            this.ConsumeDataReturnValue = inputData is Double ? (Double)data[this.DataName] : this.Min;
        }

        public DataDescription[] InputData
        {
            get
            {
                // Returns null rather than an empty array when DataName is blank; otherwise one
                // Double input is described.
                return !String.IsNullOrWhiteSpace(this.DataName) ? new DataDescription[1]
                {
                    new DataDescription(typeof(Double), this.dataName, false, false, true)
                } : null;
            }
        }

        public SilverProgress()
            : base()
        {
        }

    }

}
