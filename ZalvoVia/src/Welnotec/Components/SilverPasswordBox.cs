/*
 * Implements a password-entry form component whose value is a string held in the base class's
 * ValueObject. Two length properties carry editor range rules and are checked against the current
 * value when runtime validation runs. GetValue and SetValue convert between the stored object and
 * the string; SetValue also publishes the string as ConsumeDataReturnValue. A MaximumLength of
 * zero switches off the upper check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.ConfigurationStorage;

namespace Welnotec.Components
{
    public sealed class SilverPasswordBox : DataContentBase<Object, String>
    {

        /// <summary>
        /// Overridden only to add PropertyHidden; both accessors pass straight through to the base,
        /// so behavior is unchanged.
        /// </summary>
        [PropertyHidden]
        public override Boolean StaticInput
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

        /// <summary>
        /// Passed as the NumberAboveRule bound on both MinimumLength and MaximumLength.
        /// </summary>
        public const Int32 Minimum_Length = -1;

        /// <summary>
        /// Passed as the NumberBelowRule bound on both length properties.
        /// </summary>
        public const Int32 Maximum_Length = 65535;

        private SilverPasswordChar passwordChar = SilverPasswordChar.Star;

        [PropertyClassification(5, "Password Char", "Password Data")]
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

        private Int32 minimumLength;

        [NumberAboveRule(Minimum_Length)]
        [NumberBelowRule(Maximum_Length)]
        [PropertyClassification(6, "Password Minimum Length", "Password Data")]
        [WritableValue()]
        public Int32 MinimumLength
        {
            get
            {
                return this.minimumLength;
            }

            set
            {
                // Skipping equal values avoids raising notifications when nothing changed.
                if (this.minimumLength == value)
                    return;

                this.minimumLength = value;
                // Both length names are raised because editors may show either bound next to the
                // other.
                this.OnPropertyChanged("MinimumLength");
                this.OnPropertyChanged("MaximumLength");
            }
        }

        private Int32 maximumLength;

        [NumberAboveRule(Minimum_Length)]
        [NumberBelowRule(Maximum_Length)]
        [PropertyClassification(7, "Password Maximum Length", "Password Data")]
        [WritableValue()]
        public Int32 MaximumLength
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
                this.OnPropertyChanged("MinimumLength");
                this.OnPropertyChanged("MaximumLength");
            }
        }

        /// <summary>
        /// A null ValueObject reads as an empty string, so callers never see null.
        /// </summary>
        protected override String GetValue()
        {
            return this.ValueObject != null ? this.ValueObject.ToString() : string.Empty;
        }

        protected override void SetValue(String value)
        {
            // Keeps the stored value and the consumer return value in step; both hold the same
            // string.
            this.ValueObject = value;
            this.ConsumeDataReturnValue = value;
        }

        public override ValidationIssue[] GetRuntimeValidationIssues()
        {
            List<ValidationIssue> result = new List<ValidationIssue>(base.GetRuntimeValidationIssues());

            // A MinimumLength of 0 can never fail because no length is below zero; for example,
            // "ab" with a minimum of 3 gives 2 < 3 and adds an issue.
            if ((this.GetValue() ?? string.Empty).Length < this.MinimumLength)
                result.Add(new ValidationIssue(this, string.Format("Password length cannot be less than {0}", this.MinimumLength)));

            // A MaximumLength of 0, the default, sets no maximum; for example,
            // "abc" gives 3 > 2 with a maximum of 2.
            if (this.MaximumLength > 0 && (this.GetValue() ?? string.Empty).Length > this.MaximumLength)
                result.Add(new ValidationIssue(this, string.Format("Password length cannot be greater than {0}", this.MaximumLength)));

            // Issues from the base are kept first, then the length issues in minimum-then-maximum
            // order.
            return result.ToArray();
        }


        public SilverPasswordBox()
            : base()
        {
        }

    }

}
