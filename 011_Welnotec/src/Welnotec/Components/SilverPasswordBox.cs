using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
    /// <summary>
    /// Design-time model of the password box; like the spinner it has no live value at design time.
    /// </summary>
    public sealed class SilverPasswordBox : DataContentBase<object, string>
    {
        /// <summary>
        /// Minimum_Length is -1 so the exclusive "above" rule still accepts 0 as a length.
        /// </summary>
        public const int Minimum_Length = -1;
        public const int Maximum_Length = 65535;

        private SilverPasswordChar passwordChar = SilverPasswordChar.Star;
        private int minimumLength;
        private int maximumLength;

        protected override string GetValue()
        {
            throw new NotSupportedException();
        }

        protected override void SetValue(string value)
        {
            throw new NotSupportedException();
        }

        [PropertyHidden]
        public override bool StaticInput
        {
            get
            {
                return base.StaticInput;
            }
            set
            {
                base.StaticInput = value;
            }
        }

        [WritableValue]
        [PropertyClassification(5, "Password Char", new string[] { "Password Data" })]
        public SilverPasswordChar PasswordChar
        {
            get
            {
                return this.passwordChar;
            }
            set
            {
                this.passwordChar = value;
                base.OnPropertyChanged("PasswordChar");
            }
        }

        /// <summary>
        /// Bounds come from the class constants; nothing here keeps MinimumLength at or below
        /// MaximumLength.
        /// </summary>
        [PropertyClassification(6, "Password Minimum Length", new string[] { "Password Data" })]
        [WritableValue]
        [NumberAboveRule(SilverPasswordBox.Minimum_Length)]
        [NumberBelowRule(SilverPasswordBox.Maximum_Length)]
        public int MinimumLength
        {
            get
            {
                return this.minimumLength;
            }
            set
            {
                // Unchanged values return early; both length properties are raised together
                // because each one limits the other.
                if (this.minimumLength == value)
                    return;
                this.minimumLength = value;
                base.OnPropertyChanged("MinimumLength");
                base.OnPropertyChanged("MaximumLength");
            }
        }

        [PropertyClassification(7, "Password Maximum Length", new string[] { "Password Data" })]
        [WritableValue]
        [NumberAboveRule(SilverPasswordBox.Minimum_Length)]
        [NumberBelowRule(SilverPasswordBox.Maximum_Length)]
        public int MaximumLength
        {
            get
            {
                return this.maximumLength;
            }
            set
            {
                if (this.maximumLength == value)
                    return;
                this.maximumLength = value;
                base.OnPropertyChanged("MinimumLength");
                base.OnPropertyChanged("MaximumLength");
            }
        }
    }
}
