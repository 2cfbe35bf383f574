/*
 * Holds the settings of a password input whose value is a string: the masking character and a
 * minimum and maximum length. Both length properties carry NumberAboveRule and NumberBelowRule,
 * with the class's two constants as the bounds. StaticInput is reduced to a hidden auto-property.
 * The length setters return early on an unchanged value and otherwise call OnPropertyChanged for
 * both length names.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    public sealed class SilverPasswordBox : DataContentBase<object, string>
    {
        public const int Minimum_Length = -1;
        public const int Maximum_Length = 65535;
        /// <summary>
        /// Star is the default masking character.
        /// </summary>
        private SilverPasswordChar passwordChar = SilverPasswordChar.Star;
        private int minimumLength;
        private int maximumLength;
        [PropertyHidden()]
        public override bool StaticInput { get; set; }


        [PropertyClassification(5, "PasswordChar", new string[] { "Data" })]
        [WritableValue()]
        public SilverPasswordChar PasswordChar
        {
            get
            {
                return this.passwordChar;
            }
            set
            {
                this.passwordChar = value;
                this.OnPropertyChanged("PasswordChar");
            }
        }
        [PropertyClassification(6, "Passowrd Minimum Length", new string[] { "Data" })]
        [NumberAboveRule(SilverPasswordBox.Minimum_Length)]
        [WritableValue()]
        [NumberBelowRule(SilverPasswordBox.Maximum_Length)]
        public int MinimumLength
        {
            get
            {
                return this.minimumLength;
            }
            set
            {
                // An equal value returns without any OnPropertyChanged call.
                if (this.minimumLength == value) return;
                this.minimumLength = value;
                this.OnPropertyChanged("MinimumLength");
                this.OnPropertyChanged("MaximumLength");
            }

        }
        [PropertyClassification(7, "Password Maximum Length", new string[] { "Data" })]
        [NumberAboveRule(SilverPasswordBox.Minimum_Length)]
        [WritableValue()]
        [NumberBelowRule(SilverPasswordBox.Maximum_Length)]
        public int MaximumLength
        {
            get
            {
                return this.maximumLength;
            }
            set
            {
                // Same early return as MinimumLength; the two setters do not compare the lengths
                // with each other.
                if (this.maximumLength == value) return;
                this.maximumLength = value;
                this.OnPropertyChanged("MinimumLength");
                this.OnPropertyChanged("MaximumLength");
            }
        }
    }
}
