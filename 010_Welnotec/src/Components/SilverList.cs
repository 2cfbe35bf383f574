/*
 * Configures a list whose selection mode is set by OutputType and handed to the base through
 * GetOutputType. Read accepts configurations saved under the older "SelectedItemsDataName" key by
 * copying that value into SelectedItemDataName after the base read. The obsolete
 * SelectedItemsDataName property forwards to the same member.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Designer.Utilities;

namespace Welnotec.Components
{
    public sealed class SilverList : ListBase<object>
    {
        /// <summary>
        /// The list uses single selection until it is configured otherwise.
        /// </summary>
        private OutputSelectionType outputType = OutputSelectionType.SingleSelect;
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                // This runs only when the key is present, so configurations without it keep
                // whatever the base read set.
                this.SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
            }
        }


        [PropertyClassification(0, "Output Type", new string[] { "Output Data" })]
        [WritableValue]
        public OutputSelectionType OutputType
        {
            get
            {
                return this.outputType;
            }
            set
            {
                this.outputType = value;
                this.OnPropertyChanged("OutputType");
            }
        }

        public override OutputSelectionType GetOutputType()
        {
            return this.OutputType;
        }


        [PropertyHidden]
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string SelectedItemsDataName
        {
            get
            {
                return this.SelectedItemDataName;
            }
            set
            {
                this.SelectedItemDataName = value;
            }
        }
    }
}
