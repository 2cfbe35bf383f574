/*
 * Holds the settings of a progress display: the bound data name and the range it shows, which
 * defaults to 0 through 99. Each setter passes the field by reference, the new value and the
 * property name to ChangeProperty.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    public sealed class SilverProgress : ContentBase<object>
    {
        private string dataName;
        private double minimum = 0;
        /// <summary>
        /// Min and Max are set independently, and nothing here keeps Min below Max.
        /// </summary>
        private double maximum = 99;


        [WritableValue()]
        [PropertyClassification(1, "Min", new string[] { "Data" })]
        public double Min
        {
            get
            {
                return this.minimum;
            }
            set
            {
                this.ChangeProperty(ref this.minimum, value, "Min");
            }
        }
        [PropertyClassification(2, "Max", new string[] { "Data" })]
        [WritableValue()]
        public double Max
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.ChangeProperty(ref this.maximum, value, "Max");
            }
        }
        /// <summary>
        /// DataName carries EmptyStringRule and shares classification order 1 with Min.
        /// </summary>
        [EmptyStringRule]
        [PropertyClassification(1, "Data Name", new string[] { "Data" })]

        [WritableValue()]
        public string DataName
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
    }
}
