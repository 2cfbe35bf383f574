/*
 * Toggle field with a Boolean value. GetValue reads ValueObject through its text form, SetValue
 * writes the same Boolean to both ValueObject and ConsumeDataReturnValue, and DefaultValue is
 * shown as the initial checked state; TrueText and FalseText hold captions for the two states.
 */
using System;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;




namespace Welnotec.Components
{
	public class SilverToggleButton : DataContentBase<object, Boolean>
	{		
        protected override Boolean GetValue()
        {
            if (this.ValueObject != null)
            {
                // Only the exact texts "True" and "False" match, which is what bool.ToString
                // gives; null, "true" or any other value yields false.
                if (this.ValueObject.ToString() == "True")
                    return true;
                if (this.ValueObject.ToString() == "False")
                    return false;
            }
            return false;
        }

        protected override void SetValue(Boolean value)
        {
            this.ValueObject = value;
            this.ConsumeDataReturnValue = value;
        }

        /// <summary>
        /// StaticInput is overridden to hide it and is kept in this local field without calling the
        /// base property.
        /// </summary>
        private bool staticInput;
        [PropertyHidden]
        public override bool StaticInput
        {
            get { return this.staticInput; }
            set { this.staticInput = value; }
        }

        /// <summary>
        /// Captions default to "True" and "False" until changed.
        /// </summary>
        private string trueText = "True";
        [WritableValue]
        [PropertyClassification(5, "True Text", new string[] { "Data" })]
        public string TrueText
        {
            get { return this.trueText; }
            set { this.trueText = value; this.OnPropertyChanged("TrueText"); }
        }

        private string falseText = "False";
        [PropertyClassification(6, "False Text", new string[] { "Data" })]
        [WritableValue]
        public string FalseText
        {
            get { return this.falseText; }
            set { this.falseText = value; this.OnPropertyChanged("FalseText"); }
        }


        [PropertyClassification(7, "Is Checked", new string[] { "Data" })]
        [WritableValue]
        public override bool DefaultValue
        {
            get { return base.DefaultValue; }
            set { base.DefaultValue = value; this.OnPropertyChanged("DefaultValue"); }
        }
    }
}
