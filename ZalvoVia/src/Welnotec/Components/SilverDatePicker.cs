/*
 * Handles the design and runtime value of a nullable date picker. The date entered on the client
 * arrives as a string in ValueObject. GetValue parses it with the user's culture, and SetValue
 * substitutes the designed default for an empty entry before publishing the result. The alignment
 * getters turn the unset enum values into centered and middle placement.
 */
namespace Welnotec.Components
{
    using System;

    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage.Attributes;

    public sealed class SilverDatePicker : DataContentBase<object, DateTime?>
    {
        /// <summary>
        /// The designed default date. Null means no default is set.
        /// </summary>
        private DateTime? defaultDate;
        private LabelAlignment alignment;
        private LabelVerticalAlignment labelVerticalAlignment;

        [PropertyClassification(0, "Date", "Data")]
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true)]
        [DateEditor]
        public override DateTime? DefaultValue
        {
            get
            {
                return this.defaultDate;
            }
            set
            {
                this.defaultDate = value;
                this.OnPropertyChanged("DefaultValue");
            }
        }

        [PropertyClassification(0, "Alignment", "Common")]
        [WritableValue]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // A stored Default reads back as Center, so the getter never returns Default.
                if (this.alignment == LabelAlignment.Default)
                {
                    return LabelAlignment.Center;
                }
                else
                {
                    return alignment;
                }
            }
            set
            {
                alignment = value;
                this.OnPropertyChanged("LabelAlignment");
            }
        }

        [PropertyClassification(1, " Vertical Alignment", "Common")]
        [WritableValue]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                // A stored NONE reads back as Middle, so the getter never returns NONE.
                if (this.labelVerticalAlignment == LabelVerticalAlignment.NONE)
                {
                    return LabelVerticalAlignment.Middle;
                }
                else
                {
                    return labelVerticalAlignment;
                }
            }
            set
            {
                labelVerticalAlignment = value;
                this.OnPropertyChanged("LabelVerticalAlignment");
            }
        }

	    /// <summary>
		/// if the user changes the date on the client then we update the value
		/// Since the control is data aware.
		/// </summary>
        protected override DateTime? GetValue()
        {
            var cultureInfoTimeFormat = ZalvoVia.Mvc.Host.Helpers.UserSpecificCache.GetUserCulture().DateTimeFormat;
            // A ValueObject that is not a string, or is null or empty, yields DateTime.MinValue
            // rather than null. Otherwise the day and month order follows the user's culture
            // format.
            return string.IsNullOrEmpty(ValueObject as string) ? DateTime.MinValue : Convert.ToDateTime(ValueObject, cultureInfoTimeFormat);

        }

		protected override void SetValue(DateTime? value)
		{
            // MinValue marks an empty entry and is replaced by DefaultValue, which may itself be
            // null. The same value goes to both ControlData and ConsumeDataReturnValue.
            ConsumeDataReturnValue = ControlData = value == DateTime.MinValue ? DefaultValue : value;
		}
	}
}
