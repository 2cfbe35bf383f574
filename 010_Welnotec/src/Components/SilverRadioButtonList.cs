/*
 * Configures a radio button list element built on ListBase. It adds a border switch and a hidden
 * DataName property that reads and writes SelectedItemDataName.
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
using TorveNor.Utilities;

namespace Welnotec.Components 
{
    public sealed class SilverRadioButtonList : ListBase<object>
    {
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        [PropertyHidden]
        public string DataName
        {
            get { return this.SelectedItemDataName; }
            set { this.SelectedItemDataName = value; }
        }

        [WritableValue]
        [PropertyClassification(1, "Border", new string[] { "Common" })]
        public bool IsBorderNeeded
        {
            get { return this.isBorderNeeded; }
            set
            {
                this.isBorderNeeded = value;
                this.OnPropertyChanged("IsBorderNeeded");
            }
        }
        /// <summary>
        /// The border is on until IsBorderNeeded is set to false.
        /// </summary>
        private bool isBorderNeeded = true;

        /// <summary>
        /// When the stream holds a DataName key, its value is copied into SelectedItemDataName
        /// after the base read. It therefore overrides whatever the base assigned. A stream without
        /// that key leaves the base value in place.
        /// </summary>
        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);

            if (stream.ContainsValue("DataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("DataName");
            }
        }
    }
}
