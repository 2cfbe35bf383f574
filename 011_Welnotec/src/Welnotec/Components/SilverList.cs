/*
 * Designer model of a selectable list whose output mode, single or multiple selection, is set
 * through OutputType and reported to the base through GetOutputType. Read maps the legacy
 * "SelectedItemsDataName" key onto SelectedItemDataName. The obsolete SelectedItemsDataName
 * property is a hidden alias for the same value.
 */
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System;

namespace Welnotec.Components
{
    public sealed class SilverList : ListBase<Object>
    {
        private OutputSelectionType outputType = OutputSelectionType.SingleSelect;
        private LabelAttributes labelAttributes;

        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            // A stored legacy value replaces whatever SelectedItemDataName the base read set,
            // because this runs after base.Read.
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
            }
        }

        [WritableValue]
        [PropertyClassification(0, "Output Type", "Output Data")]
        public OutputSelectionType OutputType
        {
            get { return outputType; }
            set
            {
                // Always notifies, even when the value is unchanged.
                outputType = value;
                OnPropertyChanged("OutputType");
            }
        }

        public override OutputSelectionType GetOutputType()
        {
            // Returns the configured mode, which starts as SingleSelect.
            return OutputType;
        }

        [PropertyClassification(2, "Label attributes", "Common")]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value; OnPropertyChanged("LabelAttributes"); }
        }

        [PropertyHidden]
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string SelectedItemsDataName
        {
            // Pure alias: reads and writes go straight to SelectedItemDataName and are not stored
            // separately.
            get { return SelectedItemDataName; }
            set { SelectedItemDataName = value; }
        }
    }
}
