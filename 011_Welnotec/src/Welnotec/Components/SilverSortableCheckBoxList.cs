/*
 * Describes a sortable check box list component built on ListBase<object>. It adds a label font
 * setting and accepts its selection data name under an obsolete property name as well as the base
 * one.
 */
namespace Welnotec.Components
{
    using Decisions.Silverlight.UI.Core;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;

    public class SilverSortableCheckBoxList : ListBase<object>
    {
        private LabelAttributes labelAttributes;

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);
            // After the base read, a value under "SelectedItemsDataName" replaces
            // SelectedItemDataName, so configurations using either key select the same data.
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
            }
        }

        /// <summary>
        /// Forwards both ways to SelectedItemDataName, is hidden from the designer, and keeps no
        /// state of its own.
        /// </summary>
        [PropertyHidden]
        [System.Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string SelectedItemsDataName
        {
            get { return SelectedItemDataName; }
            set { SelectedItemDataName = value; }
        }

        [WritableValue]
        [PropertyClassification(1, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
             }
        }
    }
}
