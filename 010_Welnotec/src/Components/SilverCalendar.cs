/*
 * Calendar component whose date default, shown under "Date", reads as the current time while it
 * holds DateTime.MinValue.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Windows;
using TorveNor.ServiceLayer.Services.Context;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
	[Writable]
	public sealed class SilverCalendar : DataContentBase<object, DateTime>
	{
		/// <summary>
		/// Because DateTime.Now is taken on each read, two reads of an unset default can return
		/// different times.
		/// </summary>
		[WritableValue]
		[PropertyClassification(0, "Date", new string[] { "Data" })]
		[PropertyHiddenByValue("StaticInput", true)]
		public override DateTime DefaultValue
		{
			get
			{
				// The getter replaces MinValue, whether never set or assigned directly, on each
				// read.
				return (base.DefaultValue == DateTime.MinValue ? DateTime.Now : base.DefaultValue);
			}
			set
			{
				base.DefaultValue = value;
			}
		}
	}
}
