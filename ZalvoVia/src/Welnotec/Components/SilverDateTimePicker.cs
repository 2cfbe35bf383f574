/*
 * Handles the runtime value of a date-time picker whose default falls back to the current time.
 * GetValue parses the client string with the user's culture and returns MinValue for blank input.
 * SetValue replaces MinValue with DefaultValue before publishing the result. The alignment getters
 * map the unset enum values to Center and Middle.
 */
namespace Welnotec.Components
{
    using System;

    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage.Attributes;

    public class SilverDateTimePicker : DataContentBase<object, DateTime>
    {
        private LabelAlignment alignment;
        private LabelVerticalAlignment labelVerticalAlignment;

        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true)]
        [DateTimeEditor]
        [PropertyClassification(0, "DateTime", "Data")]
        public override DateTime DefaultValue
        {
            get
            {
                // DateTime.MinValue stands for no default, so each read returns a fresh
                // DateTime.Now and two reads can differ.
                return base.DefaultValue == DateTime.MinValue ? DateTime.Now : base.DefaultValue;
            }
            set
            {
                // Storing MinValue means no default, so the getter supplies the current time
                // whenever it is read.
                base.DefaultValue = value;
            }
        }

        [WritableValue]
        [PropertyClassification(0, "Alignment", "Common")]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // A stored Default alignment reads back as Center.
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

        [WritableValue]
        [PropertyClassification(1, " Vertical Alignment", "Common")]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                // A stored NONE reads back as Middle.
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
		protected override DateTime GetValue()
		{
            string dateTimeString = (string)ValueObject;

            // Null, empty or whitespace-only text counts as no entry and returns MinValue, which
            // SetValue then turns into the default.
            if (string.IsNullOrWhiteSpace(dateTimeString))
            {
                return DateTime.MinValue;
            }

            // Parsing uses the current user's culture date format, as the date picker does.
            return DateTime.Parse(dateTimeString, ZalvoVia.Mvc.Host.Helpers.UserSpecificCache.GetUserCulture().DateTimeFormat); 

		}

		protected override void SetValue(DateTime value)
		{
            // MinValue becomes DefaultValue, so blank input with no stored default publishes the
            // current time. Only ConsumeDataReturnValue is assigned here.
            ConsumeDataReturnValue = value == DateTime.MinValue ? DefaultValue : value;
		}
    }
}
