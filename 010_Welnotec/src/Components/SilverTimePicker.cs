/*
 * Configures a time picker element. Time is the visible editor for the base DefaultValue, which is
 * marked hidden and writable, so the chosen time is kept only in that one slot.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.IntegrationSystem.HostedWebservice;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Actions;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;
using Welnotec.Components.Enums;
using Welnotec.Components.Methods;
using System;
using System.Linq;

namespace Welnotec.Components
{
    /// <summary>
    /// TimePicker
    /// </summary>
    public class SilverTimePicker : DataContentBase<object, TimeSpan>
    {
        /// <summary>
        /// Time from picker
        /// </summary>
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(0, "Time", new string[] { "Data" })]
        public TimeSpan Time
        { get { return this.DefaultValue; } set { this.DefaultValue = value; } }

        [PropertyHidden]
        [WritableValue]
        public override TimeSpan DefaultValue
        {
            get { return base.DefaultValue; }
            set { base.DefaultValue = value; }
        }
    }
}
