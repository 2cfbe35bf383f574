/*
 * Configures a single-line text element. StaticInput decides whether Text keeps what is entered,
 * the text itself lives in the hidden DefaultValue, and the class adds a maximum length and an
 * auto-select-on-focus option.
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
    public sealed class SilverTextBox : DataContentBase<object, string>
    {
        public const int Minimum_Length = 0;
        public const int Maximum_Length = 65535;

        /// <summary>
        /// Static Input
        /// </summary>
        [WritableValue]
        [PropertyClassification(5, "Static Input", new string[] { "Data" })]
        public override bool StaticInput
        {
            get
            {
                return staticinput;
            }
            // Switching StaticInput does not touch DefaultValue. Text stored while it was on stays
            // until Text is set again.
            set
            {
                staticinput = value;
                OnPropertyChanged("StaticInput");

            }
        }


        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(6, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                return !string.IsNullOrEmpty(DefaultValue) ? DefaultValue : string.Empty;
            }
            // With StaticInput off, the incoming value is discarded and DefaultValue becomes
            // empty: setting "abc" then reads back as "". StaticInput has to be on before Text is
            // assigned for the text to stick.
            set
            {
                if (!StaticInput) DefaultValue = string.Empty;
                else DefaultValue = value;
                this.OnPropertyChanged("Text");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public override string DefaultValue
        {
            get { return base.DefaultValue; }
            set { base.DefaultValue = value; }
        }

        [WritableValue]
        [PropertyClassification(7, "Maximum Length", new string[] { "Data" })]
        public int MaximumNumber
        {
            // Zero means unset and reads as Maximum_Length, which is 65535. Any other stored
            // value, including a negative one, is returned as is.
            get
            {
                if (maximumNumber == 0) return Maximum_Length;
                else return maximumNumber;
            }
            set
            {
                maximumNumber = value;
                this.OnPropertyChanged("MaximumNumber");

            }
        }


        [WritableValue]
        [PropertyClassification(10, "Auto Select on Focus", new string[] { "Behavior" })]
        public bool AutoSelectOnFocus
        {
            get { return this.autoSelectOnFocus; }
            set
            {
                // An unchanged value returns early, with no notification.
                if (this.autoSelectOnFocus == value) return;
                this.autoSelectOnFocus = value;
                this.OnPropertyChanged("AutoSelectOnFocus");
            }
        }
        private bool autoSelectOnFocus = true;

        #region Fields
        private bool staticinput;
        private int maximumNumber;
        #endregion
    }
}
