/*
 * A list component over objects that reports multiple-select output, carries label attributes and
 * still accepts an older stored key for its selected-items data name. Reading runs the base list
 * read first, then copies the legacy key into SelectedItemDataName if the stream holds it.
 */
using System;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.ConfigurationStorage;
using TorveNor;
using TorveNor.Utilities;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    /// <summary>
    /// A sortable checkbox list.
    /// </summary>
    public class SilverSortableCheckBoxList : ListBase<object>
    {
        private LabelAttributes labelAttributes;

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Runs after the base read, so a stream that still holds the legacy
            // "SelectedItemsDataName" key wins over what the base assigned; streams without it
            // keep the base value.
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
            }
        }

        /// <summary>
        /// Hidden alias whose getter and setter both pass through to SelectedItemDataName, so the
        /// two names share one value.
        /// </summary>
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        [PropertyHidden]
        public string SelectedItemsDataName
        {
            get { return this.SelectedItemDataName; }
            set { this.SelectedItemDataName = value; }
        }

        [PropertyClassification(1, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set { this.labelAttributes = value; this.OnPropertyChanged("LabelAttributes"); }
        }

        public override OutputSelectionType GetOutputType()
        {
            // Reports MultipleSelect whatever the configuration.
            return OutputSelectionType.MultipleSelect;
        }

    }
}
