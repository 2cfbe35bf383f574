/*
 * Provides a date component whose default value shows the current time while it is unset
 * (DateTime.MinValue). It reads its value by parsing ValueObject as a date string, and it writes a
 * value by storing the DateTime both as control data and as the consume-data return value.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    [Writable]
    public sealed class SilverCalendar : DataContentBase<object, DateTime>
	{
        [PropertyClassificationAttribute(0, "Date", "Data")]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue]
        public override DateTime DefaultValue
        {
            get
            {
                // DateTime.Now is evaluated on each get and never stored, so an unset default
                // keeps moving with the clock.
                return base.DefaultValue == DateTime.MinValue ? DateTime.Now : base.DefaultValue;
            }
            set
            {
                base.DefaultValue = value;
            }
        }

        protected override DateTime GetValue()
        {
            // The cast throws if ValueObject is not a string, and DateTime.Parse throws on null or
            // unparsable text using the current culture.
            return DateTime.Parse((string)ValueObject);
        }

        protected override void SetValue(DateTime value){
            ControlData = value;
            ConsumeDataReturnValue = value;
        }
    }
}
