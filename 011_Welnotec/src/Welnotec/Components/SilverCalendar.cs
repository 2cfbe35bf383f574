/*
 * Exposes a date form control whose designer "Date" default is shown or hidden according to
 * StaticInput. The value type is DateTime, and the overridden DefaultValue treats
 * DateTime.MinValue as unset. Reading an unset default therefore gives a different result each
 * time it is read.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.ComponentModel;
using Silverlight.Basic.Silverlight;
using Silverlight.Basic.Silverlight.SilverlightFileSystem;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Silverlight.Basic.Key;
using Decisions.Silverlight.UI.Utilities;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components
{
    [Writable]
    public sealed class SilverCalendar : DataContentBase<object, DateTime>
    {
        [PropertyClassification(0, "Date", new string[] { "Data" })]
        [PropertyHiddenByValue("StaticInput", true)]
        [WritableValue]
        public override DateTime DefaultValue
        {
            // MinValue means unset and is read as the current local time, so an unset date takes
            // the time of reading.
            get { return base.DefaultValue == DateTime.MinValue ? DateTime.Now : base.DefaultValue; }
            // Stores the value as given, so assigning DateTime.MinValue puts the default back into
            // the unset state.
            set { base.DefaultValue = value; }
        }
    }
}
