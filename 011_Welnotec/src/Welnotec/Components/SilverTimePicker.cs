using System;
using System.Linq;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.Internationalization;
using TorveNor.Utilities.Internationalization.Messages;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    /// <summary>
    /// Decisions Time Picker for Silverlight.
    /// </summary>
	public class SilverTimePicker : DataContentBase<object, TimeSpan>
	{
	    /// <summary>
	    /// Exposes the Time property so that it can be managed at runtime.
	    /// </summary>
        [PropertyClassification( 0, "Time", new[] { "Time Data" })]
		[PropertyHiddenByValue("StaticInput", true)]
		public TimeSpan Time 
		{
			// Time is a view of DefaultValue. Only DefaultValue is marked for storage, so it
			// carries the saved time; this property is just the visible grid entry.
			get { return this.DefaultValue; }
			set
			{
				this.DefaultValue = value;
			}
		}

        /// <summary>
        /// Overrides the DefaultValue to hide it from the properties grid.
        /// </summary>
		[PropertyHidden]
        [WritableValue]
        public override TimeSpan DefaultValue
		{
			get
			{
				return base.DefaultValue;
			}
			set
			{
				base.DefaultValue = value;
			}
		}
    }
}
