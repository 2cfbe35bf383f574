/*
 * Time picker field whose stored value is text and whose typed value is a TimeSpan. GetValue
 * parses the text held in ValueObject into hours, minutes and optional seconds; SetValue turns a
 * TimeSpan into today's date at that time for ConsumeDataReturnValue, with Time and DefaultValue
 * sharing one default.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    public class SilverTimePicker : DataContentBase<object, TimeSpan>
    {
		#region ISilverDataComponent Members

		[PropertyClassification(0, "Time", new string[] {"Time Data"})]
		[PropertyHiddenByValue("StaticInput", true, false)]
		public TimeSpan Time
		{
            get { return this.DefaultValue; }
			set { this.DefaultValue = value; }
		}

        [PropertyHidden]
        [WritableValue]
        public override TimeSpan DefaultValue
        {
            get { return base.DefaultValue; }
            set { base.DefaultValue = value; }
        }

		protected override TimeSpan GetValue()
		{
		    var currValue = this.ValueObject as string;
            // A non-string or empty value gives a zero TimeSpan.
            if (String.IsNullOrEmpty(currValue))
                return new TimeSpan(0);

			string valueString = (string) this.ValueObject;
			// Text after a space in the minute or second part is dropped: "9:30 AM" gives 9 h 30
			// min 0 s and "14:05:20" gives 14 h 5 min 20 s. Non-numeric parts make int.Parse
			// throw.
			string[] splitVal = valueString.Split(':');
            int hour = int.Parse(splitVal[0]);
            int min = int.Parse(splitVal[1].Split(' ')[0]);
            int sec = 0;

			if (splitVal.Length > 2)
			{
				string secVal = splitVal[2];
				sec = int.Parse(secVal.Split(' ')[0]);
			}
            return new TimeSpan(hour, min, sec);
		}

		protected override void SetValue(TimeSpan value)
		{
		    DateTime dateTime;
            // A zero time is replaced by DefaultValue's time of day; with a default of 08:15:00
            // the result is today at 08:15:00.
            if (value.Equals(new TimeSpan(0,0,0)))
                dateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, this.DefaultValue.Hours,
					   this.DefaultValue.Minutes, this.DefaultValue.Seconds);
		    else
                dateTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, value.Hours,
					   value.Minutes, value.Seconds);

            this.ConsumeDataReturnValue = dateTime;

		}

		#endregion
	}
}
